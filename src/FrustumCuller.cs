/*
 * Disables all child renderers in Start, then turns them all on or off together when Unity reports
 * this object becoming visible or invisible.
 */
using UnityEngine;

public class FrustumCuller : MonoBehaviour
{
    private Renderer[] renderers;

    void Start()
    {
        renderers = GetComponentsInChildren<Renderer>();
        // Скрываем рендереры до появления в камере
        foreach (var r in renderers)
            r.enabled = false;
    }

    void OnBecameVisible()
    {
        foreach (var r in renderers)
            r.enabled = true;
    }

    void OnBecameInvisible()
    {
        foreach (var r in renderers)
            r.enabled = false;
    }
}
