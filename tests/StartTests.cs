/*
 * Feeds three console commands to Program.Main, then checks that the scene is played and the main
 * camera sits cameraDistance straight above the player's first position.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void CommandsPlayTheSceneAndTheCameraEndsAboveTheHead()
    {
        TextReader input = Console.In;
        Console.SetIn(new StringReader("click Play\nframes 240\nbogus\n"));
        try
        {
            Program.Main(new string[0]);
        }
        finally
        {
            // Restoring the original reader in finally keeps later tests from reading this script,
            // even if Main throws.
            Console.SetIn(input);
        }

        GameManager gameManager = GameObject.FindFirstObjectByType<GameManager>();
        PlayerBacteria player = GameObject.FindFirstObjectByType<PlayerBacteria>();
        Assert.True(gameManager.isPlayed);
        Assert.Equal(player.Positions[0] + Vector3.up * player.cameraDistance, Camera.main.transform.position);
        Assert.Equal(10f, player.cameraDistance, 1);
    }
}
