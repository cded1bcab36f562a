using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from the scene that the start builds, after its first frame, in the menu.
/// </summary>
public abstract class Play
{
    protected readonly GameScene scene = GameScene.Build();

    protected static void Frames(int count) => Engine.Frame(count);

    protected static void Press(KeyCode key)
    {
        Engine.Press(key);
        Engine.Frame();
    }

    protected static void Click(string name) => Engine.Click(GameObject.Find(name).GetComponent<Button>());

    protected static GameObject Find(string name) => GameScene.Find(name);

    /// <summary>
    /// The components of that type in the scene, the prefabs left out.
    /// </summary>
    protected static T[] All<T>() where T : Component =>
        Engine.AllObjects.Where(InScene).Select(go => go.GetComponent<T>()).Where(c => c != null).ToArray();

    private static bool InScene(GameObject go)
    {
        Transform root = go.transform;
        while (root.parent != null) root = root.parent;
        return root.name != "Prefabs";
    }

    /// <summary>
    /// For tests that play for long: the first batch of leukocytes would soon drain the player.
    /// </summary>
    protected static void RemoveLeukocytes()
    {
        foreach (Leukocyte leukocyte in All<Leukocyte>()) UnityEngine.Object.Destroy(leukocyte.gameObject);
    }

    protected Vector3 Head => scene.player.Positions[0];

    /// <summary>
    /// An AI of that species, set up as BotManager sets up its bots.
    /// </summary>
    protected AIBacteria SpawnAI(Species species, float x, float z)
    {
        GameObject body = new GameObject(species.speciesName);
        body.transform.position = new Vector3(x, 0, z);
        AIBacteria ai = body.AddComponent<AIBacteria>();
        ai.species = species;
        ai.gameManager = scene.gameManager;
        ai.segmentPrefab = species.bodyPrefab;
        ai.startPointCount = species.defaultSegments;
        ai.currentBiomass = species.baseHealth;
        return ai;
    }

    /// <summary>
    /// The lines that Debug.Log writes while the action runs.
    /// </summary>
    protected static string Logged(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter written = new StringWriter();
        Console.SetOut(written);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }

        return written.ToString();
    }

    protected static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f) =>
        Assert.True(Vector3.Distance(expected, actual) <= tolerance, $"expected {expected}, got {actual}");
}
