/*
 * Spawns three AI bacteria at fixed spawn points when the scene starts, each configured from its
 * own Species asset. The three flags guard the spawn, so if any flag is already set when Start
 * runs, nothing is created. All three flags are set together after spawning. GameManager.Instance
 * and BacteriaManager.Instance are read here, so both must already exist when Start runs.
 */
using UnityEngine;

public class BotManager : MonoBehaviour
{
    [Header("Spawn Area")]
    public GameObject BotOneSpawnPoint;
    public GameObject BotTwoSpawnPoint;
    public GameObject BotThreeSpawnPoint;

    public bool isBotOneSpawned = false;
    public bool isBotTwoSpawned = false;
    public bool isBotThreeSpawned = false;

    public Species BotOne;
    public Species BotTwo;
    public Species BotThree;
    void Start()
    {
        // All three bots spawn together or not at all, so setting any flag in the Inspector
        // beforehand disables the whole spawn.
        if (!isBotOneSpawned && !isBotTwoSpawned && !isBotThreeSpawned)
        {
            // Each bot gets a new empty GameObject named after its species and placed at its spawn
            // point; its body comes from the AIBacteria component added below.
            GameObject botObject = new GameObject(BotOne.speciesName);
            botObject.transform.position = BotOneSpawnPoint.transform.position;
            GameObject botObject2 = new GameObject(BotTwo.speciesName);
            botObject2.transform.position = BotTwoSpawnPoint.transform.position;
            GameObject botObject3 = new GameObject(BotThree.speciesName);
            botObject3.transform.position = BotThreeSpawnPoint.transform.position;

            // Species values map onto AIBacteria fields: bodyPrefab becomes the segment prefab,
            // defaultSegments the starting segment count, bodyRadius the collision radius, and
            // baseHealth the starting biomass.
            AIBacteria aibacteria = botObject.AddComponent<AIBacteria>();
            aibacteria.species = BotOne;
            aibacteria.gameManager = GameManager.Instance;
            aibacteria.segmentPrefab = BotOne.bodyPrefab;
            aibacteria.startPointCount = BotOne.defaultSegments;
            aibacteria.segmentLength = BotOne.segmentLength;
            aibacteria.collisionRadius = BotOne.bodyRadius;
            aibacteria.moveSpeed = BotOne.baseMoveSpeed;
            aibacteria.currentBiomass = BotOne.baseHealth;

            AIBacteria aibacteria2 = botObject2.AddComponent<AIBacteria>();
            aibacteria2.species = BotTwo;
            aibacteria2.gameManager = GameManager.Instance;
            aibacteria2.segmentPrefab = BotTwo.bodyPrefab;
            aibacteria2.startPointCount = BotTwo.defaultSegments;
            aibacteria2.segmentLength = BotTwo.segmentLength;
            aibacteria2.collisionRadius = BotTwo.bodyRadius;
            aibacteria2.moveSpeed = BotTwo.baseMoveSpeed;
            aibacteria2.currentBiomass = BotTwo.baseHealth;

            AIBacteria aibacteria3 = botObject3.AddComponent<AIBacteria>();
            aibacteria3.species = BotThree;
            aibacteria3.gameManager = GameManager.Instance;
            aibacteria3.segmentPrefab = BotThree.bodyPrefab;
            aibacteria3.startPointCount = BotThree.defaultSegments;
            aibacteria3.segmentLength = BotThree.segmentLength;
            aibacteria3.collisionRadius = BotThree.bodyRadius;
            aibacteria3.moveSpeed = BotThree.baseMoveSpeed;
            aibacteria3.currentBiomass = BotThree.baseHealth;

            BacteriaManager.Instance.RegisterBacteria(aibacteria);
            isBotOneSpawned = true;
            isBotTwoSpawned = true;
            isBotThreeSpawned = true;
        }
    }

    
    void Update()
    {
    }
}
