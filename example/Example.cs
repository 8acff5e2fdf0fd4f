// The start: plays the host's part in place of the Unity player. It builds the scene's placeholder prefabs
// (no art), creates the scene objects, runs the frames and walks the player in as input would.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sets up and drives a headless run of the game's scene. LoadScene first resets Host, then builds
/// each prefab with Host.Asset, which keeps it out of the scene. A few prefabs are registered under
/// resource paths, and the maze blocks are handed to MapManager's lists. The creature is the only
/// prefab instantiated here. Main seeds the random numbers, loads the scene, then alternates Walk
/// and Host.Frame at 0.02 s a frame, so each move uses the time step of the frame before.
/// </summary>
public static class Example {

    /// <summary>Seconds a frame takes.</summary>
    private const float FrameTime = 0.02f;
    /// <summary>The player's walking speed, below the creature's.</summary>
    private const float WalkSpeed = 1f;

    static void Main() {
        // With a fixed seed, the stub's generator gives the same sequence on every run, so block
        // choices repeat from run to run.
        UnityEngine.Random.seed = 1;
        LoadScene();
        // Host.Frame moves pending presses into Input.down and starts a fresh set, so Escape reads
        // as down only during the first frame.
        Host.PressKey(KeyCode.Escape);
        float nextStatus = 0;
        // Ends once something calls Application.LoadLevel(3), or after 300 s of game time, which
        // is 15000 frames of 0.02 s.
        while (Application.loadedLevel != 3 && Time.time < 300) {
            // The first Walk moves nothing, because Reset left Time.deltaTime at 0 and SimpleMove
            // scales by it.
            Walk();
            Host.Frame(FrameTime);
            if (Time.time >= nextStatus) {
                System.Console.WriteLine(string.Format("{0,8:0.00}  status: blocks {1}, sanity {2}, fov {3:0}, cursor {4}",
                    Time.time, MapManager.Instance.BlocksSpawned, SanityManager.Instance.CharacterSanityLevel,
                    Camera.main.fov, Screen.showCursor ? "shown" : "locked"));
                // Stepping by a fixed 2 rather than from Time.time keeps the prints on a 2 s grid
                // even when a frame overshoots it. Since nextStatus starts at 0, the first print
                // comes on the first frame.
                nextStatus += 2;
            }
        }
    }

    /// <summary>Builds the placeholder prefabs and the scene objects of the game's scene.</summary>
    public static void LoadScene() {
        // Clears the scene, resources, time and loaded level, so a repeated LoadScene starts from
        // nothing.
        Host.Reset();

        // The "Player" path lets Resources.Load("Player") return this prefab, which itself stays
        // outside the scene.
        GameObject player = Host.Asset("Player", "Player");
        player.tag = "Player";
        player.AddComponent<PlayerController>();
        player.AddComponent<AudioSource>();
        player.AddComponent<CharacterController>();
        Animation cameraAnimation = player.AddComponent<Animation>();
        // Code reading this animation's state length gets these seconds: 4 for slowCamera and 0.5
        // for fastUp.
        cameraAnimation.AddClip("slowCamera", 4f);
        cameraAnimation.AddClip("fastUp", 0.5f);
        GameObject camera = Part("Main Camera", player, new Vector3(0, 0.6f, 0));
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<SanityManager>().vignetteTexture = new Texture2D(1, 1);
        camera.AddComponent<CameraShake>();
        camera.AddComponent<AudioSource>().clip = Clip("heartbeat");
        // A disabled collider is skipped by Physics.Raycast in the stub, so rays pass through the
        // camera.
        camera.AddComponent<BoxCollider>().enabled = false;
        camera.AddComponent<Rigidbody>().isKinematic = true;
        Part("Audio", player, Vector3.zero).tag = "Audio";

        // The same tunnel object goes into both normalBlocks and tunnelBlocks.
        GameObject tunnel = Block("tunnel", 0);
        // Each number is an exit angle. deadEnd and exitRoom get no anchors, so nothing spawns
        // past them. 3wayBarred gets two, left and right.
        var blocks = new List<GameObject> {
            Block("entrance", 0), Block("straight", 0), Block("corner", 90), Block("prisonCell01", 0), Block("deadEnd"),
            Block("3wayBarred", -90, 90), Block("generatorRoom", 0), Block("waterPumpRoom", 0), Block("exitRoom"), tunnel
        };
        Host.Asset("ScreenText", "ScreenText").AddComponent<GUIText>();
        Host.Asset("ToolTipText", "ToolTipText").AddComponent<GUIText>();

        GameObject creature = Host.Asset("Creature");
        creature.tag = "Creature";
        AI ai = creature.AddComponent<AI>();
        creature.AddComponent<CharacterController>();
        creature.AddComponent<AudioSource>();
        Animation creatureAnimation = creature.AddComponent<Animation>();
        // The nine idle and alert clips last 2 s each, and attack lasts 1.5 s.
        foreach (string clip in new[] { "idle", "walk", "jog", "hallLeftListenIdle01", "hallMidIdle01", "hallRightListenIdle01",
                "hallLeftListenAlert01", "hallMidAlert01", "hallRightListenAlert01" })
            creatureAnimation.AddClip(clip, 2f);
        creatureAnimation.AddClip("attack", 1.5f);
        ai.head = Part("head", creature, new Vector3(0, 0.7f, 0)).transform;
        ai.closeSound = Clip("creatureClose");
        ai.state = AI.CreatureState.Idle;
        ai.creatureSound3D = Host.Asset("CreatureSound");
        ai.creatureSound3D.tag = "CreatureSound";
        ai.creatureSound3D.AddComponent<AudioSource>().clip = Clip("groans");

        GameObject manager = new GameObject("MapManager");
        manager.AddComponent<AudioSource>();
        AudioManager audio = manager.AddComponent<AudioManager>();
        audio.ambientSounds = new[] { Clip("ambientSane"), Clip("ambientScared"), Clip("ambientTerrified"), Clip("ambientInsane") };
        audio.environmentSounds = new[] { Clip("drip"), Clip("creak"), Clip("steps") };
        audio.glowstickGrab = Clip("glowstickGrab");
        audio.keysGrab = Clip("keysGrab");
        audio.neckBreak = Clip("neckBreak");
        audio.explosion = Clip("explosion");
        manager.AddComponent<FadeInOut>().fadeTexture = new Texture2D(1, 1);
        MapManager map = manager.AddComponent<MapManager>();
        map.normalBlocks = blocks;
        map.tunnelBlocks = new List<GameObject> { tunnel };

        // The creature waits in the middle of the first block past the entrance, facing the way in.
        Object.Instantiate(creature, new Vector3(0, 1, 15), Quaternion.Euler(0, 180, 0));
        // Only the instantiated copy enters the scene. The creature prefab, with its state set to
        // Idle, stays outside.
        map.IsCreatureSpawned = true;
    }

    /// <summary>A maze block 10 long: the trigger at its way in, its centre, a light wall, and an anchor for
    /// each exit (0 ahead, 90 right, -90 left).</summary>
    private static GameObject Block(string name, params float[] exits) {
        // Only "entrance" is registered for Resources.Load. The other blocks are reached through
        // MapManager's lists.
        GameObject block = Host.Asset(name, name == "entrance" ? name : null);
        block.tag = "MapBlock";
        // The box is 10 by 4 by 2 around local z 2, so it spans z 1 to 3. The player's centre
        // point must enter that band.
        GameObject trigger = Part("Trigger", block, new Vector3(0, 1, 2));
        BoxCollider box = trigger.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(10, 4, 2);
        trigger.AddComponent<TriggerManager>();
        trigger.AddComponent<CreatureSpawnManager>();
        Part("CenterPoint", block, new Vector3(0, 1, 5)).tag = "CenterPoint";
        GameObject lightWall = Part("LightWall", block, new Vector3(0, 2, 5));
        lightWall.tag = "LightWall";
        lightWall.AddComponent<Light>();
        lightWall.AddComponent<LightBehaviour>();
        foreach (float exit in exits) {
            // For exit 90, turn*(0,0,5) is (5,0,0), so the anchor sits at (5,0,5), mid right side.
            // It is turned 90 so a block spawned there extends rightward. For exit 0 the anchor is
            // (0,0,10), the far end.
            Quaternion turn = Quaternion.Euler(0, exit, 0);
            Part("Anchor", block, new Vector3(0, 0, 5) + turn * new Vector3(0, 0, 5)).transform.localRotation = turn;
        }
        return block;
    }

    /// <summary>
    /// Parts come from Host.Asset too, so they stay outside the scene until their whole tree is
    /// instantiated.
    /// </summary>
    private static GameObject Part(string name, GameObject parent, Vector3 localPosition) {
        GameObject part = Host.Asset(name);
        part.transform.parent = parent.transform;
        part.transform.localPosition = localPosition;
        return part;
    }

    private static AudioClip Clip(string name) {
        // The clip carries only a name, which the AudioSource stub prints when it plays.
        return new AudioClip { name = name };
    }

    /// <summary>Walks the player towards the nearest active trigger, as input would, while its controller is on.</summary>
    private static void Walk() {
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player == null || !player.GetComponent<PlayerController>().enabled)
            return;
        Vector3 way = Vector3.zero;
        // Picks the nearest active trigger by horizontal distance. A zero vector stands for none
        // found yet, so a trigger exactly level with the player is passed over.
        foreach (GameObject block in GameObject.FindGameObjectsWithTag("MapBlock")) {
            Transform trigger = block.transform.FindChild("Trigger");
            Vector3 toTrigger = trigger.position - player.transform.position;
            toTrigger.y = 0;
            if (trigger.GetComponent<TriggerManager>().IsActive && (way.magnitude == 0 || toTrigger.magnitude < way.magnitude))
                way = toTrigger;
        }
        if (way.magnitude == 0)
            return;
        player.transform.rotation = Quaternion.LookRotation(way);
        // At speed 1 and 0.02 s a frame, the player moves 0.02 per frame, which is 10 s to cross a
        // block.
        player.GetComponent<CharacterController>().SimpleMove(way.normalized * WalkSpeed);
    }
}
