/*
 * Networked behaviour holding the target's Rigidbody, which the scene assigns.
 */
using UnityEngine;
using UnityEngine.Networking;

public class NetworkTargetController : NetworkBehaviour
{
	public Rigidbody rb;
}
