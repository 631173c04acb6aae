using System.Linq;
using UnityEngine;

public class CameraController : MonoBehaviour
{
	public bool isCrashed;
	public GameObject plane;

	// Follows the plane from a short way behind and above, looking along its nose (its x axis).
	void LateUpdate()
	{
		transform.position = plane.transform.position + plane.transform.TransformDirection(-20f, 5f, 0f);
		// Turning 90 degrees about y points the camera's z axis along the plane's x axis.
		transform.rotation = plane.transform.rotation * Quaternion.Euler(new Vector3(0f, 90f, 0f));
	}

	public Terrain GetClosestCurrentTerrain(Vector3 pos)
	{
		// Picks the terrain whose centre is nearest in x and z, ignoring height. For the scene's
		// terrain the centre is (500, 500). First() throws when no terrain is active.
		return Terrain.activeTerrains.OrderBy(t => Vector3.Magnitude(t.transform.position + new Vector3(t.terrainData.size.x / 2f, 0f, t.terrainData.size.z / 2f) - new Vector3(pos.x, t.transform.position.y, pos.z))).First();
	}
}
