/*
 * Runs the game-over screen. It moves its Menu and Illustration children left on screens taller
 * than 2:3, starts menu music if none is playing, fills the Score1 and Score2 panels with names
 * and scores (higher score first) and turns button clicks into section changes. Outside
 * multiplayer the panels are filled directly from Awake. In multiplayer, Awake sends a
 * players-in-game decrement to every peer, Update sends this player's name once the count reads 0,
 * and the opponent's NetworkSetOpponentName call fills the panels and calls Init. Connection
 * losses before Init only set connectionInterrupted; Start or Update then finish the screen and
 * open the popup.
 */
using UnityEngine;
using System.Collections;
[System.Serializable]
public class GameOver : MonoBehaviour
{	
	public GameObject musicMenusPrefab;
	private GameObject global;
	private Global globalScript;
	private AudioManager audioManager;
	private GameObject menu;
	private string selected = string.Empty;
	private int gameMode;
	private bool gameLoaded;
	private bool gameStarted;
	private NetworkEngine networkEngine;
	private bool connectionInterrupted;
	void Awake()
	{
		// Screens wider than 2:3 are clamped to 0.6666667, so they get no shift.
		float aspect = (float)Screen.height / Screen.width;
		if (!(aspect >= 0.6666667F))
		{
			aspect = 0.6666667F;
		}
		float gap = 0;
		if (!(aspect <= 0.6666667F))
		{
			gap = 1 - 0.6666667F / aspect;
		}
		// Example: a 768 by 1024 screen gives aspect 0.75, gap 1 - 0.6666667 / 0.75 ≈ 0.111 and
		// gapC 64, so Menu and Illustration move 64 units left. When height / width is 0.6666667
		// or less, gap stays 0 and nothing moves.
		int gapC = (int)(gap * 1152 / 2);
		foreach (Transform child in transform)
		{
			string name = child.gameObject.name;
			if (name == "Menu")
			{
				menu = child.gameObject;
				Vector3 mV = menu.transform.localPosition;
				mV.x = menu.transform.localPosition.x - gapC;
				menu.transform.localPosition = mV;
			}
			else if (name == "Illustration")
			{
				Vector3 iV = child.gameObject.transform.localPosition;
				iV.x = child.gameObject.transform.localPosition.x - gapC;
				child.gameObject.transform.localPosition = iV;
			}
		}
		global = GameObject.Find("Global");
		if (global)
		{
			globalScript = (Global)global.GetComponent(typeof(Global)) as Global;
		}
		audioManager = (AudioManager)GetComponent(typeof(AudioManager)) as AudioManager;
		GameObject musicMenus = GameObject.Find("MusicMenus");
		if (!musicMenus)
		{
			// Music is created only when no MusicMenus object exists, so a track already playing
			// from an earlier screen carries on.
			musicMenus = (GameObject)Instantiate(musicMenusPrefab);
			musicMenus.name = "MusicMenus";
			audioManager.UpdateVolumeOnMusic(musicMenus);
			musicMenus.audio.Play();
		}
		gameMode = PlayerPrefs.GetInt("gameMode");
		if (gameMode == GameMode.Multiplayer)
		{
			networkEngine = (NetworkEngine)GameObject.Find("NetworkEngine").GetComponent(typeof(NetworkEngine)) as NetworkEngine;
			// RPCMode.All includes this peer. Update waits for GetPlayersInGame to return 0 before
			// sending this player's name.
			networkEngine.networkView.RPC("ModifyPlayersInGame", RPCMode.All, -1);
		}
		else
		{
			gameLoaded = true;
			// Fills the panels at once. The mode branches below ignore the empty name.
			NetworkSetOpponentName(string.Empty);
		}
	}
	void Start()
	{
		// Covers an interruption that arrived between Awake and Start, when
		// OnConnectionInterruption only set the flag. Marking the screen started lets the replayed
		// call open the popup.
		if (connectionInterrupted)
		{
			gameLoaded = true;
			gameStarted = true;
			GameObject loadingScreen = GameObject.Find("LoadingScreen");
			if (loadingScreen)
			{
				Destroy(loadingScreen);
				System.GC.Collect();
				Resources.UnloadUnusedAssets();
			}
			OnFinalFailedToConnect();
		}
	}
	public virtual void Init()
	{
		GameObject loadingScreen = GameObject.Find("LoadingScreen");
		if (loadingScreen)
		{
			Destroy(loadingScreen);
			System.GC.Collect();
			Resources.UnloadUnusedAssets();
		}
		gameStarted = true;
	}
	void Update()
	{
		// While paused, neither the interruption nor the player count is checked.
		if (Time.timeScale == 0)
		{
			return;
		}
		if (!gameStarted && gameMode == GameMode.Multiplayer)
		{
			if (connectionInterrupted)
			{
				gameLoaded = true;
				gameStarted = true;
				GameObject loadingScreen = GameObject.Find("LoadingScreen");
				if (loadingScreen)
				{
					Destroy(loadingScreen);
					System.GC.Collect();
					Resources.UnloadUnusedAssets();
				}
				OnFinalFailedToConnect();
			}
			else if (!gameLoaded && networkEngine.GetPlayersInGame() == 0)
			{
				gameLoaded = true;
				networkEngine.networkView.RPC("NetworkSetOpponentName", RPCMode.Others, PlayerPrefs.GetString("PlayerName"));
			}
		}
	}
	public virtual void NetworkSetOpponentName(string n)
	{
		int scoreFreedonia = PlayerPrefs.GetInt("scoreFreedonia");
		int scoreSylvania = PlayerPrefs.GetInt("scoreSylvania");
		string nameFreedonia = null;
		string nameSylvania = null;
		// Modes 0 and 3 pair the player with the fixed name HAL, mode 1 with PLAYER 2.
		if (gameMode == 0 || gameMode == 3)
		{
			nameFreedonia = PlayerPrefs.GetString("PlayerName");
			nameSylvania = "HAL";
		}
		else if (gameMode == 1)
		{
			nameFreedonia = PlayerPrefs.GetString("PlayerName");
			nameSylvania = "PLAYER 2";
		}
		else if (gameMode == GameMode.Multiplayer)
		{
			// The other's name can come first: this copy's own is then sent here, once.
			if (!gameLoaded)
			{
				gameLoaded = true;
				networkEngine.networkView.RPC("NetworkSetOpponentName", RPCMode.Others, PlayerPrefs.GetString("PlayerName"));
			}
			// The server's player is always Freedonia and the client's Sylvania, so both peers
			// show the same pairing.
			if (Network.isServer)
			{
				nameFreedonia = PlayerPrefs.GetString("PlayerName");
				nameSylvania = n;
			}
			else
			{
				nameFreedonia = n;
				nameSylvania = PlayerPrefs.GetString("PlayerName");
			}
		}
		int tScore1, tScore2;
		string tPlayer1 = null;
		string tPlayer2 = null;
		// A tie keeps Freedonia in Score1. Example: Freedonia 3 and Sylvania 5 put Sylvania's name
		// and 5 in Score1.
		if (scoreFreedonia >= scoreSylvania)
		{
			tScore1 = scoreFreedonia;
			tPlayer1 = nameFreedonia;
			tScore2 = scoreSylvania;
			tPlayer2 = nameSylvania;
		}
		else
		{
			tScore2 = scoreFreedonia;
			tPlayer2 = nameFreedonia;
			tScore1 = scoreSylvania;
			tPlayer1 = nameSylvania;
		}
		for (int i = 1; i <= 2; i++)
		{
			// Expects objects named Score1 and Score2, each with PlayerName and Score children
			// carrying a TextMesh.
			GameObject go = GameObject.Find("Score" + i);
			foreach (Transform child in go.transform)
			{
				TextMesh tm = null;
				string name = child.gameObject.name;
				if (name == "PlayerName")
				{
					tm = (TextMesh)child.gameObject.GetComponent(typeof(TextMesh)) as TextMesh;
					if (i == 1)
					{
						tm.text = tPlayer1;
					}
					if (i == 2)
					{
						tm.text = tPlayer2;
					}
				}
				else if (name == "Score")
				{
					tm = (TextMesh)child.gameObject.GetComponent(typeof(TextMesh)) as TextMesh;
					if (i == 1)
					{
						tm.text = tScore1.ToString();
					}
					if (i == 2)
					{
						tm.text = tScore2.ToString();
					}
				}
			}
		}
		// Init removes the loading screen and sets gameStarted, after which interruptions open a
		// popup instead of waiting.
		Init();
	}
	public virtual void OnClick(string target)
	{
		// After the first accepted click, every later click is ignored. Without a Global object,
		// clicks do nothing and selected stays empty.
		if (selected.Length != 0)
		{
			return;
		}
		if (!global)
		{
			return;
		}
		switch (target)
		{
		case "BtnHome":
			if (gameMode == GameMode.Multiplayer)
			{
				StartCoroutine(DisconnectFromServer());
			}
			else
			{
				globalScript.setSection("Home");
			}
			break;
		case "BtnPlayAgain":
			if (gameMode == GameMode.Multiplayer)
			{
				// Play again needs both players still in the lobby. Otherwise the opponent-left
				// popup opens, and selected is still set below, blocking further clicks.
				if (networkEngine.GetPlayersInLobby() >= 2)
				{
					globalScript.setSection("Gameplay");
				}
				else
				{
					OnDisconnectedFromServer();
				}
			}
			else
			{
				globalScript.setSection("Gameplay");
			}
			break;
		case "BtnTopScores":
			if (gameMode == GameMode.Multiplayer)
			{
				StartCoroutine(DisconnectFromServer());
			}
			else
			{
				globalScript.setSection("TopScores");
			}
			break;
		}
		selected = target;
	}
	public virtual void OnFinalFailedToConnect()
	{
		OnConnectionInterruption("Connection interrupted");
	}
	public virtual void OnPlayerDisconnected()
	{
		OnConnectionInterruption("Opponent left the game");
	}
	public virtual void OnDisconnectedFromServer()
	{
		// Home and TopScores leave on purpose through DisconnectFromServer, so no popup opens for
		// them.
		if (selected == "BtnHome" || selected == "BtnTopScores")
		{
			Debug.Log("not OnDisconnectedFromServer");
		}
		else
		{
			gameObject.SendMessage("OpenPopup", "Opponent left the game", SendMessageOptions.DontRequireReceiver);
		}
	}
	public virtual void OnConnectionInterruption(string message)
	{
		// The flag is set even before the game starts, so Start or Update can replay the
		// interruption once the screen is up.
		connectionInterrupted = true;
		if (!gameStarted)
		{
			return;
		}
		if (Network.isServer)
		{
			MasterServer.UnregisterHost();
		}
		gameObject.SendMessage("OpenPopup", message, SendMessageOptions.DontRequireReceiver);
	}
	public virtual IEnumerator DisconnectFromServer()
	{
		// Tells every peer the lobby lost one player. WaitForSeconds runs on scaled time, so the
		// wait does not end while timeScale is 0.
		networkEngine.networkView.RPC("ModifyPlayersInLobby", RPCMode.All, -1);
		yield return new WaitForSeconds(1);
		if (Network.isServer)
		{
			Network.Disconnect();
			MasterServer.UnregisterHost();
		}
		switch (selected)
		{
		case "BtnHome":
			globalScript.setSection("Home");
			break;
		case "BtnTopScores":
			globalScript.setSection("TopScores");
			break;
		}
	}
	/// <summary>
	/// In multiplayer, any lobby count other than exactly 2 opens the opponent-left popup and
	/// returns false. Other modes always return true.
	/// </summary>
	public virtual bool CheckForOpponent()
	{
		if (gameMode == GameMode.Multiplayer)
		{
			if (networkEngine.GetPlayersInLobby() != 2)
			{
				OnPlayerDisconnected();
				return false;
			}
			else
			{
				return true;
			}
		}
		else
		{
			return true;
		}
	}
}
