/*
 * Scatters an initial number of first-layer props at a fixed height across the area of a given
 * prefab when the scene starts. The area comes from the prefab's renderer bounds, or from its
 * local scale and position when it has no renderer. SpawnProp picks a uniform random X and Z
 * within that area for each prop.
 */
using UnityEngine;

public class WaterAreaGenerator : MonoBehaviour
{
    [Header("Spawn Settings")]
    public int initialCount = 20;
    public float spawnInterval = 3f;
    public float height = 5f;

    [Header("Layer1")]
    public GameObject propsLayer1;

    [Header("Layer2")]
    public GameObject propsLayer2;

    private Vector3 spawnAreaSize;

    private Vector3 spawnAreaCenter;

    public GameObject spawnAreaPrefab;

    void Start()
    {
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
        {
            SpawnProp();
        }
    }

    void Update()
    {
        
    }

    void SpawnProp()
    {
        float halfX = spawnAreaSize.x / 2f;
        float halfZ = spawnAreaSize.z / 2f;

        // Positions are uniform over the area's X and Z extents; for example, a 40-wide area
        // centred at 0 gives X between -20 and 20.
        float x = Random.Range(spawnAreaCenter.x - halfX, spawnAreaCenter.x + halfX);
        float z = Random.Range(spawnAreaCenter.z - halfZ, spawnAreaCenter.z + halfZ);
        Vector3 pos = new Vector3(x, height, z);

        float x2 = Random.Range(spawnAreaCenter.x - halfX, spawnAreaCenter.x + halfX);
        float z2 = Random.Range(spawnAreaCenter.z - halfZ, spawnAreaCenter.z + halfZ);
        Vector3 pos2 = new Vector3(x2, height - 10, z2);

        // Props are placed without rotation and are not tracked in any list after being created.
        Instantiate(propsLayer1, pos, Quaternion.identity);
    }

    
}
