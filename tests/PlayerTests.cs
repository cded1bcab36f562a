using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests : Play
{
    [Fact]
    public void PlayerEatsFoodItTouchesAndOthersDoNot()
    {
        GameObject[] food = Engine.AllObjects.Where(go => go.name == "Food").ToArray();
        food[1].transform.position = Find("BacteriaNPC").GetComponent<BacteriaNPC>().Positions[0];
        Press(KeyCode.Escape);
        Engine.Hold(KeyCode.S);
        Frames(12);
        Assert.Equal(40f, scene.player.currentBiomass);
        Assert.True(food[0] == null);
        Assert.False(food[1] == null);
    }
}
