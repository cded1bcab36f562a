/*
 * Serializable settings for one spawn group: prefab, counts, timing, height band, spacing and
 * random scale range.
 */
using UnityEngine;

[System.Serializable]
public class SpawnLayer
{
    public GameObject prefab;
    public string layerName = "Layer";
    public float spawnInterval;
    public int initialCount = 100;
    public float minHeight;
    public float maxHeight = 10f;
    public float minDistance = 2f;
    public Vector2 scaleRange = new Vector2(13f, 25f);
}
