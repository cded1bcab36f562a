/*
 * Tracks the perks bought for the PlayerBacteria on the same GameObject. A purchase charges
 * biomass and applies the perk at scale 1, and removal calls the perk's Remove with the same
 * scale.
 */
using System.Collections.Generic;
using UnityEngine;

public class PerkManager : MonoBehaviour
{
    private PlayerBacteria player;
    private List<Perk> activePerks = new List<Perk>();

    void Awake()
    {
        player = GetComponent<PlayerBacteria>();
        if (player == null)
        {
            Debug.LogError("PerkManager требует компонент PlayerBacteria!");
        }
    }

    public bool PurchasePerk(Perk perk)
    {

        // A perk costing exactly the current biomass can be bought, leaving zero.
        if (player.currentBiomass < perk.cost)
            return false;

        // Each perk asset can be active only once, and a repeat purchase is refused before any
        // biomass is spent.
        if (activePerks.Contains(perk))
            return false;

        player.currentBiomass -= perk.cost;
        perk.Apply(player, 1f);
        activePerks.Add(perk);
        return true;
    }

    public void RemovePerk(Perk perk)
    {
        if (activePerks.Contains(perk))
        {
            perk.Remove(player, 1f);
            activePerks.Remove(perk);
        }
    }

    public void RemoveAllPerks()
    {
        // Iterates over a copy because RemovePerk deletes from activePerks, and changing a list
        // while enumerating it throws.
        foreach (var perk in activePerks.ToArray())
        {
            RemovePerk(perk);
        }
    }

    public IReadOnlyList<Perk> GetActivePerks()
    {
        return activePerks;
    }
}
