using UnityEngine;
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
        Assert.Equal(7.5f, scene.player.moveSpeed, 3);
        Engine.Hold(KeyCode.LeftShift);
        Frames(60);
        Assert.True(scene.player.moveSpeed > 10f);
        Engine.Release(KeyCode.LeftShift);
        Frames(300);
        Assert.Equal(7.5f, scene.player.moveSpeed, 2);
        parts.RemovePerk(parts.GetPerks()[1]);
        Assert.Equal(5f, scene.player.moveSpeed);
    }
}
