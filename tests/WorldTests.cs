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
}
