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
	/// Null while no Gameplay section is loaded; a call that arrives then is dropped.
	/// </summary>
	private Gameplay GetGameplay()
	{
		GameObject section = GameObject.FindWithTag("Section");
		if (!section)
		{
			return null;
		}
		return section.GetComponent(typeof(Gameplay)) as Gameplay;
	}

	private GameOver GetGameOver()
	{
		GameObject section = GameObject.FindWithTag("Section");
		if (!section)
		{
			return null;
		}
		return section.GetComponent(typeof(GameOver)) as GameOver;
	}

	//------------------------------------------
	// Gameplay and GameOver
	//------------------------------------------

	[RPC]
	public virtual void NetworkSetOpponentName(string n)
	{
		Gameplay gameplay = GetGameplay();
		if (gameplay)
		{
			gameplay.NetworkSetOpponentName(n);
			return;
		}

		GameOver gameOver = GetGameOver();
		if (gameOver)
		{
			gameOver.NetworkSetOpponentName(n);
		}
	}

	//------------------------------------------
	// Gameplay
	//------------------------------------------

	[RPC]
	public virtual void NetworkSetOpponentStats(string stats)
	{
		Gameplay gameplay = GetGameplay();
		if (gameplay) gameplay.NetworkSetOpponentStats(stats);
	}

	[RPC]
	public virtual void NetworkSetGameLoaded()
	{
		Gameplay gameplay = GetGameplay();
		if (gameplay) gameplay.NetworkSetGameLoaded();
	}

	[RPC]
	public virtual void NetworkBuildWorld(string world)
	{
		Gameplay gameplay = GetGameplay();
		if (gameplay) gameplay.NetworkBuildWorld(world);
	}

	[RPC]
	public virtual void NetworkSwitchSides()
	{
		Gameplay gameplay = GetGameplay();
		if (gameplay) gameplay.NetworkSwitchSides();
	}

	[RPC]
	public virtual void NetworkSetWind(float value)
	{
		Gameplay gameplay = GetGameplay();
		if (gameplay) gameplay.NetworkSetWind(value);
	}

	[RPC]
	public virtual void NetworkPlaceTroops()
	{
		Gameplay gameplay = GetGameplay();
		if (gameplay) gameplay.NetworkPlaceTroops();
	}

	[RPC]
	public virtual void NetworkPlaceTank()
	{
		Gameplay gameplay = GetGameplay();
		if (gameplay) gameplay.NetworkPlaceTank();
	}

	[RPC]
	public virtual void NetworkPlaceBarricade(string networkBarricade)
	{
		Gameplay gameplay = GetGameplay();
		if (gameplay) gameplay.NetworkPlaceBarricade(networkBarricade);
	}

	[RPC]
	public virtual void NetworkPlaceMissle(string networkMissle)
	{
		Gameplay gameplay = GetGameplay();
		if (gameplay) gameplay.NetworkPlaceMissle(networkMissle);
	}

	[RPC]
	public virtual void NetworkDamageTroop(string networkTroop)
	{
		Gameplay gameplay = GetGameplay();
		if (gameplay) gameplay.NetworkDamageTroop(networkTroop);
	}

	[RPC]
	public virtual void NetworkDamageTank(string networkTank)
	{
		Gameplay gameplay = GetGameplay();
		if (gameplay) gameplay.NetworkDamageTank(networkTank);
	}

	[RPC]
	public virtual void NetworkDamageBarricade(string networkBarricade)
	{
		Gameplay gameplay = GetGameplay();
		if (gameplay) gameplay.NetworkDamageBarricade(networkBarricade);
	}

	[RPC]
	public virtual void NetworkDamageBase(string networkBase)
	{
		Gameplay gameplay = GetGameplay();
		if (gameplay) gameplay.NetworkDamageBase(networkBase);
	}

	[RPC]
	public virtual void NetworkUseDefense(string defense)
	{
		Gameplay gameplay = GetGameplay();
		if (gameplay) gameplay.NetworkUseDefense(defense);
	}

	[RPC]
	public virtual void NetworkOnClickBtnSkipDefense()
	{
		Gameplay gameplay = GetGameplay();
		if (gameplay) gameplay.NetworkOnClickBtnSkipDefense();
	}

	// The calls below reach the Gameplay methods that local games call directly.

	[RPC]
	public virtual void NetworkCancelCanSurgicalStrikeFreedonia()
	{
		Gameplay gameplay = GetGameplay();
		if (gameplay) gameplay.CancelCanSurgicalStrikeFreedonia();
	}

	[RPC]
	public virtual void NetworkCancelCanSurgicalStrikeSylvania()
	{
		Gameplay gameplay = GetGameplay();
		if (gameplay) gameplay.CancelCanSurgicalStrikeSylvania();
	}

	[RPC]
	public virtual void NetworkModifyMissleAccuracy(string modifier)
	{
		Gameplay gameplay = GetGameplay();
		if (gameplay) gameplay.ModifyMissleAccuracy(modifier);
	}

	[RPC]
	public virtual void NetworkModifyMissleToBaseCount(string modifier)
	{
		Gameplay gameplay = GetGameplay();
		if (gameplay) gameplay.ModifyMissleToBaseCount(modifier);
	}

	[RPC]
	public virtual void NetworkShowBlitzBonus(string bonus)
	{
		Gameplay gameplay = GetGameplay();
		if (gameplay) gameplay.ShowBlitzBonus(bonus);
	}

	[RPC]
	public virtual void NetworkShowMissleHitBaseBonus(string bonus)
	{
		Gameplay gameplay = GetGameplay();
		if (gameplay) gameplay.ShowMissleHitBaseBonus(bonus);
	}

	[RPC]
	public virtual void NetworkShowMassDestructionBonus(string bonus)
	{
		Gameplay gameplay = GetGameplay();
		if (gameplay) gameplay.ShowMassDestructionBonus(bonus);
	}

	[RPC]
	public virtual void NetworkShowCanOpenerBonus(string bonus)
	{
		Gameplay gameplay = GetGameplay();
		if (gameplay) gameplay.ShowCanOpenerBonus(bonus);
	}

	[RPC]
	public virtual void NetworkEndGameBySurrender(string @base)
	{
		Gameplay gameplay = GetGameplay();
		if (gameplay) gameplay.EndGameBySurrender(@base);
	}
}
