/*
 * Drives the creature AI inside scenes that SceneTest sets up: each test places the player
 * relative to the creature, advances time with Host.Frame or Run, then checks the AI state, the
 * counts from Printed and the map's creature flags. Despawns are checked by keeping the creature's
 * GameObject in a local and comparing it with null, which the stub's == makes true once the object
 * is destroyed.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CreatureTests : SceneTest {

    /// <summary>Puts the player that far from the creature, straight ahead of it on +z, looking on along +z.</summary>
    private static void PlayerAhead(float distance) {
        Player.transform.position = Creature.transform.position + new Vector3(0, 0.31f, distance);
        Player.transform.rotation = Quaternion.identity;
    }

    [Fact]
    public void CreatureCatchesTheWalkingPlayerAndLevelThreeLoads() {
        PlayerController controller = Player.GetComponent<PlayerController>();
        Transform head = Creature.head;
        float caughtAt = 0;
        // The 60 s bound ends the loop if the catch never comes, so the level assertion fails
        // instead of the test hanging.
        while (Application.loadedLevel != 3 && Time.time < 60) {
            // While the controller is enabled the player walks; the first frame it is disabled or
            // gone (a destroyed component equals null) records the catch time once.
            if (controller != null && controller.enabled) {
                Vector3 way = Creature.transform.position - Player.transform.position;
                // Only the horizontal gap sets the facing, so the player turns toward the creature
                // without pitching; the move uses the full unit vector.
                Player.transform.rotation = Quaternion.LookRotation(new Vector3(way.x, 0, way.z));
                Player.GetComponent<CharacterController>().SimpleMove(way.normalized);
            }
            else if (caughtAt == 0) {
                caughtAt = Time.time;
                Assert.True(Player.GetComponent<Animation>().IsPlaying("fastUp"));
                Assert.False(Player.GetComponent<AudioSource>().enabled);
            }
            Host.Frame(0.02f);
        }
        Assert.Equal(3, Application.loadedLevel);
        Assert.Equal(1, Printed("sound: creatureClose"));
        Assert.Equal(1, Printed("sound: neckBreak"));
        // Attack clip of 1.5 s, then 2 s of fade.
        Assert.InRange(Time.time - caughtAt, 3.4f, 3.6f);
        // After the catch the player is destroyed and the camera is left unparented as a loose
        // physics body, with an enabled BoxCollider and a non-kinematic Rigidbody.
        Assert.True(Player == null);
        Transform camera = Camera.main.transform;
        Assert.True(camera.parent == null);
        Assert.True(camera.gameObject.GetComponent<BoxCollider>().enabled);
        Assert.False(camera.gameObject.rigidbody.isKinematic);
        Assert.Equal(new Color(0, 0, 0, 1), GUI.color);
        // head was read before the loop; the camera must end up roughly side-on to it, 85 to 95
        // degrees off the line to it.
        Assert.InRange(Vector3.Angle(camera.forward, head.position - camera.position), 85, 95);
    }

    [Fact]
    public void HallCreatureAlertsChasesOrPatrolsAndDespawns() {
        // Distances 5, 4 and 3, one frame each, bracket the thresholds: 5 keeps the idle clip, 4
        // turns the state alert, 3 starts a chase.
        Creature.state = AI.CreatureState.HallMidIdle;
        PlayerAhead(5);
        Host.Frame(0.02f);
        Assert.True(Creature.animation.IsPlaying("hallMidIdle01"));
        PlayerAhead(4);
        Host.Frame(0.02f);
        Assert.Equal(AI.CreatureState.HallMidAlert, Creature.state);
        PlayerAhead(3);
        Host.Frame(0.02f);
        Assert.Equal(AI.CreatureState.StartChase, Creature.state);

        // Not near after 5 s of alert: patrol between centres, not those of the excluded rooms.
        Place("straight", new Vector3(0, 0, 10));
        Place("3wayBarred", new Vector3(0, 0, 20));
        Creature.state = AI.CreatureState.HallListenLeftAlert;
        PlayerAhead(-20);
        // At a point with the player farther than 6, it waits or despawns by the spawn probability.
        Map.CreatureProb = 1;
        Run(5.1f);
        Assert.Equal(AI.CreatureState.PatrolAlert, Creature.state);
        // 3wayBarred also lies on the +z line at 20, yet point 1 must be straight.
        Assert.Equal("straight", Creature.patrolPoint1.parent.gameObject.name);
        Assert.Equal("entrance", Creature.patrolPoint2.parent.gameObject.name);
        Run(5.1f);
        Assert.Equal(AI.CreatureState.PatrolPoint2, Creature.state);
        Map.CreatureProb = 0;
        GameObject creature = Creature.gameObject;
        Run(25);
        Assert.True(creature == null);
        Assert.False(Map.IsCreatureSpawned);
    }

    [Fact]
    public void PatrolStartsWhenNoOtherCentreIsLinedUpWithPointOne() {
        Place("straight", new Vector3(5, 0, 10));
        // straight at x 5 is off the creature's line; after the same wait as in the test above,
        // the state is PatrolPoint1 directly, with no PatrolAlert step.
        Creature.state = AI.CreatureState.HallMidAlert;
        PlayerAhead(-20);
        Run(5.1f);
        Assert.Equal(AI.CreatureState.PatrolPoint1, Creature.state);
        Assert.Equal("straight", Creature.patrolPoint1.parent.gameObject.name);
        Assert.Equal("entrance", Creature.patrolPoint2.parent.gameObject.name);
    }

    [Fact]
    public void ChaseScaresTheFacingPlayerAndDespawnsFarAway() {
        PlayerController player = Player.GetComponent<PlayerController>();
        // In the safe zone a player 5 behind starts nothing; once out, two frames reach Chase with
        // a single creatureClose sound.
        player.onSafeZone = true;
        PlayerAhead(-5);
        Host.Frame(0.02f);
        Assert.Equal(AI.CreatureState.Idle, Creature.state);
        player.onSafeZone = false;
        Host.Frame(0.02f);
        Host.Frame(0.02f);
        Assert.Equal(AI.CreatureState.Chase, Creature.state);
        Assert.Equal(1, Printed("sound: creatureClose"));
        Assert.True(player.BeingChased);
        Assert.True(Map.IsCreatureChasing);

        // Facing the creature scares the player again once the chase scare is over.
        player.BeingChased = false;
        // Euler(0, 180, 0) faces -z, away from the creature, which is at +z from the player, so no
        // sound; identity faces it again and the count reaches 2.
        Player.transform.rotation = Quaternion.Euler(0, 180, 0);
        Host.Frame(0.02f);
        Assert.Equal(1, Printed("sound: creatureClose"));
        Player.transform.rotation = Quaternion.identity;
        Host.Frame(0.02f);
        Assert.Equal(2, Printed("sound: creatureClose"));
        Assert.True(player.BeingChased);

        GameObject creature = Creature.gameObject;
        PlayerAhead(-21);
        Host.Frame(0.02f);
        Assert.True(creature == null);
        Assert.False(Map.IsCreatureSpawned);
        Assert.False(Map.IsCreatureChasing);
    }

    [Fact]
    public void CreatureRetreatsFromTheSafeZoneToARoom() {
        CreatureSpawnManager entranceRoom = GameObject.FindGameObjectWithTag("MapBlock").transform.FindChild("Trigger").GetComponent<CreatureSpawnManager>();
        Creature.state = AI.CreatureState.Chase;
        Player.GetComponent<PlayerController>().onSafeZone = true;
        // The entrance's centre lies behind the creature: it walks there.
        PlayerAhead(4);
        Host.Frame(0.02f);
        Assert.Equal(AI.CreatureState.Retreat, Creature.state);
        Assert.False(Map.IsCreatureChasing);
        Run(8);
        Assert.Equal(AI.CreatureState.Idle, Creature.state);
        Assert.True(entranceRoom.spawnedCreature == Creature.gameObject);
        Assert.True(Vector3.Distance(Creature.transform.position, new Vector3(0, 1, 5)) <= 1.3f);

        // No centre ahead or behind: it idles, held by the nearest room.
        entranceRoom.spawnedCreature = null;
        Creature.transform.position = new Vector3(0, 1, 15);
        // The player stands 4 to the side on x, at the same 0.31 offset, not along z.
        Player.transform.position = new Vector3(4, 1.31f, 15);
        Creature.state = AI.CreatureState.Chase;
        Host.Frame(0.02f);
        Assert.Equal(AI.CreatureState.Idle, Creature.state);
        Assert.True(entranceRoom.spawnedCreature == Creature.gameObject);
    }

    [Fact]
    public void CreatureSpeedGrowsWithChasesOnceBothObjectivesAreHeld() {
        Assert.InRange(ChaseSpeed(Creature), 1.45f, 1.5f);
        Map.GlowsticksPicked();
        Map.KeysPicked();
        Map.CreatureChase();
        // The 1.3 factor is checked on a fresh copy at z 40; the original's speed was measured
        // before the objective and chase calls.
        AI faster = (Object.Instantiate(Creature.gameObject, new Vector3(0, 1, 40), Quaternion.identity) as GameObject).GetComponent<AI>();
        Assert.InRange(ChaseSpeed(faster), 1.3f * 1.45f, 1.3f * 1.5f);
    }

    /// <summary>How far a chasing creature goes in one second towards a player 10 ahead.</summary>
    private static float ChaseSpeed(AI creature) {
        // Distance moved in one Run(1) stands for speed, which holds only while the path stays
        // straight toward the player 10 ahead.
        creature.state = AI.CreatureState.Chase;
        Player.transform.position = creature.transform.position + new Vector3(0, 0.31f, 10);
        Vector3 start = creature.transform.position;
        Run(1);
        return Vector3.Distance(start, creature.transform.position);
    }
}
