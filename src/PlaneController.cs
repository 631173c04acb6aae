/*
 * Flies a networked plane for the local player and draws HUD markers for the other planes. Start
 * fills the prefab table and the part list on every instance. Only the local instance caches the
 * canvas size, stores the tunable multipliers, places the plane and reports stats to
 * ServerController. Remote instances turn off their camera and listener and tag themselves
 * "NonLocalPlayer" so that MarkPlayers can find them. Update reads keys into pitch, roll and yaw
 * inputs and fire requests, FixedUpdate turns these into force and torque, and spawning,
 * destroying and scoring go through Commands when the caller is not the server.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class PlaneController : NetworkBehaviour
{
	//Freezing stuff
	public Rigidbody rb;
	/// <summary>
	/// Added to the control torque in FixedUpdate; Respawn sets both back to zero.
	/// </summary>
	public float pitchOffset;
	public float rollOffset;
	/// <summary>
	/// While true, yawOffset takes a random step of up to ±2 on each physics step, so the yaw drift
	/// builds up until Respawn.
	/// </summary>
	public bool rudderGone;
	float yawOffset;
	/// <summary>
	/// While true, a small downward force acts 10 units out along the local x axis on each physics
	/// step.
	/// </summary>
	public bool wingGone;

	public Vector3 bulletForce = new Vector3(0f, 0f, 0f);

	//local control
	public Text speedText;
	public Text throttleText;
	public Text altitudeText;
	public Transform propellorTR;
	public CameraController cameraController;
	public ServerController sC;

	public Mesh elUp;
	public Mesh elDown;
	public Mesh elNeutral;
	public MeshFilter eL;
	public Mesh wLeft;
	public Mesh wRight;
	public Mesh wNeutral;
	public MeshFilter wing;
	public Mesh rLeft;
	public Mesh rRight;
	public Mesh rNeutral;
	public MeshFilter rudder;
	public MeshFilter body;

	/// <summary>
	/// Changed in steps of 10 by the arrow keys, which stop at 0 and 100.
	/// </summary>
	public int throttle = 50;

	public float throttleMultiplier = 0.075f;
	public float rollMult = 3f;
	public float pitchMult = 2f;
	public float yawMult = 50f;
	public float liftMultiplier = 0.1f;

	/// <summary>
	/// Quadratic drag coefficients per local axis: drag = speed² × coefficient.
	/// </summary>
	public float xDrag = 0.001f;
	public float yDrag = 1f;
	public float zDrag = 1f;

	/// <summary>
	/// Subtracted in the lift formula. Below this forward speed, FixedUpdate also adds a small
	/// downward push ahead of the centre.
	/// </summary>
	public float stallSpeed = 5f;

	/// <summary>
	/// Fraction of the side and vertical drag that is added back to forward force.
	/// </summary>
	public float losses = 0.1f;
	float pitchForce;
	float yawForce;
	float rollForce;

	/// <summary>
	/// Local-frame velocity as x, y, z, where x is the nose direction (StartPosRot launches along
	/// transform.right).
	/// </summary>
	float[] speeds;
	Vector3 locVel;

	float forwardSpeed;

	/// <summary>
	/// Snapshots taken in Start so that Respawn can restore multipliers that may have been changed
	/// during flight.
	/// </summary>
	float initYaw;
	float initPitch;
	float initRoll;
	float initThrottle;
	float initLift;

	//Creating Objects
	public Dictionary<string, GameObject> spawnablePrefabs;

	public GameObject netWing;
	public GameObject netBody;
	public GameObject netRudder;
	public GameObject netProp;
	public GameObject netEl;
	public GameObject netBullet;

	public bool isAlive = true;

	//Plane Markings
	Dictionary<GameObject, GameObject> playerMarkers;
	Dictionary<GameObject, GameObject> shooterMarkers;
	public Sprite markerImg;
	public Sprite shootMarkerImg;
	public GameObject parentPanel;
	float canvasScale;
	float canvasWidth;
	float canvasHeight;

	public List<GameObject> planeObjects;

	public RectTransform cursor;

	public bool isFiring;

	/// <summary>
	/// Counted in FixedUpdate steps, not seconds: one volley at most every frameFireBrake physics
	/// steps.
	/// </summary>
	public float frameFireBrake = 5f; //the max lower limit of time between bullets
	float fireBrake = 5f; //the actual time between bullets

	/// <summary>
	/// Written on the server and synced to clients; shown in scoreText.
	/// </summary>
	[SyncVar]
	public int scoreLocal;

	public Text scoreText;

	void Awake()
	{
	}

	// Use this for initialization
	void Start()
	{
		// The keys must match the strings given to CmdSpawnObjects. Dictionary.Add throws on a
		// duplicate key, so this block runs once per instance.
		spawnablePrefabs = new Dictionary<string, GameObject>();

		spawnablePrefabs.Add("Body", netBody);
		spawnablePrefabs.Add("Elevator", netEl);
		spawnablePrefabs.Add("Propellor", netProp);
		spawnablePrefabs.Add("Rudder", netRudder);
		spawnablePrefabs.Add("Wing", netWing);
		spawnablePrefabs.Add("Bullet", netBullet);

		playerMarkers = new Dictionary<GameObject, GameObject>();
		shooterMarkers = new Dictionary<GameObject, GameObject>();

		// Respawn walks this list to reset each part's layer and attachment.
		planeObjects = new List<GameObject>();
		planeObjects.Add(body.gameObject);
		planeObjects.Add(rudder.gameObject);
		planeObjects.Add(wing.gameObject);
		planeObjects.Add(propellorTR.gameObject);
		planeObjects.Add(eL.gameObject);

		sC = gameObject.GetComponent<ServerController>();

		if (isLocalPlayer)
		{
			// The canvas size in scaled units becomes the bound for marker visibility in
			// MarkPlayers.
			RectTransform cS = parentPanel.GetComponent<RectTransform>();
			canvasScale = cS.localScale.x;
			canvasHeight = cS.rect.height * canvasScale;
			canvasWidth = cS.rect.width * canvasScale;

			initYaw = yawMult;
			initPitch = pitchMult;
			initRoll = rollMult;
			initThrottle = throttleMultiplier;
			initLift = liftMultiplier;

			rb = GetComponent<Rigidbody>();
			StartPosRot();
			locVel = transform.InverseTransformDirection(rb.velocity);

			// Filled here so that Update can read speeds[0] before the first FixedUpdate refreshes
			// it.
			speeds = new float[] { locVel.x, locVel.y, locVel.z };
			forwardSpeed = speeds[0];

			throttleText.text = throttle.ToString();
			sC.UpdatePlayerSettings(new ServerController.PlayerStatList()
			{
				playerID = sC.netId,
				isAlive = true,
				eA = true,
				rA = true,
				bA = true,
				wA = true,
				pA = true,
				score = 0
			});
		}
		else
		{
			// Only the local player's camera and AudioListener stay active.
			cameraController.gameObject.GetComponent<Camera>().enabled = false;
			cameraController.gameObject.GetComponent<AudioListener>().enabled = false;
			gameObject.tag = "NonLocalPlayer";
		}
	}

	// Update is called once per frame
	void Update()
	{
		if (isLocalPlayer)
		{
			forwardSpeed = speeds[0];

			if (!cameraController.isCrashed)
			{
				// The propeller spins only while it is still parented to the plane. Degrees per
				// frame = throttle × 1.13 + 20, so throttle 50 gives 76.5.
				if (propellorTR.parent == transform) { propellorTR.Rotate(Vector3.forward * (throttle * 1.13f + 20f), Space.Self); }
				// Cleared every frame so that releasing a key leaves no input behind.
				pitchForce = 0f;
				rollForce = 0f;
				yawForce = 0f;

				// GetKeyDown makes one press equal one step of 10.
				if (Input.GetKeyDown(KeyCode.UpArrow) && throttle < 100)
				{
					throttle += 10;
					throttleText.text = throttle.ToString();
				}
				else if (Input.GetKeyDown(KeyCode.DownArrow) && throttle > 0)
				{
					throttle -= 10;
					throttleText.text = throttle.ToString();
				}
				if (Input.GetKey(KeyCode.W))
				{
					pitchForce = -1f;
					eL.mesh = elDown;
				}
				else if (Input.GetKey(KeyCode.S))
				{
					pitchForce = 1f;
					eL.mesh = elUp;
				}
				else
				{
					eL.mesh = elNeutral;
				}
				if (Input.GetKey(KeyCode.A))
				{
					rollForce = 1f;
					wing.mesh = wLeft;
				}
				else if (Input.GetKey(KeyCode.D))
				{
					rollForce = -1f;
					wing.mesh = wRight;
				}
				else
				{
					wing.mesh = wNeutral;
				}
				// Yaw also adds 0.1 of roll in the same sign: Q gives yaw −1 and roll −0.1 on top
				// of any A/D input.
				if (Input.GetKey(KeyCode.Q))
				{
					yawForce = -1f;
					rollForce -= 0.1f;
					rudder.mesh = rLeft;
				}
				else if (Input.GetKey(KeyCode.E))
				{
					yawForce = 1f;
					rollForce += 0.1f;
					rudder.mesh = rRight;
				}
				else
				{
					rudder.mesh = rNeutral;
				}

				// Right mouse button or Space starts firing; releasing either one stops it.
				if (Input.GetMouseButtonDown(1) || Input.GetKeyDown(KeyCode.Space))
				{
					SetFiring(true);
				}
				else if (Input.GetMouseButtonUp(1) || Input.GetKeyUp(KeyCode.Space))
				{
					SetFiring(false);
				}

				if (isFiring && fireBrake >= frameFireBrake)
				{
					// The server gets the forward speed and the client's Time.time to place the
					// bullets.
					CmdSpawnBullets(gameObject, speeds[0], rb.angularVelocity, Time.time, netId);
					fireBrake = 0f;
				}
			}

			speedText.text = (Mathf.RoundToInt(speeds[0])).ToString();
			scoreText.text = scoreLocal.ToString();

			float altitude = transform.position.y;

			altitudeText.text = Mathf.RoundToInt(altitude).ToString();


			// Altitude text turns yellow from 500 and red from 550. At 550, ElevationLosses has
			// already cut thrust and lift to about 0.75.
			if (altitude >= 550f)
			{
				altitudeText.color = Color.red;
			}
			else if (altitude >= 500f)
			{
				altitudeText.color = Color.yellow;
			}
			else
			{
				altitudeText.color = Color.white;
			}

			// Red at 15 or below, yellow up to 20 and again from 80.
			if (forwardSpeed <= 15f)
			{
				speedText.color = Color.red;
			}
			else if (forwardSpeed <= 20f)
			{
				speedText.color = Color.yellow;
			}
			else if (forwardSpeed >= 80f)
			{
				speedText.color = Color.yellow;
			}
			else
			{
				speedText.color = Color.white;
			}
		}
	}

	void FixedUpdate()
	{
		// Runs on every instance, so the fire cooldown counts even where input is not read.
		if (fireBrake < frameFireBrake) { fireBrake = fireBrake + 1; }

		if (isLocalPlayer)
		{
			locVel = transform.InverseTransformDirection(rb.velocity);
			speeds = new float[] { locVel.x, locVel.y, locVel.z };

			if (!cameraController.isCrashed)
			{
				MarkPlayers();

				// Thrust along the nose is throttle × throttleMultiplier × altitude factor. For
				// example, 50 × 0.075 × about 1 near the ground gives 3.75.
				float[] netForce = new float[] { throttle * throttleMultiplier * ElevationLosses(transform.position.y, 8f), 0, 0 };
				float[] coeff = new float[] { xDrag, yDrag, zDrag };

				for (int i = 0; i <= 2; i++) //order x,y,z
				{
					float force = speeds[i] * speeds[i] * coeff[i];

					if (i == 0)
					{
						// Lift = (signed v² × xDrag − stallSpeed) × liftMultiplier × altitude
						// factor. At 100 forward: (10 − 5) × 0.1 = 0.5 up. At 50 forward: (2.5 −
						// 5) × 0.1 = −0.25, so lift turns positive only above about 70.7.
						netForce[0] += -force * Mathf.Sign(speeds[0]);
						netForce[1] += (Mathf.Sign(speeds[0]) * force - stallSpeed) * liftMultiplier * ElevationLosses(transform.position.y, 8f);
					}
					else
					{
						netForce[i] += -force * Mathf.Sign(speeds[i]);
						// Example: a vertical speed of 2 gives drag 4 × 1 = 4 against that axis
						// and adds 0.4 to forward force.
						netForce[0] += force * losses;
					}
				}

				Vector3 force1 = new Vector3(netForce[0], netForce[1], netForce[2]);

				if (rudderGone) { yawOffset += Random.Range(-2f, 2f); }
				if (wingGone) { rb.AddForceAtPosition(new Vector3(0f, -0.1f, 0f), transform.position + transform.TransformDirection(new Vector3(10f, 0f, 0f))); }
				// Below stall speed, a push down at 10 units ahead of the centre adds a nose-down
				// moment.
				if (speeds[0] < stallSpeed) { rb.AddForceAtPosition(new Vector3(0f, -0.01f, 0f), transform.position + transform.TransformDirection(new Vector3(10f, 0f, 0f))); }

				// Local torque axes are x roll, y yaw and z pitch. The sum is scaled by the fixed
				// timestep and by SpeedMultiplier, so control authority fades at low and very high
				// speed.
				Vector3 torque = new Vector3(rollForce * rollMult + rollOffset, yawForce * yawMult + yawOffset, pitchForce * pitchMult + pitchOffset) * Time.fixedDeltaTime * SpeedMultiplier(forwardSpeed);

				rb.AddRelativeTorque(torque);
				rb.AddRelativeForce(force1);
			}
		}
	}

	/// <summary>
	/// A logistic curve that falls with height, with its midpoint at height = num² × 10. For num 8
	/// that is 640, which gives 0.5. Height 0 gives about 0.9997 and height 550 about 0.755.
	/// </summary>
	public float ElevationLosses(float height, float num)
	{
		return 1 / (1 + Mathf.Exp((height / (num * 10f)) - num));
	}

	public void Respawn()
	{
		Debug.Log("new pos");
		if (isLocalPlayer)
		{
			cameraController.plane = this.gameObject;
			throttleMultiplier = initThrottle;
			liftMultiplier = initLift;
			pitchMult = initPitch;
			rollMult = initRoll;
			yawMult = initYaw;
			SetFiring(false);
			rudderGone = false;
			wingGone = false;
			pitchOffset = 0f;
			rollOffset = 0f;
			yawOffset = 0f;

			// Rigidbody settings are restored to fixed values.
			rb.mass = 1.5f;
			rb.drag = 0f;
			rb.angularDrag = 1f;
			rb.useGravity = true;
			rb.isKinematic = false;
			StartPosRot();
		}

		// Runs on every instance: each part goes back to layer 8 and is marked attached again.
		foreach (GameObject obj in planeObjects)
		{
			obj.layer = 8;
			obj.GetComponent<PlaneCollisionController>().isAttached = true;
		}

		// Reports the plane as whole and alive and keeps the current score.
		sC.UpdatePlayerSettings(new ServerController.PlayerStatList()
		{
			playerID = sC.netId,
			isAlive = true,
			eA = true,
			rA = true,
			bA = true,
			wA = true,
			pA = true,
			score = scoreLocal
		});
	}

	//CENTER
	Vector3[] NewPos()
	{
		// The integer overload of Random.Range excludes the maximum, so x and z fall in
		// −1000..1999.
		Vector3 rndCentSpawn = new Vector3(Random.Range(-1000, 2000), 0, Random.Range(-1000, 2000));
		float terrainHeight = cameraController.GetClosestCurrentTerrain(rndCentSpawn).SampleHeight(rndCentSpawn);
		// The spawn height is 20 to 100 units above the terrain sampled at that x, z.
		rndCentSpawn.y = Random.Range(terrainHeight + 20f, terrainHeight + 100f);

		Vector3 tempEuler = Vector3.zero;
		// Gives a yaw whose rotated right axis points at the world origin in the xz plane. For
		// example, from (−1, 0, 1) yaw is 45°, so right = (0.707, 0, −0.707). Adding 180° covers
		// positive x.
		float Eulery = Mathf.Atan(-rndCentSpawn.z / rndCentSpawn.x) * Mathf.Rad2Deg;
		if (rndCentSpawn.x > 0)
		{
			Eulery = Eulery + 180f;
		}
		tempEuler.y = Eulery;

		return new Vector3[] { rndCentSpawn, tempEuler };
	}

	void StartPosRot()
	{
		if (isLocalPlayer)
		{
			Vector3[] NewPosRot = NewPos();
			Vector3 dir = Quaternion.Euler(NewPosRot[1]) * Vector3.right;
			// Picks new spawn points until a 400-unit ray along the heading hits nothing.
			bool isHit = Physics.Raycast(NewPosRot[0], dir, 400f);

			while (isHit)
			{
				Debug.Log("HIT!");
				NewPosRot = NewPos();
				dir = Quaternion.Euler(NewPosRot[1]) * Vector3.right;
				isHit = Physics.Raycast(NewPosRot[0], dir, 400f);
			}

			transform.position = NewPosRot[0];
			transform.eulerAngles = NewPosRot[1];
			// Launch speed is 30 along the nose so the plane starts above stall speed.
			rb.velocity = transform.right * 30f;
			rb.angularVelocity = Vector3.zero;
		}
	}

	[Command]
	public void CmdSpawnObjects(string oSpawn, Vector3 pos, Quaternion rot, bool isBody, GameObject planePlayer)
	{

		// Runs on the server, where this instance's Start has also filled spawnablePrefabs. The
		// spawned part gets this plane's velocity and spin.
		GameObject newObj = Instantiate(spawnablePrefabs[oSpawn], pos, rot);
		NetworkPartController partControl = newObj.GetComponent<NetworkPartController>();

		partControl.parentNetID = netId;
		partControl.planeController = this;

		NetworkServer.SpawnWithClientAuthority(newObj, planePlayer);
		Rigidbody rb = newObj.GetComponent<Rigidbody>();
		rb.velocity = this.rb.velocity;
		rb.angularVelocity = this.rb.angularVelocity;

		// When the body is spawned, the camera follows it.
		if (isBody) { cameraController.plane = newObj; }
	}

	[Command]
	public void CmdSpawnBullets(GameObject plane, float speed, Vector3 rVel, float calledTime, NetworkInstanceId senderID)
	{
		// Example: calledTime 10.0 against a server time of 10.2 gives lag −0.0002, so at speed 50
		// the spawn point moves 0.01 back from 30.
		float lag = (calledTime - Time.time) / 1000f;

		// Four bullets 30 units ahead, offset ±4 sideways and ±2 vertically. The paired rotations,
		// divided by 5, angle them slightly, for example (0, −2, 0) becomes (0, −0.4, 0).
		Vector3[] relPos = new Vector3[] { new Vector3(30f + speed * lag, 0, 4f), new Vector3(30f + speed * lag, 0, -4f), new Vector3(30f + speed * lag, 2f, 0), new Vector3(30f + speed * lag, -2f, 0f) };
		Vector3[] relRot = new Vector3[] { new Vector3(0, -2f, 0), new Vector3(0, 2, 0), new Vector3(0, 0, 1f), new Vector3(0, 0, -1f) };

		for (int i = 0; i < 4; i++)
		{
			GameObject newObj = Instantiate(spawnablePrefabs["Bullet"]);
			BulletController bC = newObj.GetComponent<BulletController>();
			PlaneController pC = plane.GetComponent<PlaneController>();

			bC.planeController = pC;
			bC.senderID = senderID;
			NetworkServer.Spawn(newObj);

			bC.position = relPos[i];
			bC.rotation = relRot[i] / 5f;

			// Each bullet is parented to the firing plane after it is network-spawned.
			newObj.transform.parent = plane.transform;
		}
	}

	public void SetFiring(bool firing)
	{
		isFiring = firing;
	}

	public void MarkPlayers()
	{
		GameObject[] nonLocPlayerList = GameObject.FindGameObjectsWithTag("NonLocalPlayer");

		// The aim cursor is the point 200 units ahead of the nose in camera space, scaled by 5.55
		// / 200 and divided by the canvas scale.
		Vector3 relVel = cameraController.transform.InverseTransformPoint(transform.position + transform.TransformDirection(200, 0, 0));

		relVel = relVel * 5.55f /*(Resolution / 200) * 0.5 * CS * (540 / camRect1H)*/ / 200;
		Vector2 tVec = new Vector2(relVel.x, relVel.y) / canvasScale;
		cursor.localPosition = tVec;


		// Keys are collected first because a Dictionary cannot be changed while it is enumerated.
		// Markers for planes no longer tagged are destroyed.
		List<GameObject> tempList = new List<GameObject>();
		foreach (var obj in playerMarkers)
		{
			if (!nonLocPlayerList.Contains(obj.Key)) { tempList.Add(obj.Key); }
		}

		foreach (var obj in tempList)
		{
			Destroy(playerMarkers[obj]);
			playerMarkers.Remove(obj);
		}

		List<GameObject> tempShootList = new List<GameObject>();
		foreach (var obj in shooterMarkers)
		{

			if (!nonLocPlayerList.Contains(obj.Key)) { tempShootList.Add(obj.Key); }
		}

		foreach (var obj in tempShootList)
		{
			Destroy(shooterMarkers[obj]);
			shooterMarkers.Remove(obj);
		}

		foreach (var player in nonLocPlayerList)
		{
			Vector3 goalSpeed = new Vector3();
			PlaneController pC = null;

			// Tagged objects without a PlaneController make pC.rb throw, and the velocity then
			// comes from NetworkTargetController.
			try
			{
				pC = player.GetComponent<PlaneController>();
				goalSpeed = pC.rb.velocity;
			}
			catch
			{
				goalSpeed = player.GetComponent<NetworkTargetController>().rb.velocity;
			}


			// Lead time = distance / (1000 + own forward speed). For example, 500 away at speed 50
			// gives about 0.476, so the shoot marker sits at position + velocity × 0.476.
			float tAway = (Mathf.Abs(Vector3.Magnitude(transform.position - player.transform.position)) / (1000 + speeds[0]));
			Vector3 trans1 = cameraController.transform.InverseTransformPoint(player.transform.position);
			// Perspective divide by depth turns camera space into canvas units.
			trans1 = trans1 * 5.55f /*(Resolution / 200) * 0.5 * CS * (540 / camRect1H)*/ / Mathf.Abs(trans1.z);

			Vector3 trans2 = cameraController.transform.InverseTransformPoint(player.transform.position + goalSpeed * tAway);
			trans2 = trans2 * 5.55f /*(Resolution / 200) * 0.5 * CS * (540 / camRect1H)*/ / Mathf.Abs(trans2.z);

			// Markers show only for targets in front of the camera and inside the canvas bounds.
			if (trans1.z > 0 && Mathf.Abs(trans1.x) <= canvasWidth && Mathf.Abs(trans1.y) <= canvasHeight)
			{
				Vector2 tVec1 = new Vector2(trans1.x / canvasScale, trans1.y / canvasScale);
				Vector2 tVec2 = new Vector2(trans2.x / canvasScale, trans2.y / canvasScale);

				// Both markers are created together, so the else branch can index shooterMarkers
				// with the same key.
				if (!playerMarkers.ContainsKey(player))
				{
					GameObject marker = new GameObject();
					marker.AddComponent<Image>().sprite = markerImg;
					RectTransform markerRect = marker.GetComponent<RectTransform>();
					markerRect.SetParent(parentPanel.transform);
					markerRect.localPosition = new Vector3(tVec1.x, tVec1.y, 0.0f);
					markerRect.localEulerAngles = Vector3.zero;
					markerRect.localScale = new Vector3(0.2f, 0.2f, 0.2f);
					marker.SetActive(true);
					playerMarkers.Add(player, marker);

					GameObject shooter = new GameObject();
					shooter.AddComponent<Image>().sprite = shootMarkerImg;
					RectTransform shootRect = shooter.GetComponent<RectTransform>();
					shootRect.SetParent(parentPanel.transform);
					shootRect.localPosition = new Vector3(tVec2.x, tVec2.y, 0.0f);
					shootRect.localEulerAngles = Vector3.zero;
					shootRect.localScale = new Vector3(0.2f, 0.2f, 0.2f);
					shooter.SetActive(true);
					shooterMarkers.Add(player, shooter);
				}
				else
				{
					playerMarkers[player].SetActive(true);
					shooterMarkers[player].SetActive(true);

					RectTransform posRect = playerMarkers[player].GetComponent<RectTransform>();
					posRect.localPosition = new Vector3(tVec1.x, tVec1.y, 0.0f);
					posRect.localEulerAngles = Vector3.zero;

					RectTransform shootRect = shooterMarkers[player].GetComponent<RectTransform>();
					///Where shoot vector will be
					shootRect.localPosition = new Vector3(tVec2.x, tVec2.y, 0.0f);
					shootRect.localEulerAngles = Vector3.zero;
				}

				// Hides both markers for a dead plane. The empty catch covers targets whose pC is
				// null.
				try { if (!pC.isAlive) { playerMarkers[player].SetActive(false); shooterMarkers[player].SetActive(false); } }
				catch { }
			}
			else if (playerMarkers.ContainsKey(player))
			{
				playerMarkers[player].SetActive(false);
				shooterMarkers[player].SetActive(false);
			}
		}
	}

	/// <summary>
	/// On a client, the object is destroyed through a Command.
	/// </summary>
	public void DestroyObjectFunc(GameObject _obj)
	{
		if (isServer)
		{
			DestroyObject(_obj);
		}
		else
		{
			CmdDestroyObject(_obj);
		}
	}

	public void DestroyObject(GameObject _obj)
	{
		NetworkServer.Destroy(_obj);
	}

	[Command]
	void CmdDestroyObject(GameObject obj)
	{
		DestroyObject(obj);
	}

	/// <summary>
	/// Piecewise logistic. At 12 it gives 0.5 and at 37 about 0.998. Above 37 it stays near 1 until
	/// it falls to 0.5 at 120. At 0 it gives −0.047 and at −12 it gives −0.5, so backward motion
	/// reverses the torque.
	/// </summary>
	float SpeedMultiplier(float speed)
	{
		float speedControl = 0f;

		if (speed <= 0f)
		{
			speedControl = -1 / (1 + Mathf.Exp(speed / 4f + 3f));
		}
		else if (speed <= 37f)
		{
			speedControl = 1 / (1 + Mathf.Exp(-speed / 4f + 3f));
		}
		else if (speed > 37f)
		{
			speedControl = 1 / (1 + Mathf.Exp(speed / 2f - 60f));
		}
		return speedControl;
	}

	/// <summary>
	/// The score change goes through a Command unless this is already the server.
	/// </summary>
	public void AddScore(int num, NetworkInstanceId id)
	{
		if (isServer)
		{
			ChangeScore(num, id);
		}
		else
		{
			CmdAddScore(num, id);
		}
	}

	[Command]
	void CmdAddScore(int num, NetworkInstanceId id)
	{
		ChangeScore(num, id);
	}

	void ChangeScore(int num, NetworkInstanceId id)
	{
		// Finds the stats entry whose playerID matches id and adds num to its score.
		int index = sC._syncPlayerStats.IndexOf(sC._syncPlayerStats.ToList().Find(x => x.playerID == id));
		scoreLocal = sC._syncPlayerStats[index].score + num;
		// The total is stored in the synced scoreLocal and sent as this controller's stats under
		// sC.netId.
		sC.UpdatePlayerSettings(new ServerController.PlayerStatList()
		{
			playerID = sC.netId,
			isAlive = true,
			eA = true,
			rA = true,
			bA = true,
			wA = true,
			pA = true,
			score = scoreLocal
		});
	}
}
