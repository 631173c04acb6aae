// Stand-in for the Unity engine's UI and UNET networking, which do not run here. No network: one process, as Unity's host mode, where a [Command] is a plain call.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text;
		public Color color;
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
	}
}

namespace UnityEngine.Networking
{
	public class NetworkBehaviour : MonoBehaviour
	{
		public bool isLocalPlayer;
		public bool isServer;
		public NetworkInstanceId netId;
	}

	public record struct NetworkInstanceId(uint Value);

	public static class NetworkServer
	{
		static uint lastId;

		// Every NetworkBehaviour of the object takes the object's new netId; spawned on the host, they are on the server.
		public static void Spawn(GameObject obj)
		{
			lastId++;
			foreach (NetworkBehaviour b in obj.components.OfType<NetworkBehaviour>())
			{
				b.netId = new NetworkInstanceId(lastId);
				b.isServer = true;
			}
		}

		/// <summary>
		/// The player is ignored here. Unity gives that player's client authority.
		/// </summary>
		public static void SpawnWithClientAuthority(GameObject obj, GameObject player) => Spawn(obj);
		public static void Destroy(GameObject obj) => Object.Destroy(obj);
	}

	public class CommandAttribute : System.Attribute { }
	public class SyncVarAttribute : System.Attribute { }
	public class SyncListStruct<T> : List<T> where T : struct { }
}
