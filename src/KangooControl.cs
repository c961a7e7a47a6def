/*
 * Drives the player runner each frame: Update reads taps and keys, raises speed, counts metres and
 * kilometres into GameManager session stats and settles the boss overtake, while FixedUpdate turns
 * the queued jump and the current mode (normal, parachute, bird, rhino) into Rigidbody velocity
 * and forces, then re-detects ground with raycasts. Damage goes through SetGameOver, which tries
 * invulnerability, the rhino, a lucky roll, the bird and a heart, in that order, before ending the
 * run. Only then does Update start the GameOver coroutine, which throws a ragdoll, offers a paid
 * revive and either restores the run or finishes it. The GodMode coroutine sets godMode for its
 * duration plus one second, and several paths start it to cover mode changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

using System;

public class KangooControl : MonoBehaviour {
	/// <summary>
	/// Static reference to the instance, assigned in Awake; a later instance would overwrite it.
	/// </summary>
	public static KangooControl _KC;

	/// <summary>
	/// Forward velocity written into the Rigidbody every FixedUpdate; Update raises it by speedInc
	/// per second, e.g. speedInc 0.1 takes it from 7 to 8 after ten seconds.
	/// </summary>
	private float speed = 7.0f, speedInc;

	private Animator _animator;

	public Animator rhinoRideAnimator;
	private AudioSource rhinoStepsAudio;

	public Rigidbody rb;
	public bool grounded;

	/// <summary>
	/// Jumps made since the last landing; OnTheGrounding resets it to 0, and Update allows at most
	/// CM.doubleJump + 1 of them.
	/// </summary>
	private int jump;
	/// <summary>
	/// Set in Update on a tap and consumed in FixedUpdate, so the impulse is applied in the physics
	/// step.
	/// </summary>
	private bool pressJump;

	private CharSounds charSounds;

	/// <summary>
	/// True while the parachute is open; FixedUpdate then holds the falling speed at 2.
	/// </summary>
	private bool planering;
	private List<StuffEffects> activeStaffList = new List<StuffEffects> ();
	private List<StuffEffects> mySkillsList = new List<StuffEffects> ();

	/// <summary>
	/// Whole metres travelled, advanced by at most one per Update call in CheckNewMeter.
	/// </summary>
	public int checkM;

	private List<bool> activeStuffProccess = new List<bool> ();
	private List<bool> effectStuffProccess = new List<bool> ();


	/// <summary>
	/// True from the start of GameOver until Resurrection; while it holds, movement and metre
	/// counting stop.
	/// </summary>
	private bool gameOverProcess;

	private float timerSpeed;

	public SkinnedMeshRenderer myMesh;

	private bool breakPocess;
	/// <summary>
	/// While true, SetGameOver does not end the run and Update does not start GameOver.
	/// </summary>
	public bool godMode;
	public CharManager CM;
	private Transform myTransform;

	private bool speedBoosterProcess;
	private int speedBoost;


	private bool bonus;
	private int bonusValue;

	private bool tapUp;

	/// <summary>
	/// True while carrying a caught bird; jumps and the parachute are then disabled and holding the
	/// input lifts instead.
	/// </summary>
	public bool bird;
	private Bird myBird;

	public GameObject raggdoll;

	/// <summary>
	/// Largest gap allowed between the body and the detected ground before Grounded snaps the body
	/// onto it.
	/// </summary>
	public float floorOffset = 0.005f;

	public GameObject rhinoRidePrefab;

	public bool rhinoRide;
	private bool oldGrounded;

	public Transform rhinoShadow;

	public GroundChecker GC;

	/// <summary>
	/// Layer mask passed to the ground raycasts in Grounded.
	/// </summary>
	private int groundMask = 524800;

	/// <summary>
	/// Boss position saved in GameOver and restored by Resurrection, so a revive puts the boss back
	/// where it was.
	/// </summary>
	Vector3 aboPos;



	private bool newKilometer;

	private float timer;

	private bool boosted;
	/// <summary>
	/// Extra forward speed that FixedUpdate adds while boosted is set through SetBoost.
	/// </summary>
	private float boost = 1.0f;

	/// <summary>
	/// While true, Update (after the game-over check) and FixedUpdate skip the rest of their work.
	/// </summary>
	private bool changeRoomProcess;

	private void Awake(){
		_KC = this;

	}

	/// <summary>
	/// Toggles rhino riding; the work runs as a coroutine because both directions wait before
	/// finishing.
	/// </summary>
	public void SetRhinoRide(){
		StartCoroutine (RhinoProcess ());
	}

	private IEnumerator RhinoProcess(){

		if (!rhinoRide) {
			// собрался ехать на носороге
			if (bird) {
				BirdAway (false);
			}
			// Hides the hero's meshes for the ride; the else branch shows them again after the
			// rhino is removed.
			SetMainMeshVis (false);

			GameManager._GM.PufRhino (myTransform);

			// Two seconds of invulnerability cover the swap, so a hit during the 0.1 s wait cannot
			// end the run.
			StartCoroutine (GodMode (2.0f, false));

			yield return new WaitForSeconds (0.1f);

			Transform rhino = Instantiate (rhinoRidePrefab, Vector3.zero, Quaternion.identity).transform;

			SuitsManager._SM.SetKeyByType (rhino, SuitsManager.BodyType.RHINO);

			rhino.position = myTransform.position;
			rhino.parent = myTransform.FindChild ("rhino_Ride_place").transform;

			// The rhino's own movement, physics body and ground logic are switched off, so only
			// the hero's Rigidbody moves the pair.
			rhino.GetComponent<RhinoControl> ().enabled = false;
			Destroy (rhino.GetComponent<Rigidbody> ());
			rhino.GetComponent<GroundControl> ().enabled = false;


			rhinoRideAnimator = rhino.FindChild ("rhino_ride").GetComponent<Animator> ();
			rhinoShadow = rhino.FindChild ("Quad").transform;

			rhinoStepsAudio = rhino.FindChild ("audio").GetComponent<AudioSource> ();

			CameraFollow2._CF2.RhinoFrame ();
			FlareText._FT.ShowMessage (LocM2._LC2.GetLocText ("rhinoTime", LocType.MESSAGES), 2.3f, 0.8f, Color.red);

			RhinoScream ();

			// The flag flips only after setup, so Update and FixedUpdate never touch
			// rhinoRideAnimator or rhinoStepsAudio before they are assigned.
			rhinoRide = !rhinoRide;
		} else {
			// Cleared first so that code depending on the rhino stops using the objects destroyed
			// next.
			rhinoRide = !rhinoRide;
			// The animator sits directly under the instantiated rhino root, so destroying its
			// parent removes the whole ride model.
			Destroy (rhinoRideAnimator.transform.parent.gameObject);
			Destroy (rhinoShadow.gameObject);

			GameManager._GM.PufRhino (myTransform);

			GameManager._GM.rhinoBreakCount = 0;

			CameraFollow2._CF2.NormalFrame ();

			// No new invulnerability is started if some is already running.
			if (!godMode) {
				StartCoroutine (GodMode (2.0f, false));
			}

			yield return new WaitForSeconds (0.3f);

			SetMainMeshVis (true);
		}
	}
	private void Breakable(){
		if (rhinoRide) {
			rhinoRideAnimator.SetTrigger ("Punch");
		}
	}

	/// <summary>
	/// Needs rhinoRideAnimator assigned, so it is only valid while riding.
	/// </summary>
	private void RhinoScream(){
		rhinoRideAnimator.SetTrigger ("scream");

		charSounds.PlayOnce (5);
	}


	public void SetBoost(bool turn){
		boosted = turn;
	}

	// Use this for initialization
	void Start () {
		myTransform = this.transform;
		SuitsManager._SM.SetKeyByType (myTransform, SuitsManager.BodyType.GAME);

		CameraFollow2._CF2.target = myTransform;
	
		CM = GetComponent<CharManager> ();

	
		// Sets global gravity for every Rigidbody in the scene; the jump impulses in FixedUpdate
		// are sized against it.
		Physics.gravity = new Vector3 (0, -25, 0);

		Time.timeScale = 1.0f;

		_animator = GetComponent<Animator>();
		charSounds = GetComponent<CharSounds> ();

		rb = GetComponent<Rigidbody> ();

		UseGravity (true);

		// Clears the active flag on every owned item, then copies the items into a fresh
		// mySkillsList.
		DeactiveSkills ();
		SetMySkills ();

		FlareText._FT.ShowMessage (LocM2._LC2.GetLocText ("run!", LocType.MESSAGES), 2.0f, 0.7f, Color.white);

		GameManager._GM.SetPuf (myTransform);

		// Read once here, so later changes to the manager's value are not picked up.
		speedInc = GameManager._GM.speedInc;
	}

	private void DeactiveSkills(){
		foreach (StuffEffects se in StuffManager._SM.myItemsList) {
			se.active = false;
		}
	}


	private void SetMySkills(){
		mySkillsList = new List<StuffEffects> ();

		foreach (StuffEffects se in StuffManager._SM.myItemsList) {
			mySkillsList.Add (se);
		}

	}
	/// <summary>
	/// Once checkM reaches nextKilometer, shows the distance, increments kilometers and sets the
	/// next threshold to 1000 times the new count, e.g. kilometers becoming 3 gives 3000.
	/// </summary>
	private bool CheckNewKilometer(){
		if (checkM >= GameManager._GM.nextKilometer) {
			string str = GameManager._GM.nextKilometer.ToString () + " " + LocM2._LC2.GetLocText ("meters", LocType.MESSAGES);

			FlareText._FT.ShowMessage (str, 1.0f, 0.7f, Color.green);

			GameManager._GM.kilometers ++;
			GameManager._GM.nextKilometer = 1000 * GameManager._GM.kilometers;
			newKilometer = true;
			return true;
		}

		newKilometer = false;
		return false;
	}
	/// <summary>
	/// Adds only one metre per call even if x moved further, so a long frame spreads its distance
	/// over later calls; e.g. x 10.7 with checkM 8 gives 9 now and 10 on the next call. Each
	/// counted metre also goes to the stat of every mode active at that moment.
	/// </summary>
	private bool CheckNewMeter(){
		if ((int)myTransform.position.x - checkM >= 1) {
			checkM++;

			if (bonus) {
				GameManager._GM.AddSessionBonus (bonusValue);

				GameManager._GM.IncTempStat (SessionStats.BONUS_METERS);
			}
			if (grounded) {
				GameManager._GM.IncTempStat (SessionStats.RUN_GROUND);
			}

			if (bird) {
				GameManager._GM.IncTempStat (SessionStats.FLY_BIRD_METERS);
			}

			if (planering) {
				GameManager._GM.IncTempStat (SessionStats.PARACHUTE_METERS);
			}

			if (rhinoRide) {
				GameManager._GM.IncTempStat (SessionStats.RHINO_METERS);
			}
			// Counts metres run while the session has collected no coins.
			if (GameManager._GM.GetTempStats (SessionStats.SESSION_COINS) == 0) {
				GameManager._GM.IncTempStat (SessionStats.RUN_NO_COINS);
			}

			GameManager._GM.SetTempStats (SessionStats.RUN_METERS, checkM);

			GameManager._GM.SetSessionDistance (checkM);

			return true;
		}

		return false;
	}

	/// <summary>
	/// Acts only below the pit line: lifts the body 15 units above it and stops all motion.
	/// </summary>
	private void SetCharToUp(){
		if (myTransform.position.y < GameManager._GM.gameOverPit) {
			myTransform.position = new Vector3 (myTransform.position.x, GameManager._GM.gameOverPit + 15, myTransform.position.z);

			rb.velocity = Vector3.zero;

		}
	}

	private bool setGameOver;
	/// <summary>
	/// With turn true, a fatal hit or fall tries each rescue and returns at the first that applies;
	/// only when none is left is gameOver set, which Update turns into the GameOver coroutine. With
	/// turn false, the stop is undone for a revive.
	/// </summary>
	public void SetGameOver(bool turn){
		if (setGameOver) {
			return;
		}
		if (turn) {
			// TimeFor is told on every fatal call, even when a rescue follows.
			TimeFor._TF.SetOver ();
			if (godMode) {
				SetCharToUp ();
				setGameOver = false;
				return;
			}

			if (rhinoRide) {
				SetRhinoRide ();

				setGameOver = false;

				return;
			}

			if (GameManager._GM.GetLucky ()) {
				StartCoroutine (GodMode (0.5f, false));
				SetCharToUp ();

				setGameOver = false;

				return;
			}
			if (bird) {
				BirdAway (false);

				setGameOver = false;

				return;
			}
			if (!bird && GameManager._GM.hearts > 0) {
				GameManager._GM.SetHearts (GameManager._GM.hearts - 1);

				StartCoroutine (GodMode (1.0f, true));
				SetCharToUp ();

				setGameOver = false;

				return;
			}
			Debug.Log ("End!!!");

			Camera.main.transform.GetComponent<AudioSource> ().Stop ();

			SoundList._SL.PlaySound (19);

			GameManager._GM.gameOver = true;
			charSounds.PlayOnce (UnityEngine.Random.Range (0, 4));

			SaveDistance ();

			CameraFollow2._CF2.SetStop (true);

		} else {
			CameraFollow2._CF2.SetStop (false);

			Time.timeScale = 1.0f;

			GameManager._GM.gameOver = false;

			// Music restarts only if the player has it enabled.
			if (GameMem._GM.musicOn) {
				Camera.main.transform.GetComponent<AudioSource> ().Play ();
			}
		}
	}

	/// <summary>
	/// Clears the bird state, gives two seconds of invulnerability (blinking if asked), lets the
	/// bird fly off, returns the run type to Simple and lifts the hero out of the pit if needed.
	/// </summary>
	private void BirdAway(bool blink){
		bird = false;
		_animator.SetBool ("bird", false);

		GameManager._GM.PufRhino (myTransform);

		StartCoroutine (GodMode (2.0f, blink));

		myBird.GetComponent<Bird> ().FlyAway ();
		GameManager._GM.SetRunType (GameManager.RunType.Simple);

		SetCharToUp ();
	}
	// Update is called once per frame
	void Update () {
		if (rhinoRide && UnityEngine.Random.Range(0, 4000) > 3990) {
			RhinoScream ();
		}

		timer += Time.deltaTime;

		// godMode holds back the game-over sequence until invulnerability ends; gameOverProcess
		// keeps it from starting twice.
		if (GameManager._GM.gameOver && !gameOverProcess && !godMode) {
			StartCoroutine (GameOver ());
		}

		if (changeRoomProcess) {
			return;
		}

		// Checked each frame until aboLose is set, so passing the boss's x pays out only once.
		if (PlayerProgress._PP.currentBossID == 1 && !GameManager._GM.aboLose) {
			if (GameManager._GM.aboTransform.position.x < myTransform.position.x) {
				PlayerProgress._PP.bossesLostList [1] = true;

				SoundList._SL.PlaySound (20);

				string mess = LocM2._LC2.GetLocText ("youOvertakeAbo", LocType.MESSAGES);
				FlareText._FT.ShowMessage (mess, 1.0f, 0.75f, Color.red);
				GameManager._GM.aboLose = true;

				GameManager._GM.IncTempStat (SessionStats.OVERTAKE_ABO);
				// Balls and coins from the boss stretch are multiplied by the upgrade level: balls
				// x2, x3 or x4 and coins x2, x5 or x10 for levels 1 to 3, e.g. 40 coins at level 2
				// pays 200; other levels leave the amount unchanged.
				int balls = GameManager._GM.GetTempStats (SessionStats.ABO_BALLS);

				if (CM.abosBalls) {
					switch (CM.abosBallsValue) {
					case 1:
						balls *= 2;
						break;
					case 2:
						balls *= 3;
						break;
					case 3:
						balls *= 4;
						break;
					default:
						break;
					}

				}
				GameManager._GM.AddBalls (SessionStats.ABO_OFF_BALLS, balls);

				int coins = GameManager._GM.GetTempStats (SessionStats.ABO_COINS);

				if (CM.abosMoney) {
					switch (CM.abosMoneyValue) {
					case 1:
						coins *= 2;
						break;
					case 2:
						coins *= 5;
						break;
					case 3:
						coins *= 10;
						break;
					default:
						break;
					}

				}
				GameManager._GM.AddCoins (SessionStats.ABO_OFF_COINS, coins);

				// Switches on a per-metre bonus of 1, 3 or 5, which CheckNewMeter adds to the
				// session bonus; an unknown level keeps the previous value.
				if (CM.bonusCoins) {
					GameManager._GM.IncTempStat (SessionStats.STARTED_BONUS_COINS);
					bonus = true;
					switch (CM.bonusCoinsValue) {
					case 1:
						bonusValue = 1;
						break;
					case 2:
						bonusValue = 3;
						break;
					case 3:
						bonusValue = 5;
						break;
					default :
						break;
					}
				}
			}
		}

		// Kilometres are still checked during game over, but metres are not.
		CheckNewKilometer ();

		if (gameOverProcess) {
			return;
		}

		CheckNewMeter();

		if (!GameManager._GM.gameOver) {
			// Falling below the pit line ends the run unless a room-type change is in progress.
			if (myTransform.position.y < GameManager._GM.gameOverPit && !GameManager._GM.changeRoomTypeProcess) {
				SetGameOver (true);
			}
		}

		// A booster replaces the growing speed with a fixed value, and speed grows from that value
		// once the booster ends.
		if (!speedBoosterProcess) {
			speed += Time.deltaTime * speedInc;
		} else {
			speed = speedBoost;
		}

		_animator.SetBool ("grounded", grounded);
		_animator.SetFloat ("velY", rb.velocity.y);

		// Held input opens the parachute while falling faster than 1.9, if the character owns one,
		// carries no bird and none is opening.
		if (Input.GetButton ("Fire1") || Input.GetKey (KeyCode.Space) ||
			(Input.touchCount > 0 && Input.GetTouch (0).phase == TouchPhase.Stationary)) {

			tapUp = true;

			if (!bird && CM.parachute && !planering && !CM.parachuteProcess && !grounded) {
				if (rb.velocity.y < -1.9f) {
					ParachuteEnable (true);
				}
			}
		}


		// On a new press, jumps are allowed while jump is below CM.doubleJump + 1, e.g. doubleJump
		// 1 allows two before landing; presses on GUI elements are ignored.
		if (Input.GetButtonDown ("Fire1") || Input.GetKeyDown (KeyCode.Space) ||
		    (Input.touchCount > 0 && Input.GetTouch (0).phase == TouchPhase.Began)) {

			tapUp = true;

			if (!bird && !ClickEvent.IsGUIPress() && jump < CM.doubleJump+1 && !noJump) {
				if (jump > 0 && CM.doubleJump == 0) {
					return;
				}

				// Air jumps start a 0.4 s lockout so that further presses are ignored briefly.
				if (jump > 0) {
					StartCoroutine (NoJump ());
				}

				jump++;
				pressJump = true;

				_animator.SetTrigger ("pressJumpT");

				if (rhinoRide) {
					rhinoRideAnimator.SetTrigger ("Jump");
				}

				// The animator never sees more than 2, even on a third jump.
				_animator.SetInteger ("jumpId", Mathf.Clamp(jump, 0, 2));
				if (jump == 1) {
					_animator.CrossFade ("jump_up", 0.2f);

					GameManager._GM.IncTempStat (SessionStats.SINGLE_JUMPS);
				}
				if (jump == 2) {
					GameManager._GM.IncTempStat (SessionStats.DOUBLE_JUMPS);
				}
				if (jump == 3) {
					GameManager._GM.IncTempStat (SessionStats.TRIPLE_JUMPS);
				}
				// Returning skips the release check and the bird update for this frame.
				return;
			}
		} 
		if(Input.GetButtonUp ("Fire1") || Input.GetKeyUp (KeyCode.Space) ||
		(Input.touchCount > 0 && Input.GetTouch (0).phase == TouchPhase.Ended)){
			tapUp = false;

			if (!bird && planering) {
				ParachuteEnable (false);
			}
		}


		// The bird reads the hold state and vertical speed every frame.
		if (bird) {
			myBird.up = tapUp;
			myBird.velY = rb.velocity.y;
		}

		// Stops the rhino footsteps on the frame the ground is left; oldGrounded must be updated
		// after this check.
		if (rhinoRide && oldGrounded != grounded && !grounded) {
			rhinoStepsAudio.Stop ();
		}

		oldGrounded = grounded;
	}

	private bool noJump;
	/// <summary>
	/// Blocks new jumps for 0.4 s.
	/// </summary>
	private IEnumerator NoJump(){
		noJump = true;
		yield return new WaitForSeconds (0.4f);

		noJump = false;
	}

	/// <summary>
	/// Closing only hides the parachute mesh, while opening goes through CM.OpenParachute.
	/// </summary>
	private void ParachuteEnable(bool turn){
		if (!turn) {
			planering = false;
			CM.parachuteT.GetComponent<MeshRenderer> ().enabled = false;

			_animator.SetBool ("parachute", false);
		} else {
			planering = true;
			CM.OpenParachute ();
			_animator.SetBool ("parachute", true);
		}

	}

	/// <summary>
	/// Ignored once the run is over. Otherwise parents the bird to the hero at birdPlace, closes
	/// the parachute, switches the run type and gives one second of protection.
	/// </summary>
	public void CatchBird(Transform bT){

		if (GameManager._GM.gameOver) {
			return;
		}

		GameManager._GM.PufRhino (myTransform);
		GameManager._GM.SetTimeFor (TimeForType.BIRD);
		myBird = bT.GetComponent<Bird> ();
		bT.parent = myTransform;

		bT.localPosition = birdPlace;
		_animator.SetBool ("bird", true);
		bird = true;

		ParachuteEnable (false);
		GameManager._GM.SetRunType (GameManager.RunType.Bird);

		GameManager._GM.IncTempStat (SessionStats.CATCH_BIRD_TIMES);

		StartCoroutine (GodMode (1.0f, false));

		FlareText._FT.ShowMessage (LocM2._LC2.GetLocText ("letsFly", LocType.MESSAGES), 2.0f, 0.8f, Color.yellow);

	}

	private Vector3 birdPlace = new Vector3(0.05366844f, 2.051783f, 0.1576233f); 

	/// <summary>
	/// Horizontal distance per jump, measured in Grounded when landing near the take-off height.
	/// </summary>
	public float jumpLength;
	private Vector3 jumpStart;

	/// <summary>
	/// Height above pit + 5 up to which holding the input lifts the bird.
	/// </summary>
	private float birdTop = 15;
	/// <summary>
	/// Writes the forward speed every physics step and passes the x velocity to the camera. Then it
	/// applies the queued jump, extra fall speed, bird lift and the fall caps, and finally
	/// re-checks the ground.
	/// </summary>
	void FixedUpdate () {
		if (gameOverProcess) {
			return;
		}

		if (changeRoomProcess) {
			return;
		}
		if (!boosted) {
			rb.velocity = new Vector3 (speed, rb.velocity.y, rb.velocity.z);
		} else {
			rb.velocity = new Vector3 (speed + boost, rb.velocity.y, rb.velocity.z);
		}

		GameManager._GM.camVelX = rb.velocity.x;

		if (pressJump && !bird) {
			pressJump = false;
			StartCoroutine (JumpTime ());
			// Vertical velocity is zeroed before the impulse, so every jump gets the same lift
			// whatever the current fall speed.
			VelocityZero (false, true);
			if (jump == 1) {
				jumpStart = rb.position;
			}
			// Below pit + 14, jumps are stronger (600, or 500 on the rhino); higher up the impulse
			// is 400.
			if (myTransform.position.y < GameManager._GM.gameOverPit + 5 + 9) {
				if (rhinoRide) {
					rb.AddForce (Vector3.up * 500, ForceMode.Impulse);
				} else {
					rb.AddForce (Vector3.up * 600, ForceMode.Impulse);
				}
			} else {
				rb.AddForce (Vector3.up * 400, ForceMode.Impulse);
			}
			UseGravity (true);

			grounded = false;
			charSounds.PlayOnce(UnityEngine.Random.Range(0,3));
		}

		// In Simple run type, a falling body gains 0.3 extra downward speed per step (0.6 on the
		// rhino).
		if (rb.velocity.y < 0 && GameManager._GM.runType == GameManager.RunType.Simple && !grounded) {
			if (rhinoRide) {
				rb.velocity -= Vector3.up * 0.6f;
			} else {
				rb.velocity -= Vector3.up * 0.3f;
			}
		}

		// Acceleration of 40 is applied only below pit + 5 + birdTop, which caps the flying
		// height.
		if (tapUp && bird) {
			if (myTransform.position.y < GameManager._GM.gameOverPit + 5 + birdTop) {
				rb.AddForce (Vector3.up * 40, ForceMode.Acceleration);
			}
		}

		// Limits falling to 2 but leaves rising untouched.
		if (planering) {
			if (rb.velocity.y < 0) {
				rb.velocity = new Vector3(rb.velocity.x, -2f, rb.velocity.z);
			}
		}

		if (bird) {
			if (rb.velocity.y < -8) {
				rb.velocity = new Vector3 (rb.velocity.x, -8, rb.velocity.z);
			}
		}

		// Gravity is re-enabled in the air because landing turns it off.
		grounded = Grounded();

		if (!grounded) {
			UseGravity (true);
		}
	}

	/// <summary>
	/// Never grounded while rising. Two 0.8-long rays are cast down from 0.5 above the body, 0.4
	/// behind and 0.4 ahead, and ground takes the higher hit. If neither ray hits, ground stays at
	/// the body's height and no snap happens.
	/// </summary>
	bool Grounded ()
	{
		if (rb.velocity.y > 0) {
			return false;
		}

		bool grounding = false;
		RaycastHit hitP;
		Ray ray = new Ray ();

		float ground = myTransform.position.y;

		for (int i = -1; i < 2; i++) {
			if (i != 0) {
				Vector3 start = myTransform.position + new Vector3 (myTransform.forward.x, 0, myTransform.forward.z) * 0.4f * i + Vector3.up * 0.5f;

				ray = new Ray (start, -Vector3.up);

				if (Physics.Raycast (ray, out hitP, 0.8f, groundMask)) {
					if (i == -1) {
						ground = hitP.point.y;
					}
					if (i == 1) {
						if (ground < hitP.point.y) {
							ground = hitP.point.y;
						}
					}
					grounding = true;
				}

				if (i == 1) {
					if (Mathf.Abs (myTransform.position.y - ground) > floorOffset) {
						// Updated only when landing within 0.2 of the take-off height after at
						// least one jump, e.g. 12 units over 2 jumps gives 6.
						if (Mathf.Abs (rb.position.y - jumpStart.y) < 0.2f && jump > 0) {
							jumpLength = (rb.position.x - jumpStart.x) / jump;
						}

						GroundCorrection (ground);
						OnTheGrounding ();
					}
				}
			}
		}

		return grounding;
	}

	void GroundCorrection (float ground)
	{
		myTransform.position = new Vector3 (myTransform.position.x, ground, myTransform.position.z);
	}
		
	/// <summary>
	/// Acts only while moving down: picks a light or hard landing at a fall speed of 1, then stops
	/// gravity and vertical motion and resets the jump count.
	/// </summary>
	void OnTheGrounding ()
	{
		if (rb.velocity.y < 0) {
			if (rb.velocity.y > -1) {
				_animator.SetTrigger ("groundLight");
			}
			if (rb.velocity.y <= -1) {
				_animator.SetTrigger ("groundHard");
			}

			// The rhino landing sound and shake need a fall faster than 10 on the first grounded
			// frame.
			if (rhinoRide && !oldGrounded) {
				if (rb.velocity.y < -10) {
					if (GameMem._GM.soundOn) {
						rhinoStepsAudio.Play ();

						charSounds.PlayOnce (6);
					}

					Camera.main.SendMessage ("Shake", 0.035f, SendMessageOptions.DontRequireReceiver);
				}
			}

			GenElements._GE.GetElement ("SHARED", 9, myTransform.position, Quaternion.identity);

			UseGravity (false);
			VelocityZero (false, true);
			grounded = true;
			jump = 0;
		}


	}

	/// <summary>
	/// Zeroes only the chosen axes of the velocity and keeps the rest.
	/// </summary>
	public void VelocityZero(bool x, bool y){
		Vector3 tmp = rb.velocity;

		if (x) {
			tmp = new Vector3 (0, tmp.y, tmp.z);
		}

		if (y) {
			tmp = new Vector3 (tmp.x, 0, tmp.z);
		}

		rb.velocity = tmp;
	}

	void UseGravity (bool turn)
	{

		rb.useGravity = turn;

	}
		
	private void SaveDistance ()
	{
		int tmp = GameManager._GM.GetTempStats (SessionStats.RUN_METERS);

		// This run's metres become newRecord only when they exceed the stored maximum plus the
		// current newRecord.
		if (StatsManager._ST.GetStats (StatsNames.MAX_RUN_METERS) + GameManager._GM.newRecord < tmp) {
			string str = LocM2._LC2.GetLocText ("newRecord", LocType.MESSAGES) + " +" + tmp;

			GameManager._GM.newRecord = tmp;
		}


	}

	/// <summary>
	/// Restores what GameOver saved (speed, boss speed and boss position), reopens the parachute
	/// and magnet, lifts the hero 1 unit, removes the ragdoll, points the camera back and gives two
	/// blinking seconds of protection.
	/// </summary>
	private void Resurrection(){

		gameOverProcess = false;
		noJump = false;
		jump = 0;


		SetGameOver (false);

		if (CM.parachute) {
			ParachuteEnable (true);
		}

		if (CM.magnet) {
			CM.magnetField.gameObject.SetActive (true);
		}

		myTransform.position += Vector3.up;
		speed = keySpeed;

		rb.velocity = new Vector3 (speed, 0, 0);
		AboControll._AC.speed = aboSpeed;
		rb.useGravity = true;

		_animator.speed = 1.0f;
	
		CameraFollow2._CF2.SetStop (false);

		if (GameManager._GM.doll != null) {
			Destroy (GameManager._GM.doll.gameObject);
		}

		GameManager._GM.SetCamTarget (GameManager._GM.currentPlayer);

		StartCoroutine (GodMode (2.0f, true));

		charSounds.Stop ();


		string mess = LocM2._LC2.GetLocText ("welcomeBack", LocType.MESSAGES);
		FlareText._FT.ShowMessage (mess, 1.0f, 0.7f, Color.yellow);

		GameManager._GM.aboTransform.position = aboPos;

	}

	private IEnumerator StartBreaks(){
		breakPocess = true;
		float tmp = speed - 3;
		while (speed > tmp) {
			speed -= 0.05f;
			yield return new WaitForSeconds (0.001f);
		}
		breakPocess = false;
	}

	/// <summary>
	/// Switches the body mesh and the suit's key meshes together.
	/// </summary>
	public void SetMainMeshVis(bool turn){
		myMesh.enabled = turn;
		SuitsManager._SM.TurnKeyMeshesByType (myTransform, SuitsManager.BodyType.GAME, turn);
	}

	float aboSpeed;
	float keySpeed;
	public bool resurrect;
	/// <summary>
	/// Freezes the hero and throws a ragdoll if the body is above the pit. After one second it
	/// offers a revive priced resurrectCount * 5, at least 1 (count 0 costs 1, count 2 costs 10),
	/// and waits while that runs.
	/// </summary>
	private IEnumerator GameOver ()
	{
		gameOverProcess = true;

		aboSpeed = AboControll._AC.speed;
		keySpeed = speed;

		if (CM.parachute) {
			ParachuteEnable (false);
		}

		if (CM.magnet) {
			CM.magnetField.gameObject.SetActive (false);
		}

		FlareText._FT.ShowMessage (LocM2._LC2.GetLocText ("oops!", LocType.MESSAGES), 2.0f, 0.7f, Color.magenta);

		if (myTransform.position.y > GameManager._GM.gameOverPit) {
			Transform ragdoll = Instantiate (raggdoll, myTransform.position, Quaternion.Euler (0, 90, 0)).transform;

			SuitsManager._SM.SetKeyByType (ragdoll, SuitsManager.BodyType.DOLL);

			GameManager._GM.doll = ragdoll;

			// The impulse scales with the speed at death, e.g. speed 12 gives 120 on x and y; this
			// must happen before the velocity is zeroed below.
			ragdoll.GetComponentInChildren<Rigidbody> ().AddForce ((Vector3.right + Vector3.up) * rb.velocity.magnitude * 10, ForceMode.Impulse);
			ragdoll.GetComponentInChildren<Rigidbody> ().AddTorque (Vector3.right * 20);


			CameraFollow2._CF2.target = ragdoll.GetComponentInChildren<Rigidbody> ().transform;
		}

		aboPos = GameManager._GM.aboTransform.position;

		CameraFollow2._CF2.Run (true);
		CameraFollow2._CF2.SetStop (true);

		rb.velocity = Vector3.zero;
		rb.useGravity = false;

		// Animator speed 0 freezes the pose until Resurrection restores it.
		_animator.speed = 0;

		SetMainMeshVis (false);

		yield return new WaitForSeconds (1.0f);

		int resurrectCost = GameManager._GM.resurrectCount * 5;

		if (resurrectCost == 0) {
			resurrectCost = 1;
		}

		Resurrect._RM.StartResurrectProcces (resurrectCost);

		// Cleared before waiting, so only a choice made during this wait counts.
		resurrect = false;

		while(Resurrect._RM.resurrectProcess){
			yield return null;
		}

		if (resurrect) {
			print ("Resurrect! " + GameManager._GM.resurrectCount);
			GameManager._GM.resurrectCount++;
			Resurrection ();
		} 

		// A revive starts invulnerability, which skips finishing the run here.
		if (!godMode) {
			GameManager._GM.endRun = true;


			RunComplete();

			GameManager._GM.FinalCount ();

		}

		yield return new WaitForSeconds (0f);


	}
		
	private IEnumerator DelayExit(){
		yield return new WaitForSeconds (0.5f);
		if (StatsManager._ST.GetStats (StatsNames.MAIN_BALLS) > 0) {
			GameManager._GM.StartKangooball (false);
		} else {
			GameManager._GM.StartResults ();
		}
	}

	private void RunComplete(){
		GameManager._GM.TaskOver ();
	}

	private int GetStuffIndex(StuffEffects stuff){
		int count = 0;
		foreach (StuffEffects se in mySkillsList) {
			if (se.id == stuff.id) {
				return count;
			}
			count++;
		}
		return -1;
	}

	/// <summary>
	/// Keeps godMode on for time plus one second. With blink, each 0.05 s cycle hides then shows
	/// the mesh, so time 2 gives 40 flickers. Overlapping calls share the flag, so the first one to
	/// finish clears it.
	/// </summary>
	private IEnumerator GodMode(float time, bool blink){
		godMode = true;

		if (blink) {
			// blink
			float tmpTime = 0;
			while (tmpTime < time) {
				myMesh.enabled = false;

				yield return new WaitForSeconds (0.025f);

				myMesh.enabled = true;

				yield return new WaitForSeconds (0.025f);
				tmpTime += 0.05f;
			}

			SetMainMeshVis (true);
		} else {
			yield return new WaitForSeconds (time);
		}

		yield return new WaitForSeconds (1);

		godMode = false;
	}

	/// <summary>
	/// Holds the pressJump animator flag for half a second after a jump.
	/// </summary>
	IEnumerator JumpTime(){
		_animator.SetBool ("pressJump", true);
		yield return new WaitForSeconds (0.5f);
		_animator.SetBool ("pressJump", false);
	}

	private void StopAll(bool turn){
		enabled = !turn;
		rb.isKinematic = turn;

		_animator.enabled = !turn;
	}

	/// <summary>
	/// Public entry for other scripts to grant invulnerability.
	/// </summary>
	public void SetGodMode(float time, bool blink){
		StartCoroutine (GodMode(time, blink));
	}
}
