using UnityEngine;

/// <summary>
/// On the object "NetworkEngine" with the NetworkView that carries every online call, from
/// Multiplayer through Gameplay and GameOver. It keeps the lobby and in-game player counts equal
/// on both peers, and hands every other call to the current section's script.
/// </summary>
[System.Serializable]
public class NetworkEngine : MonoBehaviour
{
	private int playersInLobby;
	private int playersInGame;

	//------------------------------------------
	// Player counts
	//------------------------------------------

	[RPC]
	public virtual void ModifyPlayersInLobby(int value)
	{
		playersInLobby += value;
	}

	[RPC]
	public virtual void SetPlayersInLobby(int value)
	{
		playersInLobby = value;
	}

	[RPC]
	public virtual void ModifyPlayersInGame(int value)
	{
		playersInGame += value;
	}

	public virtual int GetPlayersInLobby()
	{
		return playersInLobby;
	}

	public virtual int GetPlayersInGame()
	{
		return playersInGame;
	}

	/// <summary>
	/// The server counts up from 0 when it starts hosting, so a closed connection clears both
	/// counts.
	/// </summary>
	public virtual void OnDisconnectedFromServer()
	{
		playersInLobby = 0;
		playersInGame = 0;
	}

	//------------------------------------------
	// Sections
	//------------------------------------------

	[RPC]
	public virtual void LoadGame()
	{
		GameObject global = GameObject.Find("Global");
		if (global)
		{
			Global globalScript = global.GetComponent(typeof(Global)) as Global;
			globalScript.setSection("Gameplay");
		}
	}

	/// <summary>
	/// Hands a call to the script of the current section (Gameplay, or GameOver for the opponent's
	/// name); a call that arrives while no section takes it is dropped.
	/// </summary>
	private void ToSection(string method, object value)
	{
		GameObject section = GameObject.FindWithTag("Section");
		if (!section)
		{
			return;
		}
		if (value == null)
		{
			section.SendMessage(method, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			section.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
		}
	}

	//------------------------------------------
	// Gameplay and GameOver: the same-named method
	//------------------------------------------

	[RPC]
	public virtual void NetworkSetOpponentName(string n) => ToSection("NetworkSetOpponentName", n);

	[RPC]
	public virtual void NetworkSetOpponentStats(string stats) => ToSection("NetworkSetOpponentStats", stats);

	[RPC]
	public virtual void NetworkSetGameLoaded() => ToSection("NetworkSetGameLoaded", null);

	[RPC]
	public virtual void NetworkBuildWorld(string world) => ToSection("NetworkBuildWorld", world);

	[RPC]
	public virtual void NetworkSwitchSides() => ToSection("NetworkSwitchSides", null);

	[RPC]
	public virtual void NetworkSetWind(float value) => ToSection("NetworkSetWind", value);

	[RPC]
	public virtual void NetworkPlaceTroops() => ToSection("NetworkPlaceTroops", null);

	[RPC]
	public virtual void NetworkPlaceTank() => ToSection("NetworkPlaceTank", null);

	[RPC]
	public virtual void NetworkPlaceBarricade(string networkBarricade) => ToSection("NetworkPlaceBarricade", networkBarricade);

	[RPC]
	public virtual void NetworkPlaceMissle(string networkMissle) => ToSection("NetworkPlaceMissle", networkMissle);

	[RPC]
	public virtual void NetworkDamageTroop(string networkTroop) => ToSection("NetworkDamageTroop", networkTroop);

	[RPC]
	public virtual void NetworkDamageTank(string networkTank) => ToSection("NetworkDamageTank", networkTank);

	[RPC]
	public virtual void NetworkDamageBarricade(string networkBarricade) => ToSection("NetworkDamageBarricade", networkBarricade);

	[RPC]
	public virtual void NetworkDamageBase(string networkBase) => ToSection("NetworkDamageBase", networkBase);

	[RPC]
	public virtual void NetworkUseDefense(string defense) => ToSection("NetworkUseDefense", defense);

	[RPC]
	public virtual void NetworkOnClickBtnSkipDefense() => ToSection("NetworkOnClickBtnSkipDefense", null);

	//------------------------------------------
	// Gameplay: the methods that local games call directly
	//------------------------------------------

	[RPC]
	public virtual void NetworkCancelCanSurgicalStrikeFreedonia() => ToSection("CancelCanSurgicalStrikeFreedonia", null);

	[RPC]
	public virtual void NetworkCancelCanSurgicalStrikeSylvania() => ToSection("CancelCanSurgicalStrikeSylvania", null);

	[RPC]
	public virtual void NetworkModifyMissleAccuracy(string modifier) => ToSection("ModifyMissleAccuracy", modifier);

	[RPC]
	public virtual void NetworkModifyMissleToBaseCount(string modifier) => ToSection("ModifyMissleToBaseCount", modifier);

	[RPC]
	public virtual void NetworkShowBlitzBonus(string bonus) => ToSection("ShowBlitzBonus", bonus);

	[RPC]
	public virtual void NetworkShowMissleHitBaseBonus(string bonus) => ToSection("ShowMissleHitBaseBonus", bonus);

	[RPC]
	public virtual void NetworkShowMassDestructionBonus(string bonus) => ToSection("ShowMassDestructionBonus", bonus);

	[RPC]
	public virtual void NetworkShowCanOpenerBonus(string bonus) => ToSection("ShowCanOpenerBonus", bonus);

	[RPC]
	public virtual void NetworkEndGameBySurrender(string @base) => ToSection("EndGameBySurrender", @base);
}
