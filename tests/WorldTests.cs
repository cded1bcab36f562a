using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests : Play
{
    [Fact]
    public void RivalBotsStartAtTheirSpawnPoints()
    {
        foreach (string bot in new[] { "BotOne", "BotTwo", "BotThree" })
        {
            AIBacteria ai = Find(bot).GetComponent<AIBacteria>();
            Vector3 spawn = Find(bot + "SpawnPoint").transform.position;
            Assert.Equal(bot, ai.species.speciesName);
            Near(new Vector3(spawn.x, ai.height, spawn.z), ai.Positions[0]);
        }
    }

    [Fact]
    public void SpeciesSpawnAwayFromThePlayerOutOfViewWithTheirStartingPerks()
    {
        SpeciesManager manager = Find("SpeciesManager").GetComponent<SpeciesManager>();
        manager.speciesList.Remove(scene.aggressive);
        manager.maxOrganisms = 0;
        RemoveLeukocytes();
        Press(KeyCode.Escape);
        Frames(310);
        Assert.Null(GameObject.Find("Scavenger"));
        manager.maxOrganisms = 200;
        Frames(300);
        AIBacteria spawned = GameObject.Find("Scavenger").GetComponent<AIBacteria>();
        Vector3 at = spawned.transform.position;
        Assert.True(Vector3.Distance(at, Find("Player").transform.position) >= manager.minDistanceFromPlayer);
        Vector3 view = scene.mainCamera.WorldToViewportPoint(at);
        Assert.False(view.x >= 0 && view.x <= 1 && view.y >= 0 && view.y <= 1 && view.z > 0);
        AttachedPerk perk = spawned.GetComponent<BacteriaParts>().GetPerks()[0];
        Assert.Equal(scene.flagellaPerk, perk.perkType);
        Assert.Equal(spawned.Segments[0].transform, perk.transform.parent);
        Assert.Empty(Engine.Errors);
    }
}
