/*
 * Checks the plane's behaviour in the example's scene: where it spawns and which terrain it picks,
 * the controls and crash lock, throttle and flight, HUD colours, guns, markers, respawn, parts
 * breaking off, destroying objects and scoring. The tests run one at a time because the stubs hold
 * objects, input and time in static state that every test shares.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds the example's scene (its first frame spawns the planes) and steps frames as the host does.
public class PlaneTests
{
	/// <summary>
	/// xUnit makes a new instance for each test, so every test starts from a fresh scene.
	/// </summary>
	Scene scene = new Scene();
	PlaneController plane => scene.local;

	static void Frames(int count, params KeyCode[] held)
	{
		for (int i = 0; i < count; i++) { Host.Step(held); }
	}

	/// <summary>
	/// Speed along the nose: the velocity in the plane's own axes, where x is the nose.
	/// </summary>
	static float Forward(PlaneController pC) => pC.transform.InverseTransformDirection(pC.rb.velocity).x;

	[Fact]
	public void SpawnPlacesTheLocalPlaneAndRegistersItsStats()
	{
		scene = new Scene(50f);
		Vector3 pos = plane.transform.position;
		// With the terrain at 50, the plane must start at least 19.9 above it and inside the
		// terrain's x and z span.
		Assert.InRange(pos.y, 69.9f, 150f);
		Assert.InRange(pos.x, -1000f, 2000f);
		Assert.InRange(pos.z, -1000f, 2000f);
		Vector3 toCentre = new Vector3(-pos.x, 0f, -pos.z);
		// The nose must point nearly level towards the world origin: its difference from that unit
		// vector is at most 0.05.
		Assert.InRange(Vector3.Magnitude(plane.transform.right - toCentre / Vector3.Magnitude(toCentre)), 0f, 0.05f);
		Assert.InRange(Forward(plane), 29.5f, 30.5f);
		Assert.Contains(plane.sC._syncPlayerStats, s => s.playerID == plane.netId && s.isAlive && s.score == 0);
		Assert.Equal("50", plane.throttleText.text);

		Assert.False(scene.remote.cameraController.GetComponent<Camera>().enabled);
		Assert.False(scene.remote.cameraController.GetComponent<AudioListener>().enabled);
		Assert.Equal("NonLocalPlayer", scene.remote.gameObject.tag);
	}

	[Fact]
	public void SpawnTakesTheClosestTerrain()
	{
		Terrain far = new GameObject().AddComponent<Terrain>();
		far.terrainData = new TerrainData { size = new Vector3(100f, 100f, 100f) };
		far.transform.position = new Vector3(5000f, 0f, 5000f);
		// The far terrain's centre is (5050, 5050), about 212 from this point against about 6222
		// for the scene terrain's (500, 500); from (2000, 2000) the distances are about 4313 and
		// 2121.
		Assert.Same(far, plane.cameraController.GetClosestCurrentTerrain(new Vector3(4900f, 0f, 4900f)));
		Assert.Same(scene.terrain, plane.cameraController.GetClosestCurrentTerrain(new Vector3(2000f, 0f, 2000f)));
	}

	[Fact]
	public void ControlsMoveTheThrottleAndSurfacesUnlessCrashed()
	{
		// From the starting 50, six held frames read 60; eight press-and-release pairs then end at
		// 100, and eleven more end at 0.
		Frames(6, KeyCode.UpArrow);
		Assert.Equal("60", plane.throttleText.text);
		for (int i = 0; i < 8; i++) { Host.Step(KeyCode.UpArrow); Host.Step(); }
		Assert.Equal("100", plane.throttleText.text);
		for (int i = 0; i < 11; i++) { Host.Step(KeyCode.DownArrow); Host.Step(); }
		Assert.Equal("0", plane.throttleText.text);

		// Holding W, A and Q shows the down, left and left meshes and dips the nose; one frame of
		// S, D and E shows the opposite meshes, and a frame with no keys the neutral ones.
		Frames(20, KeyCode.W, KeyCode.A, KeyCode.Q);
		Assert.Equal(new[] { plane.elDown, plane.wLeft, plane.rLeft }, new[] { plane.eL.mesh, plane.wing.mesh, plane.rudder.mesh });
		Assert.True(plane.transform.right.y < 0f);
		Frames(1, KeyCode.S, KeyCode.D, KeyCode.E);
		Assert.Equal(new[] { plane.elUp, plane.wRight, plane.rRight }, new[] { plane.eL.mesh, plane.wing.mesh, plane.rudder.mesh });
		Host.Step();
		Assert.Equal(new[] { plane.elNeutral, plane.wNeutral, plane.rNeutral }, new[] { plane.eL.mesh, plane.wing.mesh, plane.rudder.mesh });

		plane.cameraController.isCrashed = true;
		Frames(1, KeyCode.UpArrow, KeyCode.W);
		// Throttle is already 0, so this checks that UpArrow does not raise it while crashed; W
		// leaves the elevator neutral.
		Assert.Equal(0, plane.throttle);
		Assert.Same(plane.elNeutral, plane.eL.mesh);

		plane.cameraController.isCrashed = false;
		Quaternion spin = plane.propellorTR.rotation;
		Host.Step();
		Assert.NotEqual(spin, plane.propellorTR.rotation);
		plane.propellorTR.parent = null;
		spin = plane.propellorTR.rotation;
		Host.Step();
		Assert.Equal((null, spin), (plane.propellorTR.parent, plane.propellorTR.rotation));
	}

	[Fact]
	public void MoreThrottleFliesFaster()
	{
		plane.throttle = 100;
		Frames(100);
		float fast = Forward(plane);
		scene = new Scene();
		plane.throttle = 0;
		Frames(100);
		Assert.True(fast > Forward(plane) + 1f);
	}

	[Fact]
	public void LostWingOrRudderAndStallTurnThePlane()
	{
		Vector3 nose = plane.transform.right;
		Frames(20);
		Assert.Equal(nose, plane.transform.right);
		plane.wingGone = true;
		Frames(20);
		Assert.True(plane.transform.right.y < nose.y);

		scene = new Scene();
		nose = plane.transform.right;
		plane.rudderGone = true;
		Frames(20);
		Assert.NotEqual(nose, plane.transform.right);

		scene = new Scene();
		// Stopped dead, the plane must pitch its nose down within five frames.
		plane.rb.velocity = Vector3.zero;
		Frames(5);
		Assert.True(plane.transform.right.y < 0f);
	}

	[Fact]
	public void HudShowsSpeedAndAltitudeWithTheirColours()
	{
		// Altitude reads white at 300, yellow at 520 and red at 560; speed reads red at 10, yellow
		// at 18 and 90, and white at 50.
		foreach ((float altitude, float speed, Color altitudeColor, Color speedColor) in new[] {
			(300f, 10f, Color.white, Color.red), (520f, 18f, Color.yellow, Color.yellow), (560f, 50f, Color.red, Color.white), (300f, 90f, Color.white, Color.yellow) })
		{
			// With the terrain at 0, the y set here is also the height above it.
			plane.transform.position = new Vector3(0f, altitude, 0f);
			plane.rb.velocity = plane.transform.right * speed;
			Host.Step();
			Assert.Equal((speed.ToString(), speedColor), (plane.speedText.text, plane.speedText.color));
			Assert.Equal((altitude.ToString(), altitudeColor), (plane.altitudeText.text, plane.altitudeText.color));
		}
	}

	[Fact]
	public void GunsFireVolleysFromTheNoseUntilReleased()
	{
		Frames(10, KeyCode.Space);
		Frames(11);
		BulletController[] bullets = Object.FindObjectsOfType<BulletController>();
		Assert.Equal(8, bullets.Length);
		Assert.All(bullets, b => Assert.Equal((plane, plane.netId, (Transform)null), (b.planeController, b.senderID, b.transform.parent)));
		// At 1000 faster than the plane and 0.02 s a frame, a bullet gains about 20 a frame, so
		// 300 to 450 ahead means roughly 15 to 22 frames of flight.
		Assert.All(bullets, b => Assert.InRange(plane.transform.InverseTransformPoint(b.transform.position).x, 300f, 450f));
		Frames(1, KeyCode.Mouse1);
		Frames(10);
		Assert.Equal(12, Object.FindObjectsOfType<BulletController>().Length);
	}

	[Fact]
	public void MarkersShowOtherPlayersInViewAndGoWithThem()
	{
		int Shown() => Object.FindObjectsOfType<Image>().Count(i => i.sprite == plane.markerImg || i.sprite == plane.shootMarkerImg);
		Host.Step();
		Image[] markers = Object.FindObjectsOfType<Image>();
		// 4 images show with the remote ahead; a dead remote, and one 300 behind the nose, each
		// leave 2.
		Assert.Equal(4, Shown());
		scene.remote.isAlive = false;
		Host.Step();
		Assert.Equal(2, Shown());
		scene.remote.isAlive = true;
		scene.remote.transform.position = plane.transform.position - plane.transform.right * 300f;
		Host.Step();
		Assert.Equal(2, Shown());
		Object.Destroy(scene.remote.gameObject);
		Host.Step();
		Assert.Equal(2, markers.Count(m => m.gameObject));
	}

	[Fact]
	public void RespawnResetsThePlaneAndKeepsItsScore()
	{
		plane.AddScore(1, plane.netId);
		plane.rollMult = plane.pitchOffset = plane.rollOffset = plane.rb.mass = 9f;
		plane.wingGone = plane.rudderGone = plane.rb.isKinematic = true;
		plane.wing.gameObject.layer = 0;
		plane.wing.GetComponent<PlaneCollisionController>().isAttached = false;
		Vector3 before = plane.transform.position;
		plane.Respawn();
		Assert.Equal((3f, 0f, 0f, 1.5f, false, false, false), (plane.rollMult, plane.pitchOffset, plane.rollOffset, plane.rb.mass, plane.wingGone, plane.rudderGone, plane.rb.isKinematic));
		Assert.NotEqual(before, plane.transform.position);
		Assert.Equal(30f, Forward(plane), 3);
		Assert.All(plane.planeObjects, o => Assert.True(o.layer == 8 && o.GetComponent<PlaneCollisionController>().isAttached));
		Assert.Equal(1, Assert.Single(plane.sC._syncPlayerStats).score);
	}

	[Fact]
	public void BrokenOffPartKeepsThePlaneVelocityAndTheBodyTakesTheCamera()
	{
		Vector3 pos = new Vector3(1f, 2f, 3f);
		plane.rb.angularVelocity = new Vector3(0f, 1f, 0f);
		plane.CmdSpawnObjects("Wing", pos, plane.transform.rotation, false, plane.gameObject);
		NetworkPartController wing = Assert.Single(Object.FindObjectsOfType<NetworkPartController>());
		Rigidbody rb = wing.GetComponent<Rigidbody>();
		// The clone sits where asked and takes the plane's velocity and spin; the camera stays on
		// the plane for a part that is not the body.
		Assert.Equal(("Wing(Clone)", pos, plane.rb.velocity, plane.rb.angularVelocity), (wing.gameObject.name, wing.transform.position, rb.velocity, rb.angularVelocity));
		Assert.Equal((plane, plane.netId), (wing.planeController, wing.parentNetID));
		Assert.NotEqual(default, wing.netId);
		Assert.Same(plane.gameObject, plane.cameraController.plane);

		plane.CmdSpawnObjects("Body", pos, plane.transform.rotation, true, plane.gameObject);
		GameObject body = plane.cameraController.plane;
		Assert.Equal("Body(Clone)", body.name);
		Host.Step();
		// The camera follows the body clone at (-20, 5, 0) in its axes, a distance of about 20.62.
		Assert.Equal(20.6f, Vector3.Magnitude(plane.cameraController.transform.position - body.transform.position), 1);
	}

	[Fact]
	public void DestroyObjectFuncDestroysOnTheServerAndFromAClient()
	{
		plane.DestroyObjectFunc(scene.target);
		Assert.False(scene.target);
		Assert.DoesNotContain(scene.target, GameObject.FindGameObjectsWithTag("NonLocalPlayer"));
		// As a non-server, destroying the remote must still remove the last NonLocalPlayer object.
		plane.isServer = false;
		plane.DestroyObjectFunc(scene.remote.gameObject);
		Assert.Empty(GameObject.FindGameObjectsWithTag("NonLocalPlayer"));
	}

	[Fact]
	public void AddScoreCountsEveryHitOnTheServerAndFromAClient()
	{
		plane.AddScore(1, plane.netId);
		// With both server flags off, the second hit takes the client path; a netId with no entry
		// throws.
		plane.isServer = plane.sC.isServer = false;
		plane.AddScore(1, plane.netId);
		Host.Step();
		Assert.Equal(2, Assert.Single(plane.sC._syncPlayerStats).score);
		Assert.Equal("2", plane.scoreText.text);
		Assert.Throws<System.ArgumentOutOfRangeException>(() => plane.AddScore(1, new NetworkInstanceId(999)));
	}
}
