/*
 * Holds an evolution potential and four factor fields set in the inspector; its Start and Update
 * bodies are empty.
 */
using UnityEngine;

public class BacteriaEvolution : MonoBehaviour
{
    public GameManager gameManager;
    [Header("Evolution factor")] public float evolutionPotencial = 100f;
    public float SizeFactor;
    public float HealthFactor;
    public float DamageFactor;
    public float VelocityFactor;

    private void Start()
    {
    }

    private void Update()
    {
    }
}
