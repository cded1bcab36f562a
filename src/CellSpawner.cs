/*
 * Scatters the initial batch of cells when the scene starts. The spawn box comes from the renderer
 * bounds of a reference object, or else from its scale and position, and each cell gets a random X
 * and Z inside that box at a fixed height.
 */
using UnityEngine;

public class CellSpawner : MonoBehaviour
{
    [Header("Prefab")]
    public GameObject cellPrefab;
    [Header("Spawn Settings")]
    public int initialCount = 20;
    public float spawnInterval = 3f;
    public float height = 5f;
    
    private Vector3 spawnAreaSize;
    private Vector3 spawnAreaCenter;
    public GameObject spawnAreaPrefab;

    public GameManager gameManager;

    void Start()
    {
        gameManager = FindFirstObjectByType<GameManager>();
        if (gameManager == null)
        {
            Debug.LogError("GameManager не найден в сцене!");
            // Without a GameManager no cells are spawned at all.
            return;
        }
        
        // Renderer bounds are in world space and follow the object's drawn size; the fallback
        // treats local scale as the size and position as the centre.
        Renderer rend = spawnAreaPrefab.GetComponent<Renderer>();
        if (rend != null)
        {
            spawnAreaSize = rend.bounds.size;
            spawnAreaCenter = rend.bounds.center;
        }
        else
        {
            spawnAreaSize = spawnAreaPrefab.transform.localScale;
            spawnAreaCenter = spawnAreaPrefab.transform.position;
        }
        for (int i = 0; i < initialCount; i++)
            SpawnCell();
    }

    void Update()
    {
    }

    void SpawnCell()
    {
        Vector3 pos = new Vector3(
            Random.Range(spawnAreaCenter.x - spawnAreaSize.x / 2, spawnAreaCenter.x + spawnAreaSize.x / 2),
            height,
            Random.Range(spawnAreaCenter.z - spawnAreaSize.z / 2, spawnAreaCenter.z + spawnAreaSize.z / 2)
        );
        Instantiate(cellPrefab, pos, Quaternion.identity);
    }
}
