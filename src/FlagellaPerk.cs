/*
 * A perk that multiplies the player's move speed and base speed by a curve-scaled factor on Apply
 * and divides that factor back out on Remove.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "FlagellaPerk", menuName = "Bacteria/Perks/Flagella")]
public class FlagellaPerk : Perk
{
    public override void Apply(PlayerBacteria bacteria, float scale)
    {
        // The curve blends between no change and the full value. With baseEffectValue 1.5 and a
        // curve value of 1 the factor is 1.5; with a curve value of 0.5 it is 1 + 0.5 × 0.5 =
        // 1.25.
        float multiplier = 1f + (baseEffectValue - 1f) * effectScaleCurve.Evaluate(scale);
        bacteria.moveSpeed *= multiplier;
        // Sprint eases back to baseSpeed, so the base carries the perk too.
        bacteria.baseSpeed *= multiplier;
    }

    public override void Remove(PlayerBacteria bacteria, float scale)
    {
        float multiplier = 1f + (baseEffectValue - 1f) * effectScaleCurve.Evaluate(scale);
        // Remove must be given the same scale as Apply for this division to undo the
        // multiplication exactly.
        bacteria.moveSpeed /= multiplier;
        bacteria.baseSpeed /= multiplier;
    }
}
