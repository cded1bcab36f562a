/*
 * Runs the player bacterium frame by frame and checks its rules: eating, steering by keys and
 * right mouse, the segment chain and follow camera with its zoom, and sprint and stamina. It also
 * covers healing in cells, growth and division, spores, death and revival, the fixed NPC and the
 * body mesh. Head is Positions[0].
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests : Play
{
    [Fact]
    public void PlayerEatsFoodItTouchesAndOthersDoNot()
    {
        GameObject[] food = Engine.AllObjects.Where(go => go.name == "Food").ToArray();
        // food[1] is put on the NPC's head, so it survives only if the NPC does not eat. food[0]
        // has to be food the player reaches within 12 frames of holding S.
        food[1].transform.position = Find("BacteriaNPC").GetComponent<BacteriaNPC>().Positions[0];
        Press(KeyCode.Escape);
        Engine.Hold(KeyCode.S);
        Frames(12);
        Assert.Equal(40f, scene.player.currentBiomass);
        // The test uses == null because a destroyed object compares equal to null only through the
        // engine's operator, not as a C# null reference.
        Assert.True(food[0] == null);
        Assert.False(food[1] == null);
    }

    [Fact]
    public void KeysAndRightMouseSteerTheHeadTheChainFollowsAndScrollZooms()
    {
        RemoveLeukocytes();
        Press(KeyCode.Escape);
        Vector3 start = Head;
        Engine.Hold(KeyCode.W);
        Frames(20);
        Engine.Release(KeyCode.W);
        Assert.True(Head.z > start.z + 1f);
        Assert.Equal(start.x, Head.x, 2);
        for (int i = 0; i + 1 < scene.player.Positions.Count; i++)
        {
            Assert.Equal(scene.player.height, scene.player.Positions[i].y);
            Assert.Equal(scene.player.segmentLength, Vector3.Distance(scene.player.Positions[i], scene.player.Positions[i + 1]), 1);
        }

        Near(Head + Vector3.up * scene.player.cameraDistance, scene.mainCamera.transform.position);
        start = Head;
        Engine.MousePosition = new Vector3(1500, 540, 0);
        Engine.Hold(KeyCode.Mouse1);
        Frames(20);
        Assert.True(Head.x > start.x + 1f);
        Engine.Release(KeyCode.Mouse1);
        // Negative scroll zooms out. After 300 frames the distance settles at maxDistance, and
        // after positive scroll at minDistance, so both ends are clamped.
        Engine.Scroll(-100);
        Frames(300);
        Assert.Equal(scene.player.maxDistance, scene.player.cameraDistance, 1);
        Engine.Scroll(100);
        Frames(300);
        Assert.Equal(scene.player.minDistance, scene.player.cameraDistance, 1);
    }

    [Fact]
    public void SprintEasesUpWhileStaminaLastsAndBackOnceRefilled()
    {
        RemoveLeukocytes();
        Press(KeyCode.Escape);
        Engine.Hold(KeyCode.LeftShift);
        Frames(60);
        // Without a perk, 60 frames of sprint raise the speed from 5 only to between 7.5 and 8.
        Assert.InRange(scene.player.moveSpeed, 7.5f, 8f);
        Engine.Release(KeyCode.LeftShift);
        Frames(20);
        // Twenty frames after release the speed is still in the sprint range, so it eases down
        // gradually, and 280 frames later it is back at 5.
        float sprinting = scene.player.moveSpeed;
        Frames(280);
        Assert.InRange(sprinting, 7.5f, 8f);
        Assert.Equal(5f, scene.player.moveSpeed, 2);
        Engine.Hold(KeyCode.LeftShift);
        // Holding shift for 720 frames ends at base speed, because stamina runs out while shift is
        // held.
        Frames(720);
        Assert.Equal(5f, scene.player.moveSpeed, 1);
    }

    [Fact]
    public void CellHealsWhileInsideGivingNoMoreThanItHasAndDiesEmpty()
    {
        Press(KeyCode.Escape);
        float biomass = scene.player.currentBiomass;
        Cell cell = Object.Instantiate(scene.cellPrefab, Head, Quaternion.identity).GetComponent<Cell>();
        Frames(30);
        // The energy the cell lost equals the biomass the player gained, so nothing is created or
        // lost in the transfer.
        float given = cell.maxEnergy - cell.currentEnergy;
        Assert.True(given > 5f);
        Assert.Equal(biomass + given, scene.player.currentBiomass, 3);
        cell.transform.position += new Vector3(30, 0, 0);
        Frames(2);
        // The baseline is read two frames after the move, so the next 30 frames cover only time
        // spent away from the cell.
        biomass = scene.player.currentBiomass;
        Frames(30);
        Assert.Equal(biomass, scene.player.currentBiomass);
        cell.currentEnergy = 0.25f;
        cell.transform.position = Head;
        Frames(2);
        Assert.Equal(biomass + 0.25f, scene.player.currentBiomass, 3);
        Assert.True(cell == null);
    }

    [Fact]
    public void GrowthBuysSegmentsThenTheTailSplitsOffWithHalfTheBiomass()
    {
        Press(KeyCode.Escape);
        PlayerBacteria player = scene.player;
        player.GetComponent<BacteriaParts>().AddPerk(scene.flagellaPerk, 0, Head, Vector3.up, 1f);
        player.currentBiomass = 150f;
        Frames(1);
        Assert.Equal(6, player.Segments.Count);
        Assert.Equal(0f, player.currentBiomass);
        // Each new segment continues the line of the two before it, one segmentLength further
        // along.
        for (int i = 3; i < 6; i++)
            Near(player.Positions[i - 1] + (player.Positions[i - 1] - player.Positions[i - 2]).normalized * player.segmentLength, player.Positions[i]);
        player.GetComponent<BacteriaParts>().AddPerk(scene.flagellaPerk, 3, player.Positions[3], Vector3.up, 1f);
        GameObject tail = player.Segments[3];
        // With a flagellum on segment 3, the split cuts the chain there. The old segment 3 heads a
        // new AIBacteria, the 100 biomass is halved to 50 each, and the perk moves to the child
        // re-indexed from 3 to 0.
        player.currentBiomass = 100f;
        Frames(1);
        AIBacteria child = tail.GetComponent<Segment>().bacteria as AIBacteria;
        Assert.Equal(3, player.Segments.Count);
        Assert.Equal(3, child.Segments.Count);
        Assert.Same(tail, child.Segments[0]);
        Assert.Equal(50f, child.currentBiomass);
        Assert.Equal(50f, player.currentBiomass);
        var copied = Assert.Single(child.GetComponent<BacteriaParts>().GetPerks());
        Assert.Equal(0, copied.Key);
        Assert.Equal(scene.flagellaPerk, copied.Value.perkType);
        Assert.Empty(Engine.Errors);
        // With the limit lowered to 5 and 200 biomass, the player ends at 3 segments and a new
        // 2-segment child appears: 3 + 2 = 5.
        player.maxSegments = 5;
        player.currentBiomass = 200f;
        Frames(1);
        Assert.Equal(3, player.Segments.Count);
        Assert.Contains(All<AIBacteria>(), ai => ai != child && ai.name == "AIBacteria" && ai.Segments.Count == 2);
    }

    [Fact]
    public void SporeHatchesInItsCellAfterGrowingOrDiesWithIt()
    {
        RemoveLeukocytes();
        Press(KeyCode.Escape);
        scene.player.GetComponent<BacteriaParts>().AddPerk(scene.flagellaPerk, 0, Head, Vector3.up, 1f);
        // left is moved off before E is pressed, so the spore goes to doomed, the only cell still
        // beside the head, and dies when that cell is drained.
        Cell left = Object.Instantiate(scene.cellPrefab, Head + new Vector3(3.5f, 0, 0), Quaternion.identity).GetComponent<Cell>();
        Frames(2);
        Cell doomed = Object.Instantiate(scene.cellPrefab, Head + new Vector3(-2, 0, 0), Quaternion.identity).GetComponent<Cell>();
        Frames(2);
        left.transform.position += new Vector3(0, 0, 30);
        Frames(2);
        Press(KeyCode.E);
        GameObject spore = GameObject.Find("Spore(Clone)");
        Near(doomed.transform.position, spore.transform.position);
        doomed.ConsumeEnergy(doomed.currentEnergy);
        Frames(2);
        Assert.True(spore == null);
        Cell home = Object.Instantiate(scene.cellPrefab, Head, Quaternion.identity).GetComponent<Cell>();
        Frames(2);
        Press(KeyCode.E);
        home.transform.position += new Vector3(30, 0, 0);
        Frames(2);
        float energy = home.currentEnergy;
        int waited = 0;
        // The loop polls one frame at a time, capped at 400, so hatching is timed to roughly 290
        // to 305 frames.
        for (; GameObject.Find("AIBacteria") == null && waited < 400; waited++) Frames(1);
        Assert.InRange(waited, 290, 305);
        AIBacteria hatched = GameObject.Find("AIBacteria").GetComponent<AIBacteria>();
        // Hatching takes exactly 50 energy from the cell, measured from the value read after the
        // move.
        Assert.Equal(energy - 50f, home.currentEnergy);
        Frames(1);
        Near(new Vector3(home.transform.position.x, scene.player.height, home.transform.position.z), hatched.Positions[0], 0.5f);
        Assert.Equal(scene.player.startPointCount, hatched.Segments.Count);
        Assert.Equal(scene.player.maxSegments, hatched.maxSegments);
        Assert.True(GameObject.Find("Spore(Clone)") == null);
        Assert.Single(All<AIBacteria>(), ai => ai.name == "AIBacteria");
        Cell orphanage = Object.Instantiate(scene.cellPrefab, Head, Quaternion.identity).GetComponent<Cell>();
        Frames(2);
        Press(KeyCode.E);
        orphanage.transform.position += new Vector3(0, 0, 30);
        // The player dies before this spore hatches, yet 310 frames later a second AIBacteria
        // exists and the spore is gone.
        scene.player.TakeDamage(1000f);
        Frames(310);
        Assert.Equal(2, Engine.AllObjects.Count(go => go.name == "AIBacteria"));
        Assert.True(GameObject.Find("Spore(Clone)") == null);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void DeathRevivesTheBacteriumNearestTheCameraOrEndsTheGame()
    {
        // The test relies on BotThree being the bacterium nearest the camera in the built scene.
        GameObject botThree = Find("BotThree");
        GameObject[] body = botThree.GetComponent<AIBacteria>().Segments.ToArray();
        scene.player.TakeDamage(100f);
        Frames(1);
        Assert.True(Find("Player") == null);
        PlayerBacteria reborn = botThree.GetComponent<PlayerBacteria>();
        Assert.True(reborn.IsPlayer);
        Assert.Null(botThree.GetComponent<AIBacteria>());
        Assert.Equal(body, reborn.Segments);
        Assert.Same(reborn, body[0].GetComponent<Segment>().bacteria);
        // With every other bacterium destroyed, none is left to revive, so the next death logs
        // Game Over.
        foreach (BacteriaBase other in All<BacteriaBase>())
            if (other != reborn)
                Object.Destroy(other.gameObject);
        Frames(1);
        Assert.Contains("Game Over", Logged(() => reborn.TakeDamage(1000f)));
    }

    [Fact]
    public void NpcLaysItsChainFromItsParentAndDoesNotMove()
    {
        BacteriaNPC npc = Find("BacteriaNPC").GetComponent<BacteriaNPC>();
        Assert.Equal(npc.startPointCount, npc.Segments.Count);
        // The NPC's chain is laid out one unit apart along +x; segment 2, for example, sits at
        // (22, 5, -20).
        for (int i = 0; i < npc.Positions.Count; i++) Near(new Vector3(20 + i, 5, -20), npc.Positions[i]);
        Press(KeyCode.Escape);
        Frames(60);
        Near(new Vector3(20, 5, -20), npc.Positions[0]);
    }

    [Fact]
    public void BodyMeshCoversTheSegmentsAndIsRebuiltAsTheyMove()
    {
        MeshFilter filter = scene.player.GetComponent<MeshFilter>();
        // The expected vertex count works out to 234, fixed before play starts.
        Assert.Equal(2 * 26 + 2 * 7 * 13, filter.mesh.vertexCount);
        Assert.All(scene.player.Segments, s => Assert.False(s.GetComponent<Renderer>().enabled));
        Press(KeyCode.Escape);
        Mesh built = filter.mesh;
        Vector3 first = built.vertices[0];
        Engine.Hold(KeyCode.W);
        Frames(10);
        Assert.NotEqual(first, filter.mesh.vertices[0]);
        // Moving builds a new mesh rather than editing the first one, and the first one then
        // compares equal to null.
        Assert.True(built == null);
    }
}
