/*
 * Flags whether a plane part is still attached; it starts attached.
 */
using UnityEngine;

public class PlaneCollisionController : MonoBehaviour
{
	public bool isAttached = true;
}
