/*
 * Base asset for purchasable perks. It holds display data, a cost and an effect value, and each
 * subclass defines how Apply changes a PlayerBacteria and how Remove reverses that change.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewPerk", menuName = "Bacteria/Perk")]
public abstract class Perk : ScriptableObject
{
    public string perkName;
    [TextArea] public string description;
    public Sprite icon;
    public int cost;
    public GameObject visualPrefab;
    public float baseEffectValue;
    /// <summary>
    /// The default linear curve maps scale 0 to 0 and scale 1 to 1, so a scale of 1 yields the full
    /// effect value.
    /// </summary>
    public AnimationCurve effectScaleCurve = AnimationCurve.Linear(0, 0, 1, 1);

    public abstract void Apply(PlayerBacteria bacteria, float scale);
    public abstract void Remove(PlayerBacteria bacteria, float scale);
}
