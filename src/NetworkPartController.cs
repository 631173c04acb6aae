/*
 * Links a broken-off part back to its plane and that plane's netId.
 */
using UnityEngine.Networking;

public class NetworkPartController : NetworkBehaviour
{
	public NetworkInstanceId parentNetID;
	public PlaneController planeController;
}
