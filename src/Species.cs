/*
 * Asset type, created from the Organisms/Species menu, that bundles an organism kind's body
 * prefab, bot flag, behaviour levels, body shape, starting perks, base stats and biomass reward.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "NewSpecies", menuName = "Organisms/Species")]
public class Species : ScriptableObject
{
    public string speciesName;
    public GameObject bodyPrefab;
    [Header("Flags")]
    public bool isBot;
    public GameObject spawnPoint;
    
    [Header("Behavior")]
    public OrganismType type;
    public float aggressionLevel;
    public float fearLevel;
    public GameObject deathEffect;

    [Header("Perks (optional)")]
    public List<Perk> startingPerks;
    
    
    /// <summary>
    /// Body shape defaults: three segments of length 1 with radius 0.8.
    /// </summary>
    public int defaultSegments = 3;
    public float segmentLength = 1f;
    public float bodyRadius = 0.8f;
    public Color color = Color.white;

    [Header("Stats")]
    public float baseHealth = 100f;
    public float baseMoveSpeed = 5f;
    public float baseDamage = 10f;
    public float attackCooldown = 1f;
    public float detectionRange = 15f;
    [Header("Reward")]
    public float biomassReward = 20f; // количество еды при смерти
}
