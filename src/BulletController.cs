using UnityEngine;
using UnityEngine.Networking;

public class BulletController : NetworkBehaviour
{
	public PlaneController planeController;
	public NetworkInstanceId senderID;
	public Vector3 position;
	public Vector3 rotation;

	Vector3 velocity;

	// Takes its place under the plane that fired it, leaves the plane, and flies on 1000 faster than it.
	void Start()
	{
		// These are set while the bullet is still under the plane, so they are relative to it.
		// Unparenting keeps the world pose.
		transform.localPosition = position;
		transform.localEulerAngles = rotation;
		transform.parent = null;
		// Fixed once. Nothing else changes this velocity afterwards.
		velocity = planeController.rb.velocity + transform.right * 1000f;
	}

	void FixedUpdate()
	{
		transform.position += velocity * Time.fixedDeltaTime;
	}
}
