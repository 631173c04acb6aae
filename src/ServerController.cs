/*
 * Stores one stats entry per player; UpdatePlayerSettings writes it directly on the server or
 * through the command from a client, and both paths store it through SetPlayerSettings.
 */
using UnityEngine.Networking;

public class ServerController : NetworkBehaviour
{
	public struct PlayerStatList
	{
		public NetworkInstanceId playerID;
		public bool isAlive;
		public bool eA;
		public bool rA;
		public bool bA;
		public bool wA;
		public bool pA;
		public int score;
	}

	public SyncListStruct<PlayerStatList> _syncPlayerStats = new SyncListStruct<PlayerStatList>();

	public void UpdatePlayerSettings(PlayerStatList stats)
	{
		if (isServer)
		{
			SetPlayerSettings(stats);
		}
		else
		{
			CmdUpdatePlayerSettings(stats);
		}
	}

	[Command]
	void CmdUpdatePlayerSettings(PlayerStatList stats)
	{
		SetPlayerSettings(stats);
	}

	// Replaces the entry with the same playerID, or adds one.
	void SetPlayerSettings(PlayerStatList stats)
	{
		// Entries match by playerID alone, so every other field of an old entry is overwritten.
		int index = _syncPlayerStats.FindIndex(x => x.playerID == stats.playerID);
		if (index < 0) { _syncPlayerStats.Add(stats); }
		else { _syncPlayerStats[index] = stats; }
	}
}
