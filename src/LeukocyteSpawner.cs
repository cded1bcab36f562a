/*
 * Spawns an initial batch of leukocytes at Start, then one more every spawnInterval seconds while
 * the menu is closed. Each appears at a random X and Z in a rectangle centred on the world origin,
 * at a fixed height.
 */
using UnityEngine;

public class LeukocyteSpawner : MonoBehaviour
{
    public GameManager gameManager;
    
    public GameObject leukocytePrefab;
    
    public int initialCount = 5;
    public float spawnInterval = 10f;
    public Vector2 spawnAreaSize = new Vector2(60f, 60f);
    public float height = 5f;

    private float timer;

    void Start()
    {
        gameManager = FindFirstObjectByType<GameManager>();
        if (gameManager == null)
        {
            Debug.LogError("GameManager не найден в сцене!");
            return;
        }
        for (int i = 0; i < initialCount; i++)
            SpawnLeukocyte();
        timer = spawnInterval;
    }

    void Update()
    {
        if (!gameManager.isMenu)
        {
            timer -= Time.deltaTime;
            if (timer <= 0)
            {
                SpawnLeukocyte();
                timer = spawnInterval;
            }
        }
    }

    void SpawnLeukocyte()
    {
        // A 60 by 60 area gives X and Z each in -30 to 30, regardless of where the spawner itself
        // stands.
        Vector3 pos = new Vector3(
            Random.Range(-spawnAreaSize.x / 2, spawnAreaSize.x / 2),
            height,
            Random.Range(-spawnAreaSize.y / 2, spawnAreaSize.y / 2)
        );
        Instantiate(leukocytePrefab, pos, Quaternion.identity);
    }
}
