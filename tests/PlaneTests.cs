using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds the example's scene (its first frame spawns the planes) and steps frames as the host does.
public class PlaneTests
{
	Scene scene = new Scene();
	PlaneController plane => scene.local;

	static void Frames(int count, params KeyCode[] held)
	{
		for (int i = 0; i < count; i++) { Host.Step(held); }
	}

	static float Forward(PlaneController pC) => pC.transform.InverseTransformDirection(pC.rb.velocity).x;

	[Fact]
	public void SpawnPlacesTheLocalPlaneAndRegistersItsStats()
	{
		scene = new Scene(50f);
		Vector3 pos = plane.transform.position;
		Assert.InRange(pos.y, 69.9f, 150f);
		Assert.InRange(pos.x, -1000f, 2000f);
		Assert.InRange(pos.z, -1000f, 2000f);
		Vector3 toCentre = new Vector3(-pos.x, 0f, -pos.z);
		Assert.InRange(Vector3.Magnitude(plane.transform.right - toCentre / Vector3.Magnitude(toCentre)), 0f, 0.05f);
		Assert.InRange(Forward(plane), 29.5f, 30.5f);
		Assert.Contains(plane.sC._syncPlayerStats, s => s.playerID == plane.netId && s.isAlive && s.score == 0);
		Assert.Equal("50", plane.throttleText.text);

		Assert.False(scene.remote.cameraController.GetComponent<Camera>().enabled);
		Assert.False(scene.remote.cameraController.GetComponent<AudioListener>().enabled);
		Assert.Equal("NonLocalPlayer", scene.remote.gameObject.tag);
	}
}
