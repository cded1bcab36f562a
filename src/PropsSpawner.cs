/*
 * Fills a rectangular area with drifting decorative props organised in layers. Start takes the
 * area from a prefab's renderer bounds or transform, shifts and enlarges it, then spawns each
 * layer's initial batch. Update counts down one timer per layer and adds one prop each time a
 * timer expires, but does nothing while the game manager reports the menu. Each prop is placed at
 * a random spot that keeps its layer's minimum distance from every prop spawned so far. It also
 * gets a DriftingObject confined to the same bounds.
 */
using UnityEngine;
using System.Collections.Generic;

public class PropsSpawner : MonoBehaviour
{
    /// <summary>
    /// Heights are passed straight to Random.Range, which swaps reversed limits, so min and max may
    /// be given in either order. A spawnInterval of zero or less turns off timed spawning for that
    /// layer.
    /// </summary>
    [System.Serializable]
    public class SpawnLayer
    {
        public GameObject prefab;
        public string layerName = "Layer";
        public float spawnInterval;
        public int initialCount = 100;
        public float minHeight = -50f;
        public float maxHeight = -100f;
        public float minDistance = 2f;

        [Header("Scale Randomization")]
        public float minScale = 0.5f;
        public float maxScale = 1.5f;

        [Header("Vertical Drift")]
        public float yAmplitude = 0.5f;
    }

    public GameManager gameManager;

    [Header("Layers")]
    public SpawnLayer[] layers;

    [Header("Spawn Area")]
    public GameObject spawnAreaPrefab;
    public float spawnAreaOffsetX;
    public float spawnAreaOffsetZ;
    public float buffer = 10f;

    private Bounds spawnBounds;
    private List<GameObject> allSpawnedObjects = new List<GameObject>();
    private float[] layerTimers;

    void Start()
    {
        // Replaces any Inspector value with the first GameManager found. If none is found, Start
        // returns before setting up bounds, timers or initial props.
        gameManager = FindFirstObjectByType<GameManager>();
        if (gameManager == null)
        {
            Debug.LogError("GameManager не найден в сцене!");
            return;
        }

        Renderer rend = spawnAreaPrefab.GetComponent<Renderer>();
        // Renderer bounds are in world space; the fallback uses the object's local scale as the
        // box size around its position.
        if (rend != null)
            spawnBounds = rend.bounds;
        else
            spawnBounds = new Bounds(
                spawnAreaPrefab.transform.position,
                spawnAreaPrefab.transform.localScale);

        // Only X and Z are shifted. Expand grows the size by buffer, so each side moves out by
        // half of it; for example, buffer 10 widens a 100-unit side to 110.
        spawnBounds.center += new Vector3(spawnAreaOffsetX, 0, spawnAreaOffsetZ);
        spawnBounds.Expand(buffer);

        layerTimers = new float[layers.Length];
        for (int i = 0; i < layers.Length; i++)
        {
            // Timers start at the full interval, so the first timed spawn comes one interval after
            // Start.
            layerTimers[i] = layers[i].spawnInterval;
        }

        for (int i = 0; i < layers.Length; i++)
        {
            // Initial batches run in layer order, and a later layer's spacing is checked against
            // the props of earlier layers as well as its own.
            SpawnBatch(layers[i], layers[i].initialCount);
        }
    }

    void Update()
    {
        if (gameManager.isMenu)
            return;

        for (int i = 0; i < layers.Length; i++)
        {
            if (layers[i].spawnInterval > 0)
            {
                layerTimers[i] -= Time.deltaTime;
                // The timer is reset instead of carrying the overshoot, so each layer spawns at
                // most one prop per frame.
                if (layerTimers[i] <= 0f)
                {
                    SpawnSingle(layers[i]);
                    layerTimers[i] = layers[i].spawnInterval;
                }
            }
        }
    }

    void SpawnBatch(SpawnLayer layer, int count)
    {
        for (int i = 0; i < count; i++)
        {
            SpawnSingle(layer);
        }
    }

    void SpawnSingle(SpawnLayer layer)
    {
        if (layer.prefab == null)
            return;

        // Up to 30 random positions are tried. If all are too close to existing props, nothing
        // spawns on this call, so a crowded area yields fewer props than requested.
        int attempts = 30;
        for (int a = 0; a < attempts; a++)
        {
            float y = Random.Range(layer.minHeight, layer.maxHeight);
            Vector3 pos = GetRandomPosition(y);

            if (IsPositionFree(pos, layer.minDistance))
            {
                // The int overload of Random.Range excludes its upper bound, giving whole-degree
                // angles from 0 to 359.
                Quaternion rot = Quaternion.Euler(
                    Random.Range(0, 360),
                    Random.Range(0, 360),
                    Random.Range(0, 360));

                GameObject obj = Instantiate(layer.prefab, pos, rot);
                allSpawnedObjects.Add(obj);

                // Случайный масштаб
                float scale = Random.Range(layer.minScale, layer.maxScale);
                obj.transform.localScale = Vector3.one * scale;

                // Добавляем дрейф
                DriftingObject driftComp = obj.GetComponent<DriftingObject>();
                if (driftComp == null)
                    driftComp = obj.AddComponent<DriftingObject>();
                driftComp.SetBounds(spawnBounds);
                driftComp.SetVerticalDrift(layer.yAmplitude, Random.Range(0.3f, 1f));
                driftComp.speedXZ = Random.Range(0.5f, 2f);
                driftComp.changeDirectionInterval = Random.Range(3f, 8f);

                break;
            }
        }
    }

    Vector3 GetRandomPosition(float y)
    {
        float x = Random.Range(spawnBounds.min.x, spawnBounds.max.x);
        float z = Random.Range(spawnBounds.min.z, spawnBounds.max.z);
        return new Vector3(x, y, z);
    }

    bool IsPositionFree(Vector3 pos, float minDistance)
    {
        foreach (GameObject obj in allSpawnedObjects)
        {
            // Destroyed props compare equal to null and no longer block positions, but they remain
            // in the list, so every check walks every prop ever spawned.
            if (obj == null) continue;
            if (Vector3.Distance(pos, obj.transform.position) < minDistance)
                return false;
        }
        return true;
    }
}
