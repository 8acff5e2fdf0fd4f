/*
 * Checks maze building in MapManager: blocks spawned and removed as the player reaches triggers,
 * the draws of GetRandomPrefab with their block-count and timer rules, rooms returning after
 * removal, forced objectives, and the creature mode and spawn probability. Blocks are found by the
 * MapBlock tag and each block's Trigger child, and single large Host.Frame steps jump the clock
 * past time thresholds.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MazeTests : SceneTest {

    /// <summary>
    /// FindChild searches direct children only and gives null for a block with no Trigger child, so
    /// GetComponent then throws.
    /// </summary>
    private static TriggerManager Trigger(GameObject block) {
        return block.transform.FindChild("Trigger").GetComponent<TriggerManager>();
    }

    [Fact]
    public void GameStartSpawnsPlayerAndEntranceAndLocksTheCursor() {
        Assert.Equal(Map.playerSpawnPosition, Player.transform.position);
        GameObject entrance = GameObject.FindGameObjectWithTag("MapBlock");
        Assert.Equal("entrance", entrance.name);
        Assert.Equal(Vector3.zero, entrance.transform.position);
        Assert.True(Trigger(entrance).IsActive);
        Assert.Contains(Map.KeysRoom, new[] { "generatorRoom", "waterPumpRoom" });
        Assert.False(Screen.showCursor);
        Assert.True(Screen.lockCursor);
    }

    [Fact]
    public void EscapeTogglesTheCursor() {
        Host.PressKey(KeyCode.Escape);
        Host.Frame(0.02f);
        Host.Frame(0.02f);
        Assert.True(Screen.showCursor);
        Assert.False(Screen.lockCursor);
        Host.PressKey(KeyCode.Escape);
        Host.Frame(0.02f);
        Assert.False(Screen.showCursor);
        Assert.True(Screen.lockCursor);
    }

    [Fact]
    public void WalkingIntoTriggersGrowsTheMazeAndRemovesTheBlockBehind() {
        GameObject entrance = GameObject.FindGameObjectWithTag("MapBlock");
        // One frame with the player on the trigger's world position fires it.
        Player.transform.position = entrance.transform.FindChild("Trigger").position;
        Host.Frame(0.02f);

        Assert.False(Trigger(entrance).IsActive);
        // Single needs exactly one other block, so an extra or missing spawn fails here; the 1e-4
        // tolerance covers float error from the rotation math.
        GameObject next = GameObject.FindGameObjectsWithTag("MapBlock").Single(b => b != entrance);
        Assert.True(Vector3.Distance(new Vector3(0, 0, 10), next.transform.position) < 1e-4f);
        Assert.Contains(next.name, Map.normalBlocks.Select(b => b.name));
        Assert.True(Trigger(next).IsActive);
        Assert.Equal(1, Map.BlocksSpawned);

        Player.transform.position = next.transform.FindChild("Trigger").position;
        Host.Frame(0.02f);
        Assert.True(entrance == null);
        Assert.False(Trigger(next).IsActive);
        // Cast walks the block's direct children; one spawn per Anchor child, plus the first,
        // gives the expected count.
        Assert.Equal(1 + next.transform.Cast<Transform>().Count(t => t.gameObject.name == "Anchor"), Map.BlocksSpawned);
    }

    [Fact]
    public void DisableAndEnableInputSwitchThePlayer() {
        Map.DisableInput();
        Assert.False(Player.GetComponent<PlayerController>().enabled);
        Assert.False(Player.GetComponent<AudioSource>().enabled);
        Map.EnableInput();
        Assert.True(Player.GetComponent<PlayerController>().enabled);
        Assert.True(Player.GetComponent<AudioSource>().enabled);
    }

    [Fact]
    public void DeadEndsAndTunnelsWaitForTheirBlockCounts() {
        int lastTunnel = -100;
        bool deadEnd = false;
        // Each drawn block is removed at once, so the counts track draws, not blocks standing;
        // lastTunnel starts at -100 so the first tunnel is bound only by count >= 15.
        for (int count = 0; count < 300; count++) {
            string name = Map.GetRandomPrefab(TriggerManager.BlockAnchorType.Normal).name;
            if (name == "deadEnd") {
                Assert.True(count >= 5);
                deadEnd = true;
            }
            if (name == "tunnel") {
                // 15 blocks in all, and 4 blocks between the last one's removal and the next.
                Assert.True(count >= 15 && count - lastTunnel >= 5);
                lastTunnel = count;
            }
            Map.RemoveBlock(name);
        }
        // lastTunnel above 0 proves a tunnel came up, as none may at count 0.
        Assert.True(deadEnd && lastTunnel > 0);
        Assert.Equal("tunnel", Map.GetRandomPrefab(TriggerManager.BlockAnchorType.Mixed).name);
        Assert.Equal("tunnel", Map.GetRandomPrefab(TriggerManager.BlockAnchorType.Tunnel).name);
    }

    [Fact]
    public void RemovedRoomsComeBackAfterTheirDelay() {
        // Offers must be false for the entrance at 10 and the glowsticks room at 5, true for both
        // at 100, which puts each room's delay inside those windows.
        Offers("", 40);
        Map.RemoveBlock(GlowsticksRoom);
        Map.RemoveBlock("entrance");
        Assert.False(Offers("entrance", 10));
        Assert.False(Offers(GlowsticksRoom, 5));
        Assert.True(Offers(GlowsticksRoom, 100));
        Assert.True(Offers("entrance", 100));
    }

    [Fact]
    public void ObjectivesAreForcedAfterTenMinutes() {
        // One 601 s frame passes the 600 s mark; each forceObjective check follows a
        // GetRandomPrefab call, where the phase is expected to move.
        Host.Frame(601);
        Map.GetRandomPrefab(TriggerManager.BlockAnchorType.Normal);
        Assert.Equal(MapManager.ForceObjectivePhase.Phase1, Map.forceObjective);
        // Phase 1 takes plain blocks until no other block stands.
        Assert.Contains(Map.GetRandomPrefab(TriggerManager.BlockAnchorType.Normal).name, new[] { "straight", "corner", "prisonCell01" });
        Assert.Equal(MapManager.ForceObjectivePhase.Phase1, Map.forceObjective);
        // Destroy only queues the block; the next frame removes it from the scene before the draw.
        Object.Destroy(GameObject.FindGameObjectWithTag("MapBlock"));
        Host.Frame(0.02f);
        Map.GetRandomPrefab(TriggerManager.BlockAnchorType.Normal);
        Assert.Equal(MapManager.ForceObjectivePhase.Phase2, Map.forceObjective);
        // Phase 2 takes the glowsticks room, or a dead end while one stands.
        Assert.Equal(GlowsticksRoom, Map.GetRandomPrefab(TriggerManager.BlockAnchorType.Normal).name);
        GameObject room = Place(GlowsticksRoom, Vector3.zero);
        Assert.Equal("deadEnd", Map.GetRandomPrefab(TriggerManager.BlockAnchorType.Normal).name);

        // The keys are forced after 900 s of play and 300 s after the glowsticks.
        Map.GlowsticksPicked();
        // Clock: 601 + 0.02 + 299.5 = 900.52 s, past 900, yet only 299.5 s since the glowsticks
        // keeps Stopped; one more second gives 300.5 and Phase1.
        Host.Frame(299.5f);
        Map.GetRandomPrefab(TriggerManager.BlockAnchorType.Normal);
        Assert.Equal(MapManager.ForceObjectivePhase.Stopped, Map.forceObjective);
        Host.Frame(1);
        Map.GetRandomPrefab(TriggerManager.BlockAnchorType.Normal);
        Assert.Equal(MapManager.ForceObjectivePhase.Phase1, Map.forceObjective);
        Object.Destroy(room);
        Host.Frame(0.02f);
        Map.GetRandomPrefab(TriggerManager.BlockAnchorType.Normal);
        Assert.Equal(Map.KeysRoom, Map.GetRandomPrefab(TriggerManager.BlockAnchorType.Normal).name);
    }

    [Fact]
    public void CreatureModeAndSpawnProbabilityRise() {
        // Reflection sets the private field to 48 on this instance only.
        typeof(MapManager).GetField("_maxBlocksAlertAggressive", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(Map, 48);
        // No mode change while a creature is spawned.
        Offers("", 16);
        Assert.Equal(MapManager.CreatureMode.Hidden, Map.CreatureStatus);
        Map.IsCreatureSpawned = false;
        var probabilities = new[] { 0.35f, 0.5f, 0.75f, 1f };
        int[] lastCounts = { 32, 40, 48, 60 };
        // The expected probability's index counts lastCounts below count: 17 to 32 give 0.35, 33
        // to 40 give 0.5, 41 to 48 give 0.75, 49 to 60 give 1.
        for (int count = 17; count <= 60; count++) {
            Offers("", 1);
            Assert.Equal(MapManager.CreatureMode.AlertAggressive, Map.CreatureStatus);
            Assert.Equal(probabilities[lastCounts.Count(last => count > last)], Map.CreatureProb);
        }
        // The 61st offer switches to AggressiveOnly.
        Offers("", 1);
        Assert.Equal(MapManager.CreatureMode.AggressiveOnly, Map.CreatureStatus);

        Example.LoadScene();
        Map.IsCreatureSpawned = false;
        // After the reload time alone moves the mode: 241 s for AlertAggressive, then 601 s in all
        // for AggressiveOnly.
        Host.Frame(241);
        Offers("", 1);
        Assert.Equal(MapManager.CreatureMode.AlertAggressive, Map.CreatureStatus);
        Host.Frame(360);
        Offers("", 1);
        Assert.Equal(MapManager.CreatureMode.AggressiveOnly, Map.CreatureStatus);
    }
}
