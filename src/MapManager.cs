using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

/// <summary>This class keeps all the map status variables and methods.</summary>
public class MapManager : MonoBehaviour {

	/// <summary>The instance of this class.</summary>
	private static MapManager instance;
    /// <summary>The MapManager instances getter. Never use the constructor directly, always this one.</summary>
    public static MapManager Instance { get { return instance; } }

    /// <summary>Default position where the player starts on the game.</summary>
    public Vector3 playerSpawnPosition = new Vector3(-5.1f,1.31f,-3.67f);
	/// <summary>Tells if the cursor should be locked or not in the beginning of the game.</summary>
	private bool _cursorOnScreen;
	/// <summary>Time the game was initialized (mostly setting up global variables).</summary>
	private float _gameInitTime;

	/// <summary>List of normal maze blocks.</summary>
	public List<GameObject> normalBlocks;
    /// <summary>List of tunnel maze blocks.</summary>
    public List<GameObject> tunnelBlocks;
    /// <summary>Enumeration to force objectives when they are taking too much time.</summary>
    [SerializeField]
    public enum ForceObjectivePhase
    {
        Stopped, Phase1, Phase2
    }
    public ForceObjectivePhase forceObjective;

    //These should be edited whenever a item that corresponds to an objective is picked 
	/// <summary>Variable to hold the time of the first objective so the second won't appear too early.</summary>
	private float _firstObjectiveTime;
	/// <summary>The max time value an objective can take before being forced.</summary>
	private float _maxTimeFirstObjective;
	/// <summary>Second objective max time.</summary>
	private float _maxTimeSecondObjective;
	/// <summary>The mimimum the should be between the two objectives. </summary>
	private float _minTimeBetweenObjectiveForce;
	/// <summary>If the assurance objective should be spawned or is already spawned.</summary>
	private bool _deadEndSpawned;
	/// <summary>If exists a 3 way barred room spawned or not.</summary>
	private bool _3wayBarredSpawned;
	/// <summary>If the generator room was spawned or not and the amount of blocks spawned until it was instantiated.</summary>
	private bool _generatorRoomSpawned;
	/// <summary>Same thing as the generator room but for the water pump one.</summary>
	private bool _waterPumpRoomSpawned;
	/// <summary>If the init block was spawned or not.</summary>
	private bool _initRoomSpawned;
	/// <summary>If the exit room was spawned or not and the amount of blocks spawned until it was instantiated.</summary>
	private bool _exitRoomSpawned;
	/// <summary>If there is a tunnel block on the scene or not.</summary>
	private bool _tunnelBlockSpawned;
	/// <summary>Amount of blocks that need to be spawned before each objective or map block can spawn again.</summary>
	private int _generatorRoomSpawnDelay, _waterPumpRoomSpawnDelay, _initSpawnDelay, _exitRoomSpawnDelay, _tunnelBlockDelay;
	/// <summary>Last spawn count for objectives and map blocks.</summary>
	private int _generatorRoomLastSpawn, _waterPumpRoomLastSpawn, _initLastSpawn, _exitRoomLastSpawn, _tunnelBlockLastSpawn;
	/// <summary>Amount of blocks that need to be spawned until a dead end spawns.</summary>
	private int _deadEndStartSpawn;
	/// <summary>Amount of blocks that need to be spawned until a tunnel block spawns.</summary>
	private int _tunnelBlockStartSpawn;
	/// <summary>Total amount of blocks spawned until now.</summary>
	private int _spawnedBlocksCount;
	/// <summary>Holds the objective that was discarded (generator or pump) so it can be spawned later.</summary>
	private string _keysRoom;

    // Agressive mode variables
    private int _nBlocksForAggressiveMode, _nBlocksForAlertAggressiveMode, _timeBeforeAggressiveMode, _timeBeforeAlertAggressiveMode;
    private int _creatureChases, _maxBlocksAlertAggressive, _maxBlocksAgressive;
    /// <summary>
    /// Member order matters because mode checks compare with &lt;, so Hidden &lt; AlertAggressive
    /// &lt; AggressiveOnly must hold.
    /// </summary>
    public enum CreatureMode { Hidden, AlertAggressive, AggressiveOnly }
    [SerializeField]
    private CreatureMode _creatureStatus;
    [SerializeField]
    private bool _creatureSpawned;
    private bool _creatureChasing;
    private float _creatureProb;

    // Lightoffs status variable
    [SerializeField]
    private bool _lightsOff;

    // Objectives pick up status variables
    private bool _glowsticks, _keys;
    private int _glowsticksCount;

    public string KeysRoom {
        get { return _keysRoom; }
        set { _keysRoom = value; }
    }

    public int BlocksSpawned { get { return _spawnedBlocksCount; } }

    public int GlowsticksCount {
        get { return _glowsticksCount; }
        set { _glowsticksCount = value; }
    }

    public CreatureMode CreatureStatus {
        get { return _creatureStatus; }
        set { _creatureStatus = value; }
    }
    public bool IsCreatureSpawned {
        get { return _creatureSpawned; }
        set { _creatureSpawned = value; }
    }
    public bool IsCreatureChasing {
        get { return _creatureChasing; }
        set { _creatureChasing = value; }
    }
    public float CreatureProb {
        get { return _creatureProb; }
        set { _creatureProb = value; }
    }

    public bool AreLightsOff {
        get { return _lightsOff; }
        set { _lightsOff = value; }
    }

    public bool areGlowsticksPickedUp {
        get { return _glowsticks; }
        set { _glowsticks = value; }
    }
    public bool areKeysPickedUp {
        get { return _keys; }
        set { _keys = value; }
    }
    
    /// <summary>Inits every global variables, changes necessary rendering and spawns the base blocks of the game.</summary>
    // Use this for initialization.
	void Awake () {
        // Set first so other objects can reach Instance from their Start.
        instance = this;
		// Lock is the inverse of visibility. Update flips both, so they stay opposite.
		Screen.showCursor = _cursorOnScreen;
		Screen.lockCursor = !_cursorOnScreen;

        GameObject playerPrefab = (Resources.Load("Player") as GameObject);
        Instantiate(playerPrefab, playerSpawnPosition, playerPrefab.transform.rotation);

        //Generic spawning here
        GameObject bloco = Resources.Load("entrance") as GameObject;
		GameObject entrance = Instantiate(bloco, Vector3.zero, Quaternion.identity) as GameObject;

        // Init constant variables
		_gameInitTime = Time.time;
        _maxTimeFirstObjective = 600.0F;
        _maxTimeSecondObjective = 900.0F;
        _minTimeBetweenObjectiveForce = 300.0F;
        forceObjective = ForceObjectivePhase.Stopped;

        // Init control variables
		_deadEndSpawned = _3wayBarredSpawned = _generatorRoomSpawned = _waterPumpRoomSpawned = _tunnelBlockSpawned = _exitRoomSpawned = false;
		_deadEndStartSpawn = 5;
		_tunnelBlockStartSpawn = 15;
		_spawnedBlocksCount = 0;
		_generatorRoomLastSpawn = 0;
		_generatorRoomSpawnDelay = 15;
		_waterPumpRoomLastSpawn = 0;
		_waterPumpRoomSpawnDelay = 15;
		_initLastSpawn = 0;
		_initSpawnDelay = 10;
		_exitRoomLastSpawn = 0;
		_exitRoomSpawnDelay = 10;
		_tunnelBlockDelay = 4;
		_tunnelBlockLastSpawn = 0;
		entrance.name = bloco.name;
        // Only the entrance trigger is activated here, so the maze starts growing from it.
        entrance.transform.FindChild("Trigger").GetComponent<TriggerManager>().IsActive = true;
        // The entrance counts as spawned, so another one is not offered until this one is removed
        // and 10 more blocks pass.
        _initRoomSpawned = true;
        _lightsOff = false;
        _glowsticks = _keys = false;
        _glowsticksCount = 0;

        // Creature spawn variables
        _creatureSpawned = false;
        _creatureChasing = false;
        _creatureProb = 0.2F;
        _nBlocksForAggressiveMode = 60;
        _nBlocksForAlertAggressiveMode = 15;
        _timeBeforeAlertAggressiveMode = 240;
        _timeBeforeAggressiveMode = 600;
        _creatureChases = 0;
        _creatureStatus = CreatureMode.Hidden;

        // Amount of blocks after which the creature is certain to spawn in each mode
        _maxBlocksAlertAggressive = UnityEngine.Random.Range(20,61);
        _maxBlocksAgressive = UnityEngine.Random.Range(30, 51);

        //Initialization to spawn generator or water pump objective
        if (UnityEngine.Random.Range(0, 2) == 0) {
            _generatorRoomSpawned = true;
            _keysRoom = "generatorRoom";
		}
        else {
            _waterPumpRoomSpawned = true;
            _keysRoom = "waterPumpRoom";
		}
	}

	/// <summary>Toggles the cursor visibility and lock when Escape is pressed.</summary>
    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            Screen.showCursor = !Screen.showCursor;
            Screen.lockCursor = !Screen.lockCursor;
        }
	}

    /// <summary>Gets a random maze block.</summary>
    /// <returns>Maze block object.</returns>
    public GameObject GetRandomPrefab(TriggerManager.BlockAnchorType type)
    {
        string theName = string.Empty;
        GameObject bloco = null;

        switch(type)
        {
            case TriggerManager.BlockAnchorType.Normal:
                // Forcing first objective
                if (forceObjective != ForceObjectivePhase.Stopped) {
                    List<GameObject> allMapBlocks = new List<GameObject>(GameObject.FindGameObjectsWithTag("MapBlock"));
                    
                    switch (forceObjective) {
                        case ForceObjectivePhase.Phase1:
                            List<string> canSpawn = new List<string>();
                            canSpawn.Add("straight");
                            canSpawn.Add("corner");
                            canSpawn.Add("prisonCell01");
                            theName = canSpawn[UnityEngine.Random.Range(0, canSpawn.Count)];

                            // Check if phase1 is done
                            if (allMapBlocks.Where(x => (x.name == "straight" || x.name == "corner" || x.name == "prisonCell01")).Count() == allMapBlocks.Count) {
                                forceObjective = ForceObjectivePhase.Phase2;
                            }
                            
                            break;
                        case ForceObjectivePhase.Phase2: 
                            if (!_glowsticks) {
                                // The room not stored in KeysRoom is the glowsticks room. If a
                                // copy already stands in the scene, a dead end is placed instead.
                                theName = _keysRoom == "generatorRoom" ? "waterPumpRoom" : "generatorRoom" ;
                                if (allMapBlocks.Where(x => x.name == theName).Count() > 0) {
                                    theName = "deadEnd";
                                }
                            }
                            else if (!_keys) {
                                theName = _keysRoom;
                                if (allMapBlocks.Where(x => x.name == theName).Count() > 0) {
                                    theName = "deadEnd";
                                }
                            } 
                            else {
                                Debug.Log("Shouldn't have reached this point");
                                forceObjective = ForceObjectivePhase.Stopped;
                                theName = "straight";
                            }
                            break;
                        default:
                            Debug.Log("Shouldn't have reached this point");
                            forceObjective = ForceObjectivePhase.Stopped;
                            theName = "straight";
                            break;
                    }
                }
                // Not forcing anything
                else {
                    // Create a list to store all blocks from the normalblocks list to manipulate it
                    List<string> canSpawn = new List<string>();
                    for (int i = 0; i < normalBlocks.Count; i++) {
                        canSpawn.Add(normalBlocks[i].name);
                    }
                    
                    // Remove dead end if something else is spawned
                    if (_deadEndSpawned || _exitRoomSpawned || _3wayBarredSpawned || _spawnedBlocksCount < _deadEndStartSpawn) {
                        canSpawn.Remove("deadEnd");
                    }
                    // Remove dead end as it is a shorter way and block other paths
                    if (_deadEndSpawned || _3wayBarredSpawned || _exitRoomSpawned) {
                        canSpawn.Remove("3wayBarred");
                    }
                    // The delay counts blocks since the room was last removed. For example, a room
                    // removed at block 40 can be offered again from block 55.
                    if (_generatorRoomSpawned || _exitRoomSpawned || _spawnedBlocksCount - _generatorRoomLastSpawn < _generatorRoomSpawnDelay) {
                        canSpawn.Remove("generatorRoom");
                    }
                    if (_waterPumpRoomSpawned || _exitRoomSpawned || _spawnedBlocksCount - _waterPumpRoomLastSpawn < _waterPumpRoomSpawnDelay) {
                        canSpawn.Remove("waterPumpRoom");
                    }
                    if (_initRoomSpawned || _spawnedBlocksCount - _initLastSpawn < _initSpawnDelay) {
                        canSpawn.Remove("entrance");
                    }
                    // The exit room stays out while either objective room is marked spawned.
                    if (_exitRoomSpawned || _waterPumpRoomSpawned || _generatorRoomSpawned || _spawnedBlocksCount - _exitRoomLastSpawn < _exitRoomSpawnDelay) {
                        canSpawn.Remove("exitRoom");
                    }
                    // A tunnel block needs 15 blocks in total, no tunnel block present, and 4
                    // blocks since the last one was removed.
                    if (_tunnelBlockSpawned || _spawnedBlocksCount < _tunnelBlockStartSpawn || _spawnedBlocksCount - _tunnelBlockLastSpawn < _tunnelBlockDelay) {
                        for (int i = 0; i < tunnelBlocks.Count; i++) {
                            canSpawn.Remove(tunnelBlocks[i].name);
                        }
                    }
                    // canSpawn must not be empty here, because Range(0, 0) returns 0 and the index
                    // would throw.
                    theName = canSpawn[UnityEngine.Random.Range(0,canSpawn.Count)];
                }
                switch (theName) {
                    case "deadEnd":
                        _deadEndSpawned = true;
                        break;
                    case "generatorRoom":
                        _generatorRoomSpawned = true;
                        break;
                    case "waterPumpRoom":
                        _waterPumpRoomSpawned = true;
                        break;
                    case "entrance":
                        _initRoomSpawned = true;
                        break;
                    case "exitRoom":
                        _exitRoomSpawned = true;
                        break;
                    case "3wayBarred":
                        _3wayBarredSpawned = true;
                        break;
                }
                
			    // Include randomization of tunnel blocks
                if (tunnelBlocks.Any(x => x.name == theName))
                    _tunnelBlockSpawned = true;
                
                // Single throws unless exactly one normal block has this name. Every name chosen
                // above must therefore appear once in normalBlocks, including "deadEnd", both
                // objective rooms and any tunnel block offered here.
                bloco = normalBlocks.Where(x => x.name == theName).Single();
                break;
            case TriggerManager.BlockAnchorType.Tunnel:
                bloco = tunnelBlocks[UnityEngine.Random.Range(0, tunnelBlocks.Count)];
                break;
            case TriggerManager.BlockAnchorType.Mixed:
                // Only blocks present in both lists fit a mixed anchor. An empty intersection
                // makes the index throw.
                var result = new List<GameObject>(tunnelBlocks.Intersect(normalBlocks));
                bloco = result[UnityEngine.Random.Range(0, result.Count)];
                break;
        }
        _spawnedBlocksCount += 1;

        //CHECK GAME TYPE
        if (!_creatureSpawned) {
            // Block count is checked first: more than 60 blocks jumps straight to AggressiveOnly,
            // and more than 15 gives AlertAggressive. Modes only rise here, and only while no
            // creature is spawned.
            if (_creatureStatus < CreatureMode.AggressiveOnly && _spawnedBlocksCount > _nBlocksForAggressiveMode) {
                Debug.Log("Creature going agressive after " + _nBlocksForAggressiveMode + " blocks spawned");
                _creatureStatus = CreatureMode.AggressiveOnly;
                _creatureChases = 0;
            }
            // CHECK IF IT SHOULD BE SPAWNED
            else if (_creatureStatus < CreatureMode.AlertAggressive && _spawnedBlocksCount > _nBlocksForAlertAggressiveMode) {
                Debug.Log("Creature going alert agressive after " + _nBlocksForAlertAggressiveMode + " blocks spawned");
                _creatureStatus = CreatureMode.AlertAggressive;
            }

            // Check if creature is higher than those modes already or player didnt get most objectives (dont want the app to switch state back and forth)
            if (_creatureStatus < CreatureMode.AggressiveOnly && GetTimePassed() > _timeBeforeAggressiveMode) {
                Debug.Log("Creature going agressive after " + GetTimePassed()/60.0 + " minutes");
                _creatureStatus = CreatureMode.AggressiveOnly;
                _creatureChases = 0;
            }
            else if (_creatureStatus < CreatureMode.AlertAggressive && GetTimePassed() > _timeBeforeAlertAggressiveMode) {
                Debug.Log("Creature going alert agressive after " + GetTimePassed()/60.0 + " minutes");
                _creatureStatus = CreatureMode.AlertAggressive;
            }
        }

        // Forcing only starts from Stopped, so a force already in progress is not restarted.
        if (GetTimePassed() > _maxTimeFirstObjective && !_glowsticks && forceObjective == ForceObjectivePhase.Stopped) {
            Debug.Log("Forcing first objective after " + (GetTimePassed()/60) + " mins");
            forceObjective = ForceObjectivePhase.Phase1;
        }
        // The second objective waits for 900 s of play and for 300 s after the glowsticks were
        // picked up.
        if (GetTimePassed() > _maxTimeSecondObjective && GetTimePassed() - _firstObjectiveTime > _minTimeBetweenObjectiveForce && !_keys && forceObjective == ForceObjectivePhase.Stopped) {
            Debug.Log("Forcing second objective after " + (GetTimePassed()/60) + " mins");
            forceObjective = ForceObjectivePhase.Phase1;
        }

        // HANDLE SPAWNPROB
        switch (_creatureStatus) {
            case CreatureMode.AlertAggressive:
                // Thresholds use the total block count, not the blocks since the mode changed.
                // With _maxBlocksAlertAggressive at 48: above 12 blocks gives 0.35, above 32 gives
                // 0.5, above 40 gives 0.75, and above 48 is certain. At or below a quarter of the
                // max, the previous value is kept.
                if (_spawnedBlocksCount > _maxBlocksAlertAggressive) {
                    _creatureProb = 1.0F;
                }
                else if (_spawnedBlocksCount > (_maxBlocksAlertAggressive/1.2F)) {
                    _creatureProb = 0.75F;
                }
                else if (_spawnedBlocksCount > (_maxBlocksAlertAggressive/1.5F)) {
                    _creatureProb = 0.5F;
                }
                else if (_spawnedBlocksCount > (_maxBlocksAlertAggressive/4.0F)) {
                    _creatureProb = 0.35F;
                }
                break;
            case CreatureMode.AggressiveOnly:
                if (_spawnedBlocksCount > _maxBlocksAgressive) {
                    _creatureProb = 1.0F;
                }
                else if (_spawnedBlocksCount > (_maxBlocksAgressive/1.2F)) {
                    _creatureProb = 0.75F;
                }
                else if (_spawnedBlocksCount > (_maxBlocksAgressive/1.5F)) {
                    _creatureProb = 0.5F;
                }
                else if (_spawnedBlocksCount > (_maxBlocksAgressive/4.0F)) {
                    _creatureProb = 0.35F;
                }
                break;
        }

        // Resyncs the flag when the creature object is gone from the scene.
        if (GameObject.FindGameObjectWithTag("Creature") == null && _creatureSpawned) {
            Debug.LogError("No creature on the scene and it is set to spawned! Forcing it to false now");
            _creatureSpawned = false;
        }



		if (bloco == null)
            Debug.Log("deu null fodasse :S");

		return bloco;
	}

    public float CreatureSpeed {
        get {
            // Speed is zero until both objectives are held, then 0.3 per chase. KeysPicked resets
            // the chase count, so after the keys speed starts at 0, and 3 chases give 0.9.
            if (_glowsticks && _keys)
                return _creatureChases*0.3F;
            return 0F;
        }
    }
    
    // Method to remove block
    public void RemoveBlock(string name)
    {
        switch (name)
        {
            case "deadEnd":
                _deadEndSpawned = false;
                break;
            case "3wayBarred":
                _3wayBarredSpawned = false;
                break;
            case "generatorRoom":
                // Removing either objective room restarts the delay for both rooms and for the
                // exit room. None of them is offered again for the next 10 to 15 blocks.
                _generatorRoomSpawned = false;
                _generatorRoomLastSpawn = _spawnedBlocksCount;
                _waterPumpRoomLastSpawn = _spawnedBlocksCount;
                _exitRoomLastSpawn = _spawnedBlocksCount;
                break;
            case "waterPumpRoom":
                _waterPumpRoomSpawned = false;
                _waterPumpRoomLastSpawn = _spawnedBlocksCount;
                _generatorRoomLastSpawn = _spawnedBlocksCount;
                _exitRoomLastSpawn = _spawnedBlocksCount;
                break;
            case "entrance":
			    _initRoomSpawned = false;
                _initLastSpawn = _spawnedBlocksCount;
			    break;
            case "exitRoom" :
                _exitRoomSpawned = false;
                _exitRoomLastSpawn = _spawnedBlocksCount;
                break;
        }
        // Removing a tunnel block frees the slot and starts its 4-block delay.
        if (tunnelBlocks.Any(x => x.name == name)) {
            _tunnelBlockSpawned = false;
            _tunnelBlockLastSpawn = _spawnedBlocksCount;
        }
	}

	/// <summary>Method called when the glowsticks are picked up.</summary>
    public void GlowsticksPicked()
    {
        _glowsticks = true;
        _glowsticksCount = 4;
        // Set the keys room status to not spawned so it can be spawned now that the objective is picked up
        if (_keysRoom == "generatorRoom")
			_generatorRoomSpawned = false;
        else
			_waterPumpRoomSpawned = false;

        GameObject screenText = Instantiate(Resources.Load("ScreenText")) as GameObject;
        screenText.GetComponent<GUIText>().text = "Glowsticks picked up";

        AudioManager.Instance.PlayGlowstickGrab();
        SanityManager.Instance.ObjectiveDone(SanityManager.ObjectiveType.Glowsticks);

        // Show tooltip
        GameObject infoText = Instantiate(Resources.Load("ToolTipText")) as GameObject;
        infoText.GetComponent<GUIText>().text = "Press F to use a glowstick";
        TextTimer tTimer = infoText.AddComponent<TextTimer>();
        tTimer._delay = 5F;

        // This is the start point for the 300 s gap before the second objective may be forced.
        _firstObjectiveTime = GetTimePassed();
        if (forceObjective != ForceObjectivePhase.Stopped) forceObjective = ForceObjectivePhase.Stopped;
    }

	/// <summary>Method called when the keys are picked up.</summary>
    public void KeysPicked()
    {
        _keys = true;
        _glowsticksCount++;
      // After the keys the creature is always AggressiveOnly. The 0.2 probability holds only until
      // a later GetRandomPrefab call recomputes it from the total block count.
      _creatureStatus = CreatureMode.AggressiveOnly;
      _creatureChases = 0;
      _creatureProb = 0.2f;
        GameObject screenText = Instantiate(Resources.Load("ScreenText")) as GameObject;
        AudioManager.Instance.PlayKeysGrab();
        screenText.GetComponent<GUIText>().text = "Keys picked up";

        SanityManager.Instance.ObjectiveDone(SanityManager.ObjectiveType.Keys);

        if (forceObjective != ForceObjectivePhase.Stopped) forceObjective = ForceObjectivePhase.Stopped;
    }

	/// <summary>This method is used whenever the creature touches the end trigger.</summary>
	public void CreatureChase()
	{
		_creatureChasing = true;
        _creatureChases++;
	}

    /// <summary>Disable player controller and audio on the scene.</summary>
    public void DisableInput() {
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        player.GetComponent<PlayerController>().enabled = false;
        player.GetComponent<AudioSource>().enabled = false;
    }

    /// <summary>Enables player controller and audio on the scene.</summary>
    public void EnableInput() {
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        player.GetComponent<PlayerController>().enabled = true;
        player.GetComponent<AudioSource>().enabled = true;
    }

    /// <summary>Event to turn the all the lights off and check the scare status.</summary>
    public void LightsOff() {
        float f;
        if (PlayerPrefs.HasKey("_gama"))
            f = PlayerPrefs.GetFloat("_gama");
        else
            f = 0F;

        // Ambient light is half the stored gamma, or black when none is stored.
        RenderSettings.ambientLight = new Color(f*0.5F, f*0.5F, f*0.5F, 1);

        AudioManager.Instance.PlayExplosion();

        List<GameObject> listLight = new List<GameObject>(GameObject.FindGameObjectsWithTag("LightWall"));

        foreach (GameObject lightObject in listLight)
        {
            lightObject.GetComponent<LightBehaviour>().TurnOffLight();
        }

        _lightsOff = true;

        SanityManager.Instance.ScareCharacter(SanityManager.ScareType.Strong);
    }

    public float GetTimePassed() {
        return Time.time - _gameInitTime;
    }
}
