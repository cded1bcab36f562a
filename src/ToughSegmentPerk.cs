/*
 * A perk that adds a flat biomass bonus of baseEffectValue times the curve value on Apply and
 * subtracts the same bonus on Remove.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ToughSegmentPerk", menuName = "Bacteria/Perks/ToughSegment")]
public class ToughSegmentPerk : Perk
{
    public override void Apply(PlayerBacteria bacteria, float scale)
    {
        float bonus = baseEffectValue * effectScaleCurve.Evaluate(scale);
        // Adds a flat amount of biomass rather than a multiplier.
        bacteria.currentBiomass += bonus;
    }

    public override void Remove(PlayerBacteria bacteria, float scale)
    {
        float bonus = baseEffectValue * effectScaleCurve.Evaluate(scale);
        bacteria.currentBiomass -= bonus;
        // Biomass spent after Apply can leave less than the bonus, so removal clamps at zero; for
        // example, 5 biomass minus a bonus of 8 gives 0, not -3.
        if (bacteria.currentBiomass < 0f) bacteria.currentBiomass = 0f;
    }
}
