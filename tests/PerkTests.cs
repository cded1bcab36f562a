/*
 * Exercises perks on the player: the flagellum's speed bonus and its removal, the perk editor that
 * selects, scales and places perks with the mouse, and buying perks from the menu for biomass.
 * Speed is read from moveSpeed, where 5 is the speed with no perk and 7.5 the speed with one
 * flagellum.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PerkTests : Play
{
    [Fact]
    public void FlagellaSpeedOutlastsSprintEasingAndLeavesWithThePerk()
    {
        RemoveLeukocytes();
        Press(KeyCode.Escape);
        BacteriaParts parts = scene.player.GetComponent<BacteriaParts>();
        parts.AddPerk(scene.flagellaPerk, 1, scene.player.Positions[1], Vector3.up, 1f);
        Frames(120);
        // Sprinting on top of the flagellum goes past 10, and 300 frames after release the speed
        // eases back to the flagellum's 7.5, not to 5.
        Assert.Equal(7.5f, scene.player.moveSpeed, 3);
        Engine.Hold(KeyCode.LeftShift);
        Frames(60);
        Assert.True(scene.player.moveSpeed > 10f);
        Engine.Release(KeyCode.LeftShift);
        Frames(300);
        Assert.Equal(7.5f, scene.player.moveSpeed, 2);
        parts.RemovePerk(parts.GetPerks()[1]);
        // Removing the perk drops the bonus at once, with no frame run.
        Assert.Equal(5f, scene.player.moveSpeed);
    }

    [Fact]
    public void EditorSelectsAndScalesAPerkThatTheCursorPlacesOnASegment()
    {
        RemoveLeukocytes();
        Press(KeyCode.Escape);
        CanvasGroup editor = Find("PerkEditorCanvas").GetComponent<CanvasGroup>();
        Assert.Equal(0f, editor.alpha);
        Press(KeyCode.I);
        Assert.Equal(1f, editor.alpha);
        Click("FlagellaButton");
        Assert.Equal(scene.flagellaPerk, PerkEditorUI.Instance.GetSelectedPerk());
        Engine.Hold(KeyCode.LeftControl);
        Engine.Scroll(100);
        Frames(1);
        // Ctrl-scroll sets the perk scale, clamped at 3 above and at 0.2 below.
        Assert.Equal(3f, PerkEditorUI.Instance.GetCurrentScale());
        Engine.Scroll(-100);
        Frames(1);
        Assert.Equal(0.2f, PerkEditorUI.Instance.GetCurrentScale(), 3);
        Engine.Scroll(8);
        Frames(1);
        Engine.Release(KeyCode.LeftControl);
        Engine.MousePosition = new Vector3(960, 540, 0);
        Frames(1);
        GameObject ghost = GameObject.Find("FlagellaVisual(Clone)");
        Near(Head + new Vector3(0, 0.6f, 0), ghost.transform.position);
        Press(KeyCode.Mouse0);
        BacteriaParts parts = scene.player.GetComponent<BacteriaParts>();
        Assert.Same(scene.player.Segments[0].transform, parts.GetPerks()[0].transform.parent);
        Assert.Equal(7.5f, scene.player.moveSpeed, 3);
        // With the pointer flagged as over the UI, the click selects the tough segment and swaps
        // the ghost, but places nothing.
        Engine.PointerOverUI = true;
        Click("ToughSegmentButton");
        Press(KeyCode.Mouse0);
        Assert.Equal(scene.flagellaPerk, parts.GetPerks()[0].perkType);
        // The test uses == null rather than Assert.Null, because a destroyed object compares equal
        // to null only through the engine's overloaded operator.
        Assert.True(ghost == null);
        Assert.NotNull(GameObject.Find("ToughSegmentVisual(Clone)"));
        Engine.PointerOverUI = false;
        // Even with biomass at zero, this placement goes through and replaces the flagellum on
        // segment 0. Speed returns to 5 and biomass ends at 25.
        scene.player.currentBiomass = 0f;
        Press(KeyCode.Mouse0);
        Assert.Equal(scene.toughSegmentPerk, parts.GetPerks()[0].perkType);
        Assert.Equal(5f, scene.player.moveSpeed, 3);
        Assert.Equal(25f, scene.player.currentBiomass, 3);
        parts.AddPerk(scene.flagellaPerk, 99, Head, Vector3.up, 1f);
        Assert.Contains("Invalid segment index: 99", Engine.Errors);
        Assert.Single(parts.GetPerks());
        GameObject panel = new GameObject("PerkEditPanel");
        Press(KeyCode.I);
        Assert.False(panel.activeSelf);
        Press(KeyCode.I);
        Assert.True(panel.activeSelf);
    }

    [Fact]
    public void PerkIsBoughtOnceForItsCostAndRemovalUndoesIt()
    {
        RemoveLeukocytes();
        PerkManager perks = scene.player.GetComponent<PerkManager>();
        Click("VelButton");
        Click("Flagellum");
        Assert.Equal(10f, scene.player.currentBiomass);
        Assert.Equal(7.5f, scene.player.moveSpeed, 3);
        Click("Flagellum");
        Assert.False(perks.PurchasePerk(scene.toughSegmentPerk));
        Assert.Equal(10f, scene.player.currentBiomass);
        Press(KeyCode.Escape);
        Frames(120);
        Assert.Equal(7.5f, scene.player.moveSpeed, 3);
        perks.RemoveAllPerks();
        Assert.Equal(5f, scene.player.moveSpeed, 3);
        Assert.Empty(perks.GetActivePerks());
        Press(KeyCode.Escape);
        float biomass = scene.player.currentBiomass;
        // Back in the menu after RemoveAllPerks, clicking Flagellum neither charges biomass nor
        // adds a perk.
        Click("Flagellum");
        Assert.Equal(biomass, scene.player.currentBiomass);
        Assert.Empty(perks.GetActivePerks());
    }
}
