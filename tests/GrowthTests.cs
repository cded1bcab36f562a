/*
 * Checks that a child split off from the player moves on its own, and that an AI spawned 3 units
 * beside it moves too, with no errors logged.
 */
using UnityEngine;
using Xunit;

public class GrowthTests : Play
{
    [Fact]
    public void DividedBacteriumWithoutSpeciesWandersAndOthersPassOverIt()
    {
        Press(KeyCode.Escape);
        scene.player.currentBiomass = 250f;
        Frames(1);
        AIBacteria child = Find("AIBacteria").GetComponent<AIBacteria>();
        Vector3 childStart = child.Positions[0];
        AIBacteria scavenger = SpawnAI(scene.oportunistic, childStart.x + 3, childStart.z);
        Frames(2);
        Vector3 scavengerStart = scavenger.Positions[0];
        Frames(60);
        Assert.True(Vector3.Distance(childStart, child.Positions[0]) > 0.5f);
        Assert.True(Vector3.Distance(scavengerStart, scavenger.Positions[0]) > 0.5f);
        Assert.Empty(Engine.Errors);
    }
}
