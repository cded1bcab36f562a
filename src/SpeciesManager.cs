/*
 * Periodically spawns AI bacteria of randomly chosen species inside an area while the game is not
 * in the menu, as long as the registry holds fewer live bacteria than a cap. Each spawn picks a
 * position away from the player and outside the main camera's view. It then builds the AIBacteria
 * from the species values, lays out its body, and attaches any starting perks to the head segment.
 * Finally it registers the new bacterium with BacteriaManager, which is also the registry the cap
 * counts.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpeciesManager : MonoBehaviour
{
    public static SpeciesManager Instance { get; private set; }

    [Header("Spawn Area")]
    public GameObject spawnAreaPrefab;

    [Header("Spawn Rates")]
    public float spawnInterval = 5f;
    public int maxOrganisms = 200;
    public float minDistanceFromPlayer = 30f;

    [Header("Species List")]
    public List<Species> speciesList;

    private Bounds spawnBounds;
    private float timer;
    private Camera mainCamera;

    void Awake()
    {
        if (Instance == null) Instance = this;
        else Destroy(gameObject);
    }

    void Start()
    {
        mainCamera = Camera.main;

        Renderer rend = spawnAreaPrefab.GetComponent<Renderer>();
        if (rend != null)
            spawnBounds = rend.bounds;
        else
            spawnBounds = new Bounds(
                spawnAreaPrefab.transform.position,
                spawnAreaPrefab.transform.localScale);

        timer = spawnInterval;
    }

    void Update()
    {
        // Without a GameManager, spawning runs without pausing.
        if (GameManager.Instance != null && GameManager.Instance.isMenu)
            return;

        timer -= Time.deltaTime;
        if (timer <= 0f)
        {
            // The timer resets whether or not a spawn happened, so at the cap the next check waits
            // a full interval.
            if (CountActiveOrganisms() < maxOrganisms)
                SpawnOrganism();
            timer = spawnInterval;
        }
    }

    int CountActiveOrganisms()
    {
        int count = 0;
        // Counts every registered bacterium that has not been destroyed, including any registered
        // by other scripts, not only those spawned here.
        foreach (var s in BacteriaManager.Instance.AllBacteria)
            if (s != null)
                count++;
        return count;
    }

    void SpawnOrganism()
    {
        if (speciesList.Count == 0) return;

        // The int overload of Random.Range excludes its upper bound, so every index in the list
        // has an equal chance of being picked.
        Species chosen = speciesList[Random.Range(0, speciesList.Count)];
        Vector3 pos = GetValidSpawnPosition();

        // Vector3.zero is the failure value from GetValidSpawnPosition, so no organism is spawned
        // this cycle.
        if (pos == Vector3.zero) return;

        GameObject botObject = new GameObject(chosen.speciesName);
        botObject.transform.position = pos;

        AIBacteria ai = botObject.AddComponent<AIBacteria>();
        ai.species = chosen;
        ai.gameManager = GameManager.Instance;
        ai.segmentPrefab = chosen.bodyPrefab;
        ai.startPointCount = chosen.defaultSegments;
        ai.segmentLength = chosen.segmentLength;
        ai.collisionRadius = chosen.bodyRadius;
        ai.moveSpeed = chosen.baseMoveSpeed;
        ai.currentBiomass = chosen.baseHealth;
        // The body is laid now rather than in Start, so the starting perks have a first segment.
        ai.InitializeDefault();

        if (chosen.startingPerks != null && chosen.startingPerks.Count > 0)
        {
            BacteriaParts parts = botObject.AddComponent<BacteriaParts>();
            foreach (var perk in chosen.startingPerks)
            {
                // Every starting perk is added at index 0, at the head segment's position with an
                // upward direction, at scale 1.
                parts.AddPerk(perk, 0, ai.Segments[0].transform.position, Vector3.up, 1f);
            }
        }

        BacteriaManager.Instance.RegisterBacteria(ai);
    }

    Vector3 GetValidSpawnPosition()
    {
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        Vector3 playerPos = player != null ? player.transform.position : Vector3.zero;

        for (int i = 0; i < 30; i++)
        {
            float x = Random.Range(spawnBounds.min.x, spawnBounds.max.x);
            float z = Random.Range(spawnBounds.min.z, spawnBounds.max.z);
            // Height is drawn between 0 and 20 regardless of the area bounds, which only supply X
            // and Z.
            float y = Random.Range(0f, 20f);
            Vector3 pos = new Vector3(x, y, z);

            // With no object tagged Player, the distance check is skipped and only camera
            // visibility is tested.
            if (player != null && Vector3.Distance(pos, playerPos) < minDistanceFromPlayer)
                continue;
            if (IsInCameraView(pos)) continue;

            return pos;
        }
        return Vector3.zero;
    }

    bool IsInCameraView(Vector3 worldPos)
    {
        if (mainCamera == null) return false;
        Vector3 viewport = mainCamera.WorldToViewportPoint(worldPos);
        // A point counts as visible when both viewport coordinates lie between 0 and 1 and z is
        // positive. A point behind the camera can still project inside that range, which the z
        // test rules out.
        return viewport.x >= 0 && viewport.x <= 1 &&
               viewport.y >= 0 && viewport.y <= 1 &&
               viewport.z > 0;
    }
}
