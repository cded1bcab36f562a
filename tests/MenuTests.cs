using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : Play
{
    [Fact]
    public void PlayCardGlidesIntoPlayAndBack()
    {
        Transform camera = scene.mainCamera.transform;
        Vector3[] leukocytes = All<Leukocyte>().Select(l => l.transform.position).ToArray();
        Click("Play");
        Assert.True(Find("GameWorld").activeSelf);
        Assert.False(scene.player.enabled);
        Frames(15);
        Click("Play");
        Assert.InRange(camera.position.z, -79f, -1f);
        Frames(14);
        Assert.False(scene.gameManager.isPlayed);
        Frames(3);
        Assert.True(scene.player.enabled);
        Assert.True(scene.gameManager.isPlayed);
        Assert.False(scene.gameManager.isMenu);
        Near(Head + Vector3.up * scene.player.cameraDistance, camera.position);
        Frames(60);
        Assert.True(Find("ControllTutorial").activeSelf);
        Assert.NotEqual(leukocytes, All<Leukocyte>().Select(l => l.transform.position).ToArray());
        Click("Play");
        Frames(40);
        Assert.False(scene.gameManager.isPlayed);
        Assert.True(scene.gameManager.isMenu);
    }
}
