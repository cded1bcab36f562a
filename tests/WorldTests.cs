/*
 * Checks the loaded scene through helpers inherited from Play: where rival bots and species spawn,
 * combat between AI species and the player, leukocyte upkeep and damage, scenery layout and drift,
 * the follow camera and the frustum culler. Most tests press Escape, step frames, then compare
 * positions, biomass or object counts with fields on the scene's components.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests : Play
{
    [Fact]
    public void RivalBotsStartAtTheirSpawnPoints()
    {
        // Each bot name also names its spawn-point object; the expected start takes x and z from
        // the spawn point but y from the bot's own height.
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
        // Removing the aggressive species and setting maxOrganisms to 0 lets the test first show
        // that nothing spawns under a zero cap.
        manager.speciesList.Remove(scene.aggressive);
        manager.maxOrganisms = 0;
        RemoveLeukocytes();
        Press(KeyCode.Escape);
        Frames(310);
        Assert.Null(GameObject.Find("Scavenger"));
        // Raising the cap lets spawning resume; the Scavenger must land at least
        // minDistanceFromPlayer from the player and outside the camera view.
        manager.maxOrganisms = 200;
        Frames(300);
        AIBacteria spawned = GameObject.Find("Scavenger").GetComponent<AIBacteria>();
        Vector3 at = spawned.transform.position;
        Assert.True(Vector3.Distance(at, Find("Player").transform.position) >= manager.minDistanceFromPlayer);
        Vector3 view = scene.mainCamera.WorldToViewportPoint(at);
        // A point is on screen when viewport x and y are both within 0..1 and z is positive,
        // meaning in front of the camera.
        Assert.False(view.x >= 0 && view.x <= 1 && view.y >= 0 && view.y <= 1 && view.z > 0);
        // The first perk must be the flagella perk, parented to the head segment and within 0.2
        // units of it.
        AttachedPerk perk = spawned.GetComponent<BacteriaParts>().GetPerks()[0];
        Assert.Equal(scene.flagellaPerk, perk.perkType);
        Assert.Equal(spawned.Segments[0].transform, perk.transform.parent);
        Near(spawned.Segments[0].transform.position, perk.transform.position, 0.2f);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AggressiveAiChasesAndBitesOtherSpeciesWhichFleeAndKillsAreRewarded()
    {
        RemoveLeukocytes();
        Press(KeyCode.Escape);
        Frames(60);
        AIBacteria hunter = SpawnAI(scene.aggressive, -40, -40);
        AIBacteria prey = SpawnAI(scene.oportunistic, -40, -35);
        Frames(2);
        // The prey spawns 5 units from the hunter and, two frames later, has lost exactly one
        // aggressive baseDamage from its baseHealth.
        Assert.Equal(scene.oportunistic.baseHealth - scene.aggressive.baseDamage, prey.currentBiomass);
        Vector3 hunterStart = hunter.Positions[0], preyStart = prey.Positions[0], apart = preyStart - hunterStart;
        Frames(10);
        // Positive dot products with the hunter-to-prey vector mean both moved that way: the
        // hunter closing in, the prey running off.
        Assert.True(Vector3.Dot(hunter.Positions[0] - hunterStart, apart) > 0f);
        Assert.True(Vector3.Dot(prey.Positions[0] - preyStart, apart) > 0f);
        // With only 5 biomass the prey dies within 70 frames; before holds the hunter's biomass at
        // the start of the frame of the kill, so the difference is the reward, with 0.5 slack.
        prey.currentBiomass = 5f;
        float before = 0f;
        for (int i = 0; i < 70 && prey != null; i++)
        {
            before = hunter.currentBiomass;
            Frames(1);
        }

        Assert.True(prey == null);
        Assert.InRange(hunter.currentBiomass - before, scene.aggressive.biomassReward, scene.aggressive.biomassReward + 0.5f);
        float biomass = scene.player.currentBiomass;
        // An aggressive AI placed 5 units along -z from the head must bite the player once, for
        // baseDamage, within two frames.
        SpawnAI(scene.aggressive, Head.x, Head.z - 5);
        Frames(2);
        Assert.Equal(biomass - scene.aggressive.baseDamage, scene.player.currentBiomass);
    }

    [Fact]
    public void LeukocytesSpawnChaseDrainAndDieButSpareSegmentsInCells()
    {
        Assert.Equal(5, All<Leukocyte>().Length);
        Frames(600);
        Assert.Equal(5, All<Leukocyte>().Length);
        Press(KeyCode.Escape);
        RemoveLeukocytes();
        GameObject prefab = Find("Leukocyte");
        Leukocyte biter = Object.Instantiate(prefab, Head + new Vector3(0, 0, -1), Quaternion.identity).GetComponent<Leukocyte>();
        float biomass = scene.player.currentBiomass;
        Frames(2);
        // Moving the biter around the head keeps it in contact; the expected loss of 0.48 to 0.52
        // of damagePerSecond amounts to about half a second of draining.
        biter.transform.position = Head + new Vector3(0.5f, 0, -0.5f);
        Frames(2);
        biter.transform.position = Head + new Vector3(-0.5f, 0, -0.5f);
        Frames(26);
        Assert.InRange(biomass - scene.player.currentBiomass, biter.damagePerSecond * 0.48f, biter.damagePerSecond * 0.52f);
        // Damage equal to health destroys the leukocyte by the next frame, after which Unity's
        // overloaded == reports null.
        biter.TakeDamage(biter.health);
        Frames(1);
        Assert.True(biter == null);
        // With a cell on the head, a leukocyte starting 4 units away must end farther than 4.5
        // units from the head; 480 frames later two leukocytes exist.
        Object.Instantiate(scene.cellPrefab, Head, Quaternion.identity);
        Leukocyte hunter = Object.Instantiate(prefab, Head + new Vector3(0, 0, -4), Quaternion.identity).GetComponent<Leukocyte>();
        Frames(90);
        Assert.True(Vector3.Distance(hunter.transform.position, Head) > 4.5f);
        Frames(480);
        Assert.Equal(2, All<Leukocyte>().Length);
    }

    [Fact]
    public void SceneryFillsTheAreaDriftsApartRespawnsOutOfViewAndBobs()
    {
        // Centred at y -50 with height 220, the area spans y from -160 to 60, and x and z from -50
        // to 50.
        Bounds area = new Bounds(new Vector3(0, -50, 0), new Vector3(100, 220, 100));
        Cell[] cells = All<Cell>();
        Assert.Equal(20, cells.Length);
        Assert.All(cells, c => Assert.True(area.Contains(c.transform.position) && c.transform.position.y == 5f));
        // Props lacking DriftingObject are static scenery; 20 of them must sit at y 5, like the
        // cells.
        GameObject[] props = Engine.AllObjects.Where(go => go.name == "Prop(Clone)").ToArray();
        Assert.Equal(20, props.Count(p => p.GetComponent<DriftingObject>() == null && p.transform.position.y == 5f));
        DriftingObject[] drifting = All<DriftingObject>();
        Assert.Equal(100, drifting.Length);
        for (int i = 0; i < drifting.Length; i++)
        for (int j = i + 1; j < drifting.Length; j++)
            Assert.True(Vector3.Distance(drifting[i].transform.position, drifting[j].transform.position) > 1.9f);
        Transform floating = Find("FloatingObject").transform;
        Quaternion spin = floating.rotation;
        Press(KeyCode.Escape);
        Frames(125);
        // After 125 frames one more drifting object exists, and the floating object has turned and
        // moved off (5, 8, 5) by at most 0.5 on each axis.
        Assert.Equal(101, All<DriftingObject>().Length);
        Assert.NotEqual(spin, floating.rotation);
        Vector3 bob = floating.position - new Vector3(5, 8, 5);
        Assert.True(Mathf.Abs(bob.x) <= 0.5f && Mathf.Abs(bob.y) <= 0.5f && Mathf.Abs(bob.z) <= 0.5f && bob.magnitude > 0f);
        Transform lost = drifting[0].transform;
        lost.position = new Vector3(500, 0, 0);
        Frames(1);
        // Expand(10) adds 5 on each side, so the lost object, moved to x 500, must come back
        // inside the area and out of the camera's view.
        area.Expand(10f);
        Assert.True(area.Contains(lost.position));
        Vector3 view = scene.mainCamera.WorldToViewportPoint(lost.position);
        Assert.False(view.x >= 0 && view.x <= 1 && view.y >= 0 && view.y <= 1 && view.z > 0);
    }

    [Fact]
    public void FollowCameraEasesAboveItsTargetAndLooksAtIt()
    {
        Transform follow = Find("FollowCamera").transform;
        Press(KeyCode.Escape);
        Frames(120);
        // After 120 frames the follow camera must be within 0.05 of the point 5 units above the
        // player and face straight down.
        Near(Find("Player").transform.position + Vector3.up * 5, follow.position, 0.05f);
        Near(new Vector3(0, -1, 0), follow.rotation * Vector3.forward);
    }

    [Fact]
    public void FrustumCullerHidesChildRenderersAtStart()
    {
        // The Rock and Weed renderers must already be disabled before any frames are stepped.
        Assert.False(Find("Rock").GetComponent<Renderer>().enabled);
        Assert.False(Find("Weed").GetComponent<Renderer>().enabled);
    }
}
