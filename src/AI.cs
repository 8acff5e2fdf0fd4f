/*
 * Drives a creature enemy as a per-frame state machine. Update measures the distance to the object
 * tagged Player and runs the branch for the current state, which may move the creature through its
 * CharacterController, play an animation, or switch state. Hall listening states wait for the
 * player to come close. Alert states time out into either a chase or a patrol between two tagged
 * center points chosen by SetPatrolPoints. A chase ends in a despawn, a retreat to a center point,
 * or an attack; the attack turns Update off through _active, hands the camera to FixedUpdate and
 * lets the Attack coroutine tear down the player. Shared game state lives in the MapManager,
 * SanityManager, AudioManager and FadeInOut singletons, which the creature updates on chase, scare
 * and despawn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Uses GetComponent for a CharacterController and the legacy animation and audio properties, so
/// those components must sit on the same object.
/// </summary>
public class AI : MonoBehaviour 
{	
	/// <summary>
	/// Cached in Awake from the first object tagged Player; every state measures distance and
	/// direction against it.
	/// </summary>
	private Transform _playerTransform;
	
	//straight path to the player from the creature
	private RaycastHit _hit;
	/// <summary>
	/// Used by the Idle state for its line-of-sight raycast toward the player; _hit holds that
	/// raycast's result.
	/// </summary>
	private Vector3 _rayDirection;
		
	//moving using Controller
	private CharacterController _controller;
	
	//flag for what state
	public enum CreatureState
	{
		/// <summary>
		/// Each Hall...Idle state pairs with the Hall...Alert state of the same side. PatrolPoint1
		/// and PatrolPoint2 are walking legs, PatrolAlert pauses between them, and StartChase lasts
		/// one frame before Chase.
		/// </summary>
		HallListenLeftIdle,
		HallMidIdle,
		HallListenRightIdle,
		HallListenLeftAlert,
		HallMidAlert,
		HallListenRightAlert,
		PatrolPoint1,
		PatrolPoint2,
		PatrolAlert,
		BarredEvent,
		Idle,
		Walk,
		StartChase,
		Chase,
		Retreat
	}
	
	/// <summary>
	/// Cleared when the attack begins, so Update stops running the state machine for the rest of
	/// the creature's life.
	/// </summary>
	private bool _active;
	
	//movement speeds
	private float _creatureSpeed = 1.5f;
	private float _walkSpeed = 0.5f;
	
	//distance from player giving option to stop
	private float _minDistance = 1.3f;
	
	//distance from player giving option to retreat
	private float _maxDistance = 20f;
	
	//distance away considered talking notice in patrolling state and distance click in chase state
	private float _alertDistance = 4.5f;
	/// <summary>
	/// Thresholds are ordered 1.3 &lt; 3.5 &lt; 4.5 &lt; 6 &lt; 20. An alerted creature charges
	/// inside 3.5, while 4.5 decides the outcome when an alert times out.
	/// </summary>
	private float _aggressiveDistance = 3.5f;
	
	/// <summary>
	/// Range for line-of-sight chase starts from Idle and for scares; beyond it, a patrol may
	/// despawn at a point.
	/// </summary>
	private float _aggressiveChaseDistance = 6f;
	
	/// <summary>
	/// Seconds an alert state waits, counted from _alertStartTime, which each transition into an
	/// alert state sets to Time.time.
	/// </summary>
	private float _alertMaxTime = 5f;
	private float _alertStartTime;
	
	/// <summary>
	/// Camera turn phases run by FixedUpdate: the alive phase turns fast until within a degree of
	/// _lookRotation, then the dead phase keeps turning more slowly.
	/// </summary>
	private bool _aliveMovingCamera;
	private bool _deadMovingCamera;
	/// <summary>
	/// Target camera rotation toward head, set when the attack starts and turned further by Attack
	/// halfway through.
	/// </summary>
	private Quaternion _lookRotation;
	
	public Transform head;
	
	/// <summary>
	/// Center point chosen when a chase breaks off at a safe zone; Retreat walks to it.
	/// </summary>
	private Transform _retreatPoint;
	
	public Transform patrolPoint1;
	public Transform patrolPoint2;
	/// <summary>
	/// Holds "point1" or "point2" for the leg being walked. PatrolAlert flips it, and any value
	/// other than "point1" sends the next leg to patrolPoint1.
	/// </summary>
	public string patrolDirection;
	
	/// <summary>
	/// Public, so the starting state can be set from outside; Update reads it every frame.
	/// </summary>
	public CreatureState state;
	
	public GameObject creatureSound3D;
	
	public AudioClip closeSound;
	
	void Awake()
	{
		// FindGameObjectWithTag returns null when nothing is tagged Player, so reading .transform
		// then throws.
		_playerTransform = GameObject.FindGameObjectWithTag("Player").transform;
		_rayDirection = Vector3.zero;
		_controller = GetComponent<CharacterController>();
		_active = true;
		_aliveMovingCamera = false;
		_deadMovingCamera = false;
		// Scales the base chase speed by a map factor: with CreatureSpeed 0.2, 1.5 becomes 1.5 +
		// 0.2*1.5 = 1.8. Walking stays at 0.5.
		_creatureSpeed += MapManager.Instance.CreatureSpeed*_creatureSpeed;
	}
	
	/// <summary>
	/// Random.Range(0,4) on ints yields 0 to 3, so one creature in four spawns the ambient sound
	/// object, and only while no CreatureSound-tagged object exists.
	/// </summary>
	void Start()
	{
		//may play the groans and creepy sounds if none are playing yet
		if (Random.Range(0,4)==0 && GameObject.FindGameObjectWithTag("CreatureSound")==null)
			Instantiate(creatureSound3D,transform.position,Quaternion.identity);
	}
	
	void Update()
	{
		if (!_active)
			return;
		
		//distance to player
		float distance = Vector3.Distance(transform.position, _playerTransform.position);
		
		switch(state)
		{	
		// Walks toward patrolPoint1; a destroyed point despawns the creature instead.
		case CreatureState.PatrolPoint1:
			if (patrolPoint1==null)
			{
				DespawnCreature();
				break;
			}
			if (!animation.IsPlaying("walk"))
				animation.CrossFade ("walk",0.5f);
			
			// Turns toward the point with its height flattened to 0, then moves along its own
			// forward at _walkSpeed.
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation((new Vector3(patrolPoint1.position.x,0f,patrolPoint1.position.z)) - transform.position), Time.deltaTime * 10);
			
			if (distance<_alertDistance)
			{
				_alertStartTime = Time.time;
				state = CreatureState.PatrolAlert;
			}
			else if (Vector3.Distance(transform.position, patrolPoint1.position)<=1f)
			{
				// Arriving within 1 unit while the player is beyond 6 rolls an integer from 1 to
				// 100. With CreatureProb 0.3, rolls of 31 or more despawn, so the creature stays
				// 30% of the time; a nearer player always gets the pause.
				if (distance>_aggressiveChaseDistance && Random.Range(1,101)>MapManager.Instance.CreatureProb*100)
				{
					DespawnCreature();
				}
				else
				{
					_alertStartTime = Time.time;
					state = CreatureState.PatrolAlert;
				}
			}
			else
				_controller.SimpleMove(transform.forward* _walkSpeed);
			
			break;
			
		// Mirror of PatrolPoint1 for the other leg.
		case CreatureState.PatrolPoint2:
			if (patrolPoint2==null)
			{
				DespawnCreature();
				break;
			}
			if (!animation.IsPlaying("walk"))
				animation.CrossFade ("walk",0.5f);
			
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation((new Vector3(patrolPoint2.position.x,0f,patrolPoint2.position.z)) - transform.position), Time.deltaTime * 10);
			
			if (distance<_alertDistance)
			{
				_alertStartTime = Time.time;
				state = CreatureState.PatrolAlert;
			}
			else if (Vector3.Distance(transform.position, patrolPoint2.position)<=1f)
			{
				if (distance>_aggressiveChaseDistance && Random.Range(1,101)>MapManager.Instance.CreatureProb*100)
				{
					DespawnCreature();
				}
				else
				{
					_alertStartTime = Time.time;
					state = CreatureState.PatrolAlert;
				}
			}
			else
				_controller.SimpleMove(transform.forward* _walkSpeed);
			
			break;
			
		// Stands facing the player. A player within 3.5 starts the chase at once; otherwise, after
		// 5 seconds, a player still within 4.5 starts it and a farther one sends the creature down
		// the other leg.
		case CreatureState.PatrolAlert:
			if (!animation.IsPlaying("idle"))
				animation.CrossFade("idle",0.5f);
			
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation((new Vector3(_playerTransform.position.x,0f,_playerTransform.position.z)) - transform.position), Time.deltaTime * 10);

			if (distance<_aggressiveDistance)
				state = CreatureState.StartChase;
			
			if (Time.time-_alertStartTime>_alertMaxTime)
			{	
					if (distance<_alertDistance)
					{
						state = CreatureState.StartChase;
					}
					else
					{
						if (patrolDirection=="point1")
						{
							patrolDirection = "point2";
							state = CreatureState.PatrolPoint2;
						}
						else
						{
							patrolDirection = "point1";
							state = CreatureState.PatrolPoint1;
						}
					}
			}
			break;
			
			
		// Does nothing, so the creature stays put until its state is changed elsewhere.
		case CreatureState.BarredEvent:
			break;
			
		// Loops a listening animation until the player comes within 4.5, then starts the matching
		// alert and its timer.
		case CreatureState.HallListenLeftIdle:
			if (!animation.IsPlaying("hallLeftListenIdle01"))
				animation.CrossFade("hallLeftListenIdle01");
			
			if (distance<_alertDistance)
			{
				_alertStartTime = Time.time;
				state = CreatureState.HallListenLeftAlert;
			}
			break;
			
		case CreatureState.HallMidIdle:
			if (!animation.IsPlaying("hallMidIdle01"))
				animation.CrossFade("hallMidIdle01");
			
			if (distance<_alertDistance)
			{
				_alertStartTime = Time.time;
				state = CreatureState.HallMidAlert;
			}
			break;
			
		case CreatureState.HallListenRightIdle:
			if (!animation.IsPlaying("hallRightListenIdle01"))
				animation.CrossFade("hallRightListenIdle01");
			
			if (distance<_alertDistance)
			{
				_alertStartTime = Time.time;
				state = CreatureState.HallListenRightAlert;
			}
			break;
			
		// A timeout with the player beyond 4.5 builds a fresh pair of patrol points around the
		// creature's position and starts walking to the nearer one.
		case CreatureState.HallListenLeftAlert:
			if (!animation.IsPlaying("hallLeftListenAlert01"))
				animation.CrossFade("hallLeftListenAlert01");
			
			if (distance<_aggressiveDistance)
				state = CreatureState.StartChase;
			
			if (Time.time-_alertStartTime>_alertMaxTime)
			{
					if (distance<_alertDistance)
					{
						state = CreatureState.StartChase;
					}
					else
					{
						SetPatrolPoints();
						patrolDirection = "point1";
						state = CreatureState.PatrolPoint1;
					}
			}
			break;
			
		case CreatureState.HallMidAlert:
			if (!animation.IsPlaying("hallMidAlert01"))
				animation.CrossFade("hallMidAlert01");
			
			if (distance<_aggressiveDistance)
				state = CreatureState.StartChase;
			
			if (Time.time-_alertStartTime>_alertMaxTime)
			{
					if (distance<_alertDistance)
					{
						state = CreatureState.StartChase;
					}
					else
					{
						SetPatrolPoints();
						patrolDirection = "point1";
						state = CreatureState.PatrolPoint1;
					}
			}
			break;
			
		case CreatureState.HallListenRightAlert:
			if (!animation.IsPlaying("hallRightListenAlert01"))
				animation.CrossFade("hallRightListenAlert01");
			
			if (distance<_aggressiveDistance)
				state = CreatureState.StartChase;
			
			if (Time.time-_alertStartTime>_alertMaxTime)
			{
					if (distance<_alertDistance)
					{
						state = CreatureState.StartChase;
					}
					else
					{
						SetPatrolPoints();
						patrolDirection = "point1";
						state = CreatureState.PatrolPoint1;
					}
			}
			break;
		
		// Restarts the chase only with a ray that first hits the Player-tagged object, a player
		// within 6 and a player outside a safe zone; retreating and parked creatures wait here.
		case CreatureState.Idle:
			if (!animation.IsPlaying("idle"))
				animation.CrossFade ("idle",0.5f);
			
			_rayDirection = (_playerTransform.position - transform.position);
			Physics.Raycast(transform.position, _rayDirection, out _hit);
			if (_hit.transform.gameObject.tag=="Player" && Vector3.Distance(transform.position, _playerTransform.position)<=_aggressiveChaseDistance && !_playerTransform.GetComponent<PlayerController>().onSafeZone)
					state = CreatureState.StartChase;
			break;
			
		case CreatureState.Walk:
			
			break;
			
			
		///////////////////////////////////
		//STARTING THE CHASE             //
		///////////////////////////////////
		case CreatureState.StartChase:
			// Runs for a single frame: plays the close sound, scares the player, tells MapManager
			// a chase began, then hands over to Chase.
			audio.PlayOneShot(closeSound);
			SanityManager.Instance.ScareCharacter(SanityManager.ScareType.Chase);
			MapManager.Instance.CreatureChase();
			state = CreatureState.Chase;
			break;
			
		///////////////////////////////////
		//CHASE                          //
		///////////////////////////////////
		case CreatureState.Chase:
			if (!animation.IsPlaying("jog"))
				animation.CrossFade("jog",0.5f);
			
			transform.LookAt(new Vector3(_playerTransform.position.x, 0f, _playerTransform.position.z));
			
			if (distance>_maxDistance)
				DespawnCreature();
			else if (_playerTransform.GetComponent<PlayerController>().onSafeZone)
			{
				// When the player enters a safe zone, takes the first center point within about 30
				// degrees of straight ahead or straight behind the creature's facing, clears the
				// chasing flag and retreats to it.
				Transform retreatPoint = null;
				foreach (GameObject c in GameObject.FindGameObjectsWithTag("CenterPoint"))
				{
					Vector3 dir = c.transform.position - transform.position;
					Quaternion cLookRotation = Quaternion.LookRotation(dir);
					if ((Quaternion.Angle(cLookRotation, transform.rotation) > -30 &&  Quaternion.Angle(cLookRotation, transform.rotation) < 30) ||
					(Quaternion.Angle(cLookRotation, transform.rotation) > 150 &&  Quaternion.Angle(cLookRotation, transform.rotation) < 210))
					{
						retreatPoint = c.transform;
						break;
					}
				}
				if (retreatPoint!=null)
				{
					_retreatPoint = retreatPoint;
					MapManager.Instance.IsCreatureChasing = false;
					state = CreatureState.Retreat;
				}
				else
				{
					// Fallback when no center point fits: parks the creature at the nearest one by
					// registering it with the CreatureSpawnManager on the Trigger child of that
					// point's parent, then idles in place. Needs at least one CenterPoint object,
					// since centers[0] is read first.
					List<GameObject> centers = new List<GameObject>(GameObject.FindGameObjectsWithTag("CenterPoint"));
					Transform nearestCenter = centers[0].transform;
					for (int i=1; i<centers.Count; i++)
					{
						if (Vector3.Distance(centers[i].transform.position,transform.position)<Vector3.Distance(nearestCenter.position,transform.position))
						{
							nearestCenter = centers[i].transform;
						}
					}
					nearestCenter.parent.FindChild("Trigger").GetComponent<CreatureSpawnManager>().spawnedCreature = gameObject;
					MapManager.Instance.IsCreatureChasing = false;
					state = CreatureState.Idle;
				}
			}
			else if (distance>_minDistance)
			{
				// Between 1.3 and 20 units away, the creature runs at _creatureSpeed and may scare
				// the player each frame.
				_controller.SimpleMove(transform.forward* _creatureSpeed);
				ScarePlayer();
			}
			else
			{
				// Within 1.3 units the attack begins: input is disabled, the coroutine starts and
				// the camera target points from the camera to the head. _active then stops further
				// Update work, so this branch fires once.
				MapManager.Instance.DisableInput();
				StartCoroutine(Attack());
				_lookRotation = Quaternion.LookRotation(head.position-Camera.main.transform.position);
				_playerTransform.GetComponent<PlayerController>().FastUp();
				
				_active = false;
				_aliveMovingCamera = true;
				AudioManager.Instance.PlayNeckBreak();
			}
			break;
			
		// A lost retreat point drops to Idle. Beyond 20 the creature despawns; a player back out
		// of the safe zone within 6 sends it to Idle, where the line-of-sight check can restart
		// the chase.
		case CreatureState.Retreat:
			if (_retreatPoint==null)
			{
				state = CreatureState.Idle;
				break;
			}
				
			transform.LookAt(new Vector3(_retreatPoint.position.x, 0f, _retreatPoint.position.z));
			Vector3 forward = transform.TransformDirection(Vector3.forward);
			
			if (distance>_maxDistance)
				DespawnCreature();
			else if (distance<=_aggressiveChaseDistance && !_playerTransform.GetComponent<PlayerController>().onSafeZone)
			{
				state = CreatureState.Idle;
			}
			else if (Vector3.Distance(transform.position,_retreatPoint.position)>_minDistance)
			{
				forward = new Vector3(forward.x,-10,forward.z);
				_controller.SimpleMove(forward* _creatureSpeed);
			}
			else
			{
				// On reaching the point, the creature idles there and registers itself with that
				// point's spawn manager, like the parked fallback in Chase.
				state = CreatureState.Idle;
				_retreatPoint.parent.FindChild("Trigger").GetComponent<CreatureSpawnManager>().spawnedCreature = gameObject;
			}
			break;
		}
	}
	
	/// <summary>
	/// Turns the main camera toward _lookRotation at rate 10 until less than a degree remains, then
	/// switches to rate 5 and keeps following, so the second turn set by Attack is slower.
	/// </summary>
	void FixedUpdate()
	{
		if (_aliveMovingCamera)
		{
			Camera.main.transform.rotation = Quaternion.Slerp(Camera.main.transform.rotation, _lookRotation, Time.deltaTime*10);
			if (Quaternion.Angle(Camera.main.transform.rotation,_lookRotation)<1 && Quaternion.Angle(Camera.main.transform.rotation,_lookRotation)>-1)
			{
				_aliveMovingCamera = false;
				_deadMovingCamera = true;
			}
		}
		else if (_deadMovingCamera)
		{
			Camera.main.transform.rotation = Quaternion.Slerp(Camera.main.transform.rotation, _lookRotation, Time.deltaTime*5);
		}
	}
	
	/// <summary>
	/// Plays the attack clip. Halfway through, it turns the camera target by 10 degrees of pitch
	/// and -90 of yaw. At the end it detaches the camera, enables its collider and makes its
	/// rigidbody non-kinematic so physics moves it, destroys the player and fades out. Two seconds
	/// later it loads scene index 3.
	/// </summary>
	private IEnumerator Attack()
	{
		animation.Play("attack");
		Camera.main.GetComponent<SanityManager>().StopChasing();
		yield return new WaitForSeconds(animation["attack"].length/2);
		_lookRotation *= Quaternion.Euler(10f,-90f,0);
		yield return new WaitForSeconds(animation["attack"].length/2);
		
		Transform cameraT = Camera.main.transform;
		cameraT.parent.animation.enabled=false;
		// Unity destroys children along with their parent. Unparenting the camera and the
		// Audio-tagged object first keeps them alive if they sit under the player.
		cameraT.parent = null;
		GameObject.FindGameObjectWithTag("Audio").transform.parent = null;
		cameraT.localScale = new Vector3(1f,1f,1);
		cameraT.gameObject.GetComponent<BoxCollider>().enabled=true;
		DestroyObject(_playerTransform.gameObject);
		cameraT.gameObject.rigidbody.isKinematic=false;
		FadeInOut.Instance.FadeOut();
		
		
		yield return new WaitForSeconds(2f);
		Application.LoadLevel(3);
	}
	
	/// <summary>
	/// Clears MapManager's chasing and spawned flags before destroying the object; Destroy takes
	/// effect after the current Update.
	/// </summary>
	public void DespawnCreature()
	{
		MapManager.Instance.IsCreatureChasing = false;
		Debug.Log("Despawned creature: " + transform.gameObject.name);
		MapManager.Instance.IsCreatureSpawned = false;
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Scares the player only when all of these hold: the player's facing is within 45 degrees of
	/// the direction to the creature; a ray from the creature first hits the Player-tagged object;
	/// the player is not flagged BeingChased; and the player is within 6 units.
	/// </summary>
	private void ScarePlayer()
	{
		//distance to player
		Vector3 relativePos = transform.position - _playerTransform.position;
		// relativePos points from the player to the creature, so needRotation is how the player
		// would face to look at it.
		Quaternion needRotation = Quaternion.LookRotation(relativePos);
		Vector3 direction = _playerTransform.position - transform.position;
		RaycastHit hit;
		if (Quaternion.Angle(needRotation,_playerTransform.rotation)<45
		&& Physics.Raycast(transform.position, direction, out hit)
		&& hit.transform.gameObject.tag == "Player"
		&& !_playerTransform.GetComponent<PlayerController>().BeingChased 
		&& Vector3.Distance(transform.position, _playerTransform.position)<=_aggressiveChaseDistance)
		{
			audio.PlayOneShot(closeSound);
			SanityManager.Instance.ScareCharacter(SanityManager.ScareType.Chase);
		}
	}
	
	/// <summary>
	/// Drops center points whose parent is one of the four named objects, picks the nearest
	/// remaining one as patrolPoint1 and renames the creature. Each center point needs a parent,
	/// and at least two must remain for both picks.
	/// </summary>
	private void SetPatrolPoints()
	{
		List<GameObject> centerPoints = new List<GameObject>(GameObject.FindGameObjectsWithTag("CenterPoint"));
		centerPoints = new List<GameObject>(centerPoints.Where(x => x.transform.parent.gameObject.name != "3wayBarred"
								&& x.transform.parent.gameObject.name != "generatorRoom"
								&& x.transform.parent.gameObject.name != "waterPumpRoom"
								&& x.transform.parent.gameObject.name != "exitRoom"));
		patrolPoint1 = centerPoints[0].transform;
		for (int i=1; i<centerPoints.Count; i++)
		{
			if (Vector3.Distance(transform.position,patrolPoint1.position)>Vector3.Distance(transform.position,centerPoints[i].transform.position))
			{
				patrolPoint1 = centerPoints[i].transform;
			}
		}
		centerPoints.Remove(patrolPoint1.gameObject);
		// Keeps points whose offset from patrolPoint1 lies within 2 degrees of 0, 90 or 180
		// degrees from world forward, that is, along a grid axis.
		List<GameObject> sameDir = new List<GameObject>(centerPoints.Where(x => 
		(Vector3.Angle(Vector3.forward,x.transform.position-patrolPoint1.position)>-2 && Vector3.Angle(Vector3.forward,x.transform.position-patrolPoint1.position)<2)
		|| (Vector3.Angle(Vector3.forward,x.transform.position-patrolPoint1.position)>88 && Vector3.Angle(Vector3.forward,x.transform.position-patrolPoint1.position)<92)
		|| (Vector3.Angle(Vector3.forward,x.transform.position-patrolPoint1.position)>178 && Vector3.Angle(Vector3.forward,x.transform.position-patrolPoint1.position)<182)
		|| (Vector3.Angle(Vector3.forward,x.transform.position-patrolPoint1.position)>268 && Vector3.Angle(Vector3.forward,x.transform.position-patrolPoint1.position)<272)));
		if (sameDir.Count > 0)
			patrolPoint2 = sameDir[Random.Range(0,sameDir.Count)].transform;
		// patrolPoint2 ends as a random entry among the points left after patrolPoint1 was
		// removed.
		patrolPoint2 = centerPoints[Random.Range(0,centerPoints.Count)].transform;
		gameObject.name = "CreaturePatroling";
	}
}
