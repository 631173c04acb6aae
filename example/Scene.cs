// What Unity's scene and prefabs hold: a terrain, the local plane, a remote plane ahead of it and a target, spawned as host.
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class Scene
{
	public Terrain terrain;
	public PlaneController local;
	public PlaneController remote;
	public GameObject target;

	public Scene(float terrainHeight = 0f)
	{
		// Destroys the active objects of any earlier scene, held in the stubs' static list, so its
		// planes, parts and bullets take no part in later frames.
		foreach (Transform t in Object.FindObjectsOfType<Transform>()) { Object.Destroy(t.gameObject); }
		terrain = new GameObject().AddComponent<Terrain>();
		// Spanning 3000 from -1000, the terrain covers x and z from -1000 to 2000 and is centred
		// at (500, 500).
		terrain.terrainData = new TerrainData { size = new Vector3(3000f, 600f, 3000f) };
		terrain.transform.position = new Vector3(-1000f, 0f, -1000f);
		terrain.height = terrainHeight;

		local = Plane(true);
		remote = Plane(false);
		// The host's physics step skips kinematic bodies, so the remote plane stays where it is
		// put below.
		remote.rb.isKinematic = true;
		target = new GameObject { tag = "NonLocalPlayer" };
		target.AddComponent<NetworkTargetController>().rb = target.AddComponent<Rigidbody>();
		target.GetComponent<Rigidbody>().isKinematic = true;
		// Each spawn takes a fresh netId and marks the object's network behaviours as on the
		// server, since this process is the host.
		NetworkServer.Spawn(local.gameObject);
		NetworkServer.Spawn(remote.gameObject);
		NetworkServer.Spawn(target);

		// The other two are placed only after this first frame, from wherever it left the local
		// plane: the remote 300 along its nose, and the target 400 ahead, 20 up and 30 along its z
		// axis.
		Host.Step();
		remote.transform.position = local.transform.position + local.transform.TransformDirection(300f, 0f, 0f);
		remote.transform.rotation = local.transform.rotation;
		target.transform.position = local.transform.position + local.transform.TransformDirection(400f, 20f, 30f);
	}

	static PlaneController Plane(bool isLocalPlayer)
	{
		GameObject plane = new GameObject { name = "Plane" };
		PlaneController pC = plane.AddComponent<PlaneController>();
		pC.isLocalPlayer = isLocalPlayer;
		pC.rb = plane.AddComponent<Rigidbody>();
		pC.rb.mass = 1.5f;
		pC.rb.angularDrag = 1f;
		plane.AddComponent<ServerController>();

		pC.body = Part(plane, "Body");
		pC.rudder = Part(plane, "Rudder");
		pC.wing = Part(plane, "Wing");
		pC.propellorTR = Part(plane, "Propellor").transform;
		pC.eL = Part(plane, "Elevator");

		GameObject cam = Child(plane.transform);
		cam.AddComponent<Camera>();
		cam.AddComponent<AudioListener>();
		pC.cameraController = cam.AddComponent<CameraController>();
		pC.cameraController.plane = plane;

		pC.parentPanel = Child(plane.transform);
		pC.parentPanel.GetComponent<RectTransform>().rect = new Rect(0f, 0f, 1920f, 1080f);
		pC.cursor = Child(pC.parentPanel.transform).GetComponent<RectTransform>();
		pC.speedText = HudText(pC.parentPanel);
		pC.throttleText = HudText(pC.parentPanel);
		pC.altitudeText = HudText(pC.parentPanel);
		pC.scoreText = HudText(pC.parentPanel);

		// The meshes and sprites are blank placeholders, named after the fields that hold them.
		foreach (var field in typeof(PlaneController).GetFields())
		{
			// GetFields lists only public fields, so a private Mesh or Sprite field stays null.
			if (field.FieldType == typeof(Mesh)) { field.SetValue(pC, new Mesh { name = field.Name }); }
			if (field.FieldType == typeof(Sprite)) { field.SetValue(pC, new Sprite { name = field.Name }); }
		}

		pC.netBody = Prefab<NetworkPartController>("Body");
		pC.netRudder = Prefab<NetworkPartController>("Rudder");
		pC.netWing = Prefab<NetworkPartController>("Wing");
		pC.netProp = Prefab<NetworkPartController>("Propellor");
		pC.netEl = Prefab<NetworkPartController>("Elevator");
		pC.netBullet = Prefab<BulletController>("Bullet");
		return pC;
	}

	static GameObject Child(Transform parent)
	{
		GameObject obj = new GameObject();
		obj.transform.parent = parent;
		return obj;
	}

	static MeshFilter Part(GameObject plane, string name)
	{
		GameObject part = Child(plane.transform);
		part.name = name;
		// The tests expect Respawn to put every part back on this layer.
		part.layer = 8;
		part.AddComponent<PlaneCollisionController>();
		return part.AddComponent<MeshFilter>();
	}

	static Text HudText(GameObject panel)
	{
		Text text = Child(panel.transform).AddComponent<Text>();
		text.color = Color.white;
		return text;
	}

	// Prefabs are assets outside the scene: kept inactive, their clones are active.
	static GameObject Prefab<T>(string name) where T : Component, new()
	{
		GameObject prefab = new GameObject { name = name };
		prefab.AddComponent<T>();
		// Only part prefabs get a Rigidbody, which their clones copy; bullets have none and move
		// in their own FixedUpdate instead of the physics step.
		if (prefab.GetComponent<NetworkPartController>()) { prefab.AddComponent<Rigidbody>(); }
		// While inactive, the prefab is never returned by FindObjectsOfType, so the host runs none
		// of its methods and the counts of parts and bullets see only clones.
		prefab.SetActive(false);
		return prefab;
	}
}
