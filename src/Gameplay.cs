/*
 * Runs one match of a two-sided artillery game in Unity. Awake caches scene objects, fits the HUD
 * to the screen's aspect, sets names and menus for the game mode, and either builds the terrain at
 * once or, in multiplayer, waits for both peers. Update holds play until the world is loaded, then
 * each frame refreshes the unit lists, pans or drags the camera, follows the aiming drag and runs
 * the hint timers. The side string is the shared turn state: each place* method spawns its unit,
 * missile or barricade and then calls switchSides, which leads into OnTurnStart. The Network*
 * methods rebuild the peer's actions from comma- or bar-separated strings, and EndGame tallies
 * bonuses, saves stats and opens the game-over popup.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Gameplay: MonoBehaviour {
	
	public GameObject  prefabTileDirt;
	
	public GameObject  prefabTileFlat;
	
	public GameObject  prefabTileRampDown1;
	
	public GameObject  prefabTileRampDown2;
	
	public GameObject  prefabTileRampDown3;
	
	public GameObject  prefabTileRampUp1;
	
	public GameObject  prefabTileRampUp2;
	
	public GameObject  prefabTileRampUp3;
	
	public GameObject  prefabBaseFreedonia;
	
	public GameObject  prefabBaseSylvania;
	
	public GameObject  prefabTankFreedonia;
	
	public GameObject  prefabTankSylvania;
	
	public GameObject  prefabMissleFreedonia;
	
	public GameObject  prefabMissleSylvania;
	
	public GameObject  prefabBarricadeFreedonia;
	
	public GameObject  prefabBarricadeSylvania;
	
	public GameObject  prefabSquadFreedonia;
	
	public GameObject  prefabSquadSylvania;
	
	public GameObject  prefabBonusMassDestruction;
	
	public GameObject  prefabBonusCanOpener;
	
	public GameObject  prefabBonusBlitz;
	
	public GameObject  prefabBonusDouble;
	
	public GameObject  prefabBonusTurkey;
	
	public GameObject  prefabBonusHamBone;
	
	public GameObject  prefabBonusFiveBagger;
	
	public GameObject  prefabBonusCollateralDamage;
	
	public GameObject  prefabBonusSquatter;
	
	public GameObject  prefabBonusSurgicalStrike;
	
	public GameObject  prefabBonusTKO;
	
	public GameObject  prefabBonusUnacceptableLosses;
	
	public GameObject  prefabBonusWarOfAttrition;
	
	public GameObject  prefabBonusVictory;
	
	/// <summary>
	/// Found by tag in Awake and may be null; accolades and leaderboard checks test it before
	/// touching globalScript.
	/// </summary>
	private GameObject  global;
	
	private Global  globalScript;
	
	private AudioManager  audioManager;
	
	/// <summary>
	/// Horizontal shift in world units, worked out in Awake from the screen aspect. It moves the
	/// gameplay camera and the HUD rails, and widens the camera bounds and the auto-pan targets.
	/// </summary>
	private int  offsetPixels;
	
	private GameObject  tint;
	
	/// <summary>
	/// Whose turn it is, either "Freedonia" or "Sylvania". switchSides flips it, and most per-turn
	/// code branches on it.
	/// </summary>
	private string  side= "Freedonia";
	
	/// <summary>
	/// Read from PlayerPrefs. Modes 0 and 3 put the player against a ComputerPlayer on Sylvania,
	/// mode 1 gives both sides to local players, and GameMode.Multiplayer is networked with the
	/// server on Freedonia and the client on Sylvania.
	/// </summary>
	private int  gameMode;
	
	private ComputerPlayer  computerPlayer;
	
	/// <summary>
	/// Width and height of one terrain tile. x is the step between columns and y is the height of
	/// one level; for example, level 2 sits 252 above the base row.
	/// </summary>
	private Vector2  tileSize= new Vector2((float)232,(float)126);
	
	/// <summary>
	/// x is the number of terrain columns built. x also sets the auto-pan speed, at 10 * 5 = 50
	/// units per frame when timeScale is 1.
	/// </summary>
	private Vector2  worldSize= new Vector2((float)10,(float)3);
	
	private GameObject  tiles;
	
	private GameObject  troops;
	
	private GameObject  tanks;
	
	private GameObject  missles;
	
	private GameObject  barricades;
	
	private GameObject  baseFreedonia;
	
	private GameObject  baseSylvania;
	
	private AttacksMenu  attacksFreedonia;
	
	private AttacksMenu  attacksSylvania;
	
	private DefensesMenu  defensesFreedonia;
	
	private DefensesMenu  defensesSylvania;
	
	private GameObject  btnPlaceMissle;
	
	private GameObject  btnPlaceBarricade;
	
	private GameObject  dragArrow;
	
	private GameObject  btnDragCamera;
	
	private bool  canDragCamera;
	
	/// <summary>
	/// Pointer anchor in HUD space, shared by the aiming drag and the camera drag. Only one of the
	/// two uses it at a time.
	/// </summary>
	private Vector3  posPrevious;
	
	/// <summary>
	/// False until the first frame of an aiming drag has recorded its anchor. deactivateInitActions
	/// clears it, and so does a release that is too short.
	/// </summary>
	private bool  startedMissle;
	
	private GameObject  btnSkip;
	
	private GameObject  btnSkipContainer;
	
	/// <summary>
	/// True once this turn's defense phase is over. It drives the skip button's slide, and in mode
	/// 1 it stops a second UseDefense in the same turn.
	/// </summary>
	private bool  choseDefense;
	
	private DefenseButton  btnDefense1;
	
	private DefenseButton  btnDefense2;
	
	private DefenseButton  btnDefense3;
	
	/// <summary>
	/// Missile shots the side has left under a jammer. While the count is non-zero, that side's aim
	/// arrow is pushed to z 2000, and each shot takes one off.
	/// </summary>
	private int  jammerFreedoniaCount;
	
	private int  jammerSylvaniaCount;
	
	private GameObject  jammerFreedonia;
	
	private GameObject  jammerSylvania;
	
	private Camera  gameplayCamera;
	
	private Camera  hudCamera;
	
	private TextMesh  textPlayer1;
	
	private TextMesh  textPlayer2;
	
	private TextMesh  textScore1;
	
	private TextMesh  textScore2;
	
	private TextMesh  textAccuracy1;
	
	private TextMesh  textAccuracy2;
	
	private TextMesh  textWinLoss1;
	
	private TextMesh  textWinLoss2;
	
	private string  winner= string.Empty;
	
	/// <summary>
	/// Wind for the current turn, from -2 to 2 in steps of 0.04. SetWind rolls it on the server or
	/// a local game, and NetworkSetWind copies it to the client.
	/// </summary>
	private float  wind;
	
	private TextMesh  textWind;
	
	private GameObject  iconWind;
	
	private GameObject  btnPause;
	
	/// <summary>
	/// Camera x limits set in OnGameLoadComplete, 470 units in from each base and widened by
	/// offsetPixels. Dragging and following are clamped to them.
	/// </summary>
	private float  cameraBoundLeft;
	
	private float  cameraBoundRight;
	
	/// <summary>
	/// Object the camera follows, usually the local player's missile in flight. When it is null or
	/// destroyed, autoPanCamera eases back toward the current side's base.
	/// </summary>
	private GameObject  cameraTarget;
	
	private GameObject  musicGameplay;
	
	private GameObject  musicWinFreedonia;
	
	private GameObject  musicWinSylvania;
	
	private GameObject  sfxClickButton;
	
	private GameObject  sfxDeployTank;
	
	private GameObject  sfxDeployTroops;
	
	private GameObject  sfxEmp;
	
	private GameObject  sfxConfuse;
	
	private GameObject  sfxJammer;
	
	private GameObject  sfxSwitchSides;
	
	private GameObject  sfxGameOver;
	
	/// <summary>
	/// gameLoaded means the world exists. gameStarted means OnGameLoadComplete has run, or that a
	/// failed connection ended the wait. gameOver is set first thing in EndGame.
	/// </summary>
	private bool  gameLoaded;
	
	private bool  gameStarted;
	
	private bool  gameOver;
	
	private NetworkEngine  networkEngine;
	
	/// <summary>
	/// On the server it holds the serialized world after it is built, and staying non-empty keeps
	/// Update from building again. On the client NetworkBuildWorld fills it, and Update clears it
	/// once the handshake has been sent.
	/// </summary>
	private string  networkWorld= string.Empty;
	
	/// <summary>
	/// Units and barricades in the order they were placed. Both peers run the same placement calls
	/// in the same order, so an index sent to a NetworkDamage* method names the same object on each
	/// machine. Entries stay in place after the object is destroyed.
	/// </summary>
	private GameObject[]  networkBarricades= new GameObject[0];
	
	private GameObject[]  networkTroops= new GameObject[0];
	
	private GameObject[]  networkTanks= new GameObject[0];
	
	private bool  connectionInterrupted;
	
	/// <summary>
	/// Refreshed every frame by SetGroups from tags, and handed out through the Get* accessors.
	/// </summary>
	private GameObject[]  troopsFreedonia= new GameObject[0];
	
	private GameObject[]  troopsSylvania= new GameObject[0];
	
	private GameObject[]  tanksFreedonia= new GameObject[0];
	
	private GameObject[]  tanksSylvania= new GameObject[0];
	
	private GameObject[]  barricadesFreedonia= new GameObject[0];
	
	private GameObject[]  barricadesSylvania= new GameObject[0];
	
	/// <summary>
	/// A side keeps surgical-strike eligibility only while it fires nothing but missiles and no
	/// base-aimed shot misses. Placing a squad, tank or barricade clears it, and so does a zero hit
	/// report in ModifyMissleToBaseCount.
	/// </summary>
	private bool  canSurgicalStrikeFreedonia= true;
	
	private bool  canSurgicalStrikeSylvania= true;
	
	/// <summary>
	/// Bonus keys queued for the end screen. EndGameBy* and EndGame push to them, and EndGame plays
	/// both lists back in step through ShowEndGameBonus.
	/// </summary>
	private UnityScript.Lang.Array  endGameBonusesFreedonia= new UnityScript.Lang.Array();
	
	private UnityScript.Lang.Array  endGameBonusesSylvania= new UnityScript.Lang.Array();
	
	/// <summary>
	/// Each base's surviving building count, ceil(health / 100). After EndGame subtracts, it holds
	/// only the leader's margin, which the collateral-damage bonus pays at 500 each.
	/// </summary>
	private int  buildingsRemainingFreedonia;
	
	private int  buildingsRemainingSylvania;
	
	/// <summary>
	/// Totals the winner is judged on: the attack menu score plus bonuses added before or during
	/// EndGame.
	/// </summary>
	private int  finalScoreFreedonia;
	
	private int  finalScoreSylvania;
	
	private string  labelAccuracy= string.Empty;
	
	private string  labelWinLoss= string.Empty;
	
	/// <summary>
	/// Seconds a place button has been showing, added up by HintTimer. The value -1 means the hint
	/// has already opened, until initMissle or initBarricade sets it back to zero.
	/// </summary>
	private float  hintTimeMissle;
	
	private float  hintTimeBarricade;
	
	/// <summary>
	/// Non-zero means the player asked not to see that hint again. The value is read again each
	/// time the action starts.
	/// </summary>
	private int  dontShowHintMissle;
	
	private int  dontShowHintBarricade;
	
	private float  startTime;
	
	/// <summary>
	/// Every cached reference below comes from a scene lookup by name or tag. Renaming an object in
	/// the scene leaves the field null, and the first use then throws.
	/// </summary>
	public virtual void  Awake() {
		// Height over width, clamped at 2/3. Aspects of 3:2 and wider give no offset. For 1024x768
		// the ratio is 0.75, so ratioOff = 1 - 0.6667 / 0.75 ≈ 0.111, and offsetPixels is about
		// 0.111 * 1152 / 2 ≈ 64; truncation can give 63.
		var ratio = Screen.height / (float)Screen.width;
		if (ratio < 0.6666667f) { ratio = 0.6666667f; }
		float ratioOff = 0f;
		if (ratio > 0.6666667f)
		ratioOff = 1 - (0.6666667f / ratio);
		offsetPixels = (int)(ratioOff * 1152 / 2);
		
		// Must run after offsetPixels is known, because it shifts the gameplay camera by that
		// amount.
		setCameras();
		
		global = GameObject.FindWithTag("Global");
		if (global) { globalScript = global.GetComponent(typeof(Global)) as Global; }
		audioManager = GetComponent(typeof(AudioManager)) as AudioManager;
		
		tint = GameObject.Find("Tint");
		tiles = GameObject.Find("Tiles");
		troops = GameObject.Find("Troops");
		tanks = GameObject.Find("Tanks");
		missles = GameObject.Find("Missles");
		barricades = GameObject.Find("Barricades");
		btnPlaceMissle = GameObject.Find("BtnPlaceMissle");
		btnPlaceBarricade = GameObject.Find("BtnPlaceBarricade");
		
		// Both place buttons start hidden. initMissle and initBarricade show them, and HintTimer
		// watches their active state.
		btnPlaceMissle.active = false;
		btnPlaceBarricade.active = false;
		
		dragArrow = GameObject.Find("Drag Arrow");
		dragArrow.SetActiveRecursively(false);
		
		btnDragCamera = GameObject.Find("BtnDragCamera");
		
		btnPause = GameObject.Find("BtnPause");
		
		attacksFreedonia = GameObject.Find("AttacksFreedonia").GetComponent(typeof(AttacksMenu)) as AttacksMenu;
		attacksSylvania = GameObject.Find("AttacksSylvania").GetComponent(typeof(AttacksMenu)) as AttacksMenu;
		defensesFreedonia = GameObject.Find("DefensesFreedonia").GetComponent(typeof(DefensesMenu)) as DefensesMenu;
		defensesSylvania = GameObject.Find("DefensesSylvania").GetComponent(typeof(DefensesMenu)) as DefensesMenu;
		
		btnSkip = GameObject.Find("BtnSkip");
		btnSkipContainer = GameObject.Find("BtnSkipContainer");
		
		// The jammer indicators stay hidden until UseDefense("jammer") switches one on.
		jammerFreedonia = GameObject.Find("Jammer Player 1");
		jammerSylvania = GameObject.Find("Jammer Player 2");
		jammerFreedonia.active = false;
		jammerSylvania.active = false;
		
		gameMode = PlayerPrefs.GetInt("gameMode");
		textPlayer1 = GameObject.Find("TextPlayer1").GetComponent(typeof(TextMesh)) as TextMesh;
		textPlayer2 = GameObject.Find("TextPlayer2").GetComponent(typeof(TextMesh)) as TextMesh;
		textScore1 = GameObject.Find("TextScore1").GetComponent(typeof(TextMesh)) as TextMesh;
		textScore2 = GameObject.Find("TextScore2").GetComponent(typeof(TextMesh)) as TextMesh;
		textAccuracy1 = GameObject.Find("TextAccuracy1").GetComponent(typeof(TextMesh)) as TextMesh;
		textAccuracy2 = GameObject.Find("TextAccuracy2").GetComponent(typeof(TextMesh)) as TextMesh;
		textWinLoss1 = GameObject.Find("TextWinLoss1").GetComponent(typeof(TextMesh)) as TextMesh;
		textWinLoss2 = GameObject.Find("TextWinLoss2").GetComponent(typeof(TextMesh)) as TextMesh;
		
		textWind = GameObject.Find("TextWind").GetComponent(typeof(TextMesh)) as TextMesh;
		iconWind = GameObject.Find("WindIcon");
		
		// Moves the wind rail, icon and text right by offsetPixels, and below the score rail and
		// both score labels left by the same amount, so the two HUD groups shift apart together.
		float railPosX = GameObject.Find("WindBackground").transform.position.x + offsetPixels;
		Vector3 railPos = GameObject.Find("WindBackground").transform.position;
		railPos.x = railPosX;
		GameObject.Find("WindBackground").transform.position = railPos;
		
		float windPosX = iconWind.transform.position.x + offsetPixels;
		Vector3 windPos = iconWind.transform.position;
		windPos.x = windPosX;
		iconWind.transform.position = windPos;
		
		float windTextPosX = textWind.gameObject.transform.position.x + offsetPixels;
		Vector3 windTextPos = textWind.gameObject.transform.position;
		windTextPos.x = windTextPosX;
		textWind.gameObject.transform.position = windTextPos;
		
		railPosX = GameObject.Find("ScoreBackground").transform.position.x - offsetPixels;
		railPos = GameObject.Find("ScoreBackground").transform.position;
		railPos.x = railPosX;
		GameObject.Find("ScoreBackground").transform.position = railPos;
		
		float player1PosX = textScore1.gameObject.transform.position.x - offsetPixels;
		Vector3 player1Pos = textScore1.gameObject.transform.position;
		player1Pos.x = player1PosX;
		textScore1.gameObject.transform.position = player1Pos;
		
		float player2PosX = textScore2.gameObject.transform.position.x - offsetPixels;
		Vector3 player2Pos = textScore2.gameObject.transform.position;
		player2Pos.x = player2PosX;
		textScore2.gameObject.transform.position = player2Pos;
		
		musicGameplay = GameObject.Find("MusicGameplay");
		sfxClickButton = GameObject.Find("SfxClickButton");
		sfxDeployTank = GameObject.Find("SfxDeployTank");
		sfxDeployTroops = GameObject.Find("SfxDeployTroops");
		sfxEmp = GameObject.Find("SfxEmp");
		sfxConfuse = GameObject.Find("SfxConfuse");
		sfxJammer = GameObject.Find("SfxJammer");
		sfxSwitchSides = GameObject.Find("SfxSwitchSides");
		sfxGameOver = GameObject.Find("SfxGameOver");
		musicWinFreedonia = GameObject.Find("MusicWinFreedonia");
		musicWinSylvania = GameObject.Find("MusicWinSylvania");
		
		GameObject sky = GameObject.Find("Sky");
		// The int overload of Random.Range leaves out its upper bound, so this picks bg1 to bg7. A
		// Global that reports no full version forces bg1.
		int random = Random.Range(1, 8);
		
		if (global && globalScript.GetFullVersion() == false)
		random = 1;
		
		Texture2D skyTex = (Resources.Load("GameplayBackgrounds/bg" + random, typeof(Texture2D)) as Texture2D);
		sky.renderer.material.mainTexture = skyTex;
		
		// Volume is applied to all three music sources before any of them plays.
		audioManager.UpdateVolumeOnMusic(musicGameplay);
		audioManager.UpdateVolumeOnMusic(musicWinFreedonia);
		audioManager.UpdateVolumeOnMusic(musicWinSylvania);
		musicGameplay.audio.Play();
		
		dontShowHintMissle = PlayerPrefs.GetInt("dontShowHintMissle");
		dontShowHintBarricade = PlayerPrefs.GetInt("dontShowHintBarricade");
		
		// Lifetime accuracy from PlayerPrefs. Float division matters here, because int division
		// would give 0 for every partial hit rate. For example, 30 hits out of 40 shots gives 75%,
		// and no shots gives "n/a".
		float total = PlayerPrefs.GetInt("misslesShot");
		if (total != 0) {
			float hit = PlayerPrefs.GetInt("misslesHit");
			int accuracy = (int)Mathf.Round((hit / total) * 100);
			labelAccuracy = accuracy + "%";
		} else {
			labelAccuracy = "n/a";
		}
		
		int wins = PlayerPrefs.GetInt("wins");
		if (wins == 0) { wins = 0; }
		int losses = PlayerPrefs.GetInt("losses");
		if (losses == 0) { losses = 0; }
		labelWinLoss = wins + "/" + losses;
		
		// Per-mode setup of labels, menus and widgets. The player's own stats always go on the
		// label of the side this machine controls.
		switch (gameMode) {
			// Against the computer, Sylvania's attack menu is set to z -2000, as multiplayer does
			// with the remote side's menus, and the skip-defense widget is disabled. Mode 3
			// repeats this setup exactly.
			case 0:
				computerPlayer = gameObject.AddComponent(typeof(ComputerPlayer)) as ComputerPlayer;
				Vector3 attacksPos = attacksSylvania.transform.localPosition;
				attacksPos.z = -2000;
				attacksSylvania.transform.localPosition = attacksPos;
				textPlayer1.text = PlayerPrefs.GetString("PlayerName");
				textPlayer2.text = "HAL";
				btnSkipContainer.SetActiveRecursively(false);
				Destroy(GameObject.Find("TimerBackground"));
				textAccuracy1.text = labelAccuracy;
				textWinLoss1.text = labelWinLoss;
				textAccuracy2.text = "n/a";
				textWinLoss2.text = "n/a";
				break;
			case 1:
				textPlayer1.text = PlayerPrefs.GetString("PlayerName");
				textPlayer2.text = "PLAYER 2";
				Destroy(GameObject.Find("TimerBackground"));
				textAccuracy1.text = labelAccuracy;
				textWinLoss1.text = labelWinLoss;
				textAccuracy2.text = "n/a";
				textWinLoss2.text = "n/a";
				break;
			// The server takes Freedonia and the client takes Sylvania. Each moves the other
			// side's attack and defense menus to z -2000. The opponent's name and stats arrive
			// later through NetworkSetOpponentName and NetworkSetOpponentStats. The server
			// unregisters from the master server here, so the match is no longer listed.
			case GameMode.Multiplayer:
				if (Network.isServer) {
					MasterServer.UnregisterHost();
					textPlayer1.text = PlayerPrefs.GetString("PlayerName");
					Vector3 attacksPos1 = attacksSylvania.transform.localPosition;
					attacksPos1.z = -2000;
					attacksSylvania.transform.localPosition = attacksPos1;
					Vector3 defensesPos1 = defensesSylvania.transform.localPosition;
					defensesPos1.z = -2000;
					defensesSylvania.transform.localPosition = defensesPos1;
					textAccuracy1.text = labelAccuracy;
					textWinLoss1.text = labelWinLoss;
				} else {
					textPlayer2.text = PlayerPrefs.GetString("PlayerName");
					Vector3 attacksPos2 = attacksFreedonia.transform.localPosition;
					attacksPos2.z = -2000;
					attacksFreedonia.transform.localPosition = attacksPos2;
					Vector3 defensesPos2 = defensesFreedonia.transform.localPosition;
					defensesPos2.z = -2000;
					defensesFreedonia.transform.localPosition = defensesPos2;
					textAccuracy2.text = labelAccuracy;
					textWinLoss2.text = labelWinLoss;
				}
				btnSkipContainer.SetActiveRecursively(false);
				Destroy(GameObject.Find("MatchMaking"));
				Destroy(GameObject.Find("TimerBackground2"));
				Destroy(btnPause);
				break;
			// Mode 3 is set up like mode 0. What differs comes later: the opening Sylvania unit
			// and the jammer in OnGameLoadComplete, the jammer refill in placeMissle, and the
			// five-minute accolade in EndGame.
			case 3:
				computerPlayer = gameObject.AddComponent(typeof(ComputerPlayer)) as ComputerPlayer;
				Vector3 attacksPos3 = attacksSylvania.transform.localPosition;
				attacksPos3.z = -2000;
				attacksSylvania.transform.localPosition = attacksPos3;
				textPlayer1.text = PlayerPrefs.GetString("PlayerName");
				textPlayer2.text = "HAL";
				btnSkipContainer.SetActiveRecursively(false);
				Destroy(GameObject.Find("TimerBackground"));
				textAccuracy1.text = labelAccuracy;
				textWinLoss1.text = labelWinLoss;
				textAccuracy2.text = "n/a";
				textWinLoss2.text = "n/a";
				break;
		}
		
		// Any width beyond 238.6801 units moves the name label outward, player 1 to the left and
		// player 2 to the right, so long names grow away from the center. A label 300 units wide
		// moves by (int)61.32 = 61.
		int player1Size = 0;
		player1Size = (int)(textPlayer1.gameObject.renderer.bounds.size.x - 238.6801f);
		if (player1Size > 0) {
			float player1NewX = textPlayer1.gameObject.transform.position.x - player1Size;
			Vector3 player1NewPos = textPlayer1.gameObject.transform.position;
			player1NewPos.x = player1NewX;
			textPlayer1.gameObject.transform.position = player1NewPos;
		}
		
		int player2Size = 0;
		player2Size = (int)(textPlayer2.gameObject.renderer.bounds.size.x - 238.6801f);
		if (player2Size > 0) {
			float player2NewX = textPlayer2.gameObject.transform.position.x + player2Size;
			Vector3 player2NewPos = textPlayer2.gameObject.transform.position;
			player2NewPos.x = player2NewX;
			textPlayer2.gameObject.transform.position = player2NewPos;
		}
		
		// In multiplayer this peer announces that it has entered the game, and Update waits until
		// every lobby player has. Other modes build the world now and set gameLoaded, so the first
		// Update runs OnGameLoadComplete.
		if (gameMode == GameMode.Multiplayer) {
			networkEngine = GameObject.Find("NetworkEngine").GetComponent(typeof(NetworkEngine)) as NetworkEngine;
			networkEngine.networkView.RPC("ModifyPlayersInGame", RPCMode.All, 1);
		} else {
			buildWorld();
			gameLoaded = true;
		}
	}
	
	public virtual void  Start() {}
	
	/// <summary>
	/// Runs once, from the first Update after gameLoaded becomes true, and starts the first turn
	/// with side still "Freedonia".
	/// </summary>
	public virtual void  OnGameLoadComplete() {
		// The loading screen may hold large assets. The memory is freed only if the screen was
		// still present.
		GameObject loadingScreen = GameObject.Find("LoadingScreen");
		if (loadingScreen) {
			Destroy(loadingScreen);
			System.GC.Collect();
			Resources.UnloadUnusedAssets();
		}
		
		// OnTurnStart clears choseDefense in mode 1, so the first defense choice is open there. In
		// every other mode the next line closes it again.
		OnTurnStart();
		
		// Outside mode 1 there is no skip phase, so the defense phase counts as done. Only the
		// menus of sides this machine controls are selected.
		if (gameMode != 1) {
			choseDefense = true;
			
			if (gameMode == 0 || gameMode == 3) {
				defensesFreedonia.Select(true);
				defensesSylvania.Select(false);
			} else if (gameMode == GameMode.Multiplayer) {
				if (Network.isServer) {
					defensesFreedonia.Select(true);
				} else {
					defensesSylvania.Select(true);
				}
			}
		}
		
		// These bounds depend on the base positions, which is why they are set here and not in
		// Awake: on a client the bases only exist after NetworkBuildWorld.
		cameraBoundLeft = baseFreedonia.transform.position.x + 470 - offsetPixels;
		cameraBoundRight = baseSylvania.transform.position.x - 470 + offsetPixels;
		
		gameStarted = true;
		
		startTime = Time.realtimeSinceStartup;
		
		// Mode 3 opens with a free Sylvania unit beside Sylvania's base. A roll of 1 gives a tank
		// and a roll of 2 gives a squad, at the same offsets placeTank and placeSquad use. It is
		// not added to networkTanks or networkTroops.
		if (gameMode == 3) {
			int rand = Random.Range(1, 3);
			GameObject newObj = null;
			GameObject target = baseSylvania;
			int side = -1;
			if (rand == 1) {
				newObj = Instantiate(prefabTankSylvania) as GameObject;
				newObj.transform.parent = tanks.transform;
				Vector3 position = newObj.transform.position;
				position.x = target.transform.position.x + (35 * side);
				newObj.transform.position = position;
				position = newObj.transform.position;
				position.y = target.transform.position.y - 74;
				newObj.transform.position = position;
				Vector3 localPosition = newObj.transform.localPosition;
				localPosition.z = 0;
				newObj.transform.localPosition = localPosition;
			} else if (rand == 2) {
				newObj = Instantiate(prefabSquadSylvania) as GameObject;
				newObj.transform.parent = troops.transform;
				Vector3 position = newObj.transform.position;
				position.x = target.transform.position.x + (40 * side);
				newObj.transform.position = position;
				position = newObj.transform.position;
				position.y = target.transform.position.y - 72;
				newObj.transform.position = position;
				Vector3 localPosition = newObj.transform.localPosition;
				localPosition.z = 0;
				newObj.transform.localPosition = localPosition;
			}
			
			// At difficulty 2 the player's aim arrow is jammed from the start. UseDefense adds one
			// to the 100 set here, making 101, and placeMissle refills it to 100 after each
			// Freedonia shot in mode 3, so the arrow never shows.
			int difficulty = PlayerPrefs.GetInt("difficulty");
			if (difficulty == 2) {
				jammerFreedoniaCount = 100;
				UseDefense("jammer", "Freedonia");
			}
		}
	}
	
	IEnumerator TestQuit() {
		yield return new WaitForSeconds(3);
		EndGameBySurrender("Sylvania");
	}
	
	/// <summary>
	/// Until gameStarted, each frame either runs the multiplayer handshake or returns early. Once
	/// gameLoaded is set, OnGameLoadComplete runs and this same frame goes on to the per-frame
	/// work.
	/// </summary>
	public virtual void  Update() {
		if (gameStarted == false) {
			// A dropped connection, or a lobby down to one player, ends the wait: both flags are
			// forced on so this branch does not run again, and the failure popup opens.
			if (gameMode == GameMode.Multiplayer) {
				if (connectionInterrupted == true || networkEngine.GetPlayersInLobby() == 1) {
					gameLoaded = true;
					gameStarted = true;
					GameObject loadingScreen = GameObject.Find("LoadingScreen");
					if (loadingScreen) {
						Destroy(loadingScreen);
						System.GC.Collect();
						Resources.UnloadUnusedAssets();
					}
					OnFinalFailedToConnect();
					return;
				}
				// Acts only once every lobby player has reported being in game.
				if (networkEngine.GetPlayersInGame() == networkEngine.GetPlayersInLobby()) {
					// The client waits for NetworkBuildWorld to fill networkWorld. It then sends
					// its name and stats, and tells every peer, itself included, that loading is
					// done. Clearing the string makes this happen only once.
					if (!Network.isServer) {
						if (networkWorld.Length != 0) {
							networkEngine.networkView.RPC("NetworkSetOpponentName", RPCMode.Others, PlayerPrefs.GetString("PlayerName"));
							networkEngine.networkView.RPC("NetworkSetOpponentStats", RPCMode.Others, labelAccuracy + "," + labelWinLoss);
							networkEngine.networkView.RPC("NetworkSetGameLoaded", RPCMode.All);
							networkWorld = string.Empty;
						}
					} else {
						// The server builds once, since networkWorld is left non-empty afterward.
						// Each tile and both bases become name,x,y,z,parent, joined by "|"; the
						// first column, for example, gives "Tile Flat(Clone),-600,-197,0,Tiles".
						if (networkWorld.Length == 0) {
							buildWorld();
							// Every "Tile"-tagged object goes into the list, dirt fill included,
							// so the client rebuilds the same terrain and does not run buildWorld.
							UnityScript.Lang.Array girders = new UnityScript.Lang.Array(GameObject.FindGameObjectsWithTag("Tile"));
							girders.Push(GameObject.Find("Base Freedonia(Clone)"));
							girders.Push(GameObject.Find("Base Sylvania(Clone)"));
							networkWorld = string.Empty;
							for (int i = 0; i < girders.length; i++) {
								if (i != 0) { networkWorld += "|"; }
								GameObject girder = girders[i] as GameObject;
								networkWorld += girder.name;
								networkWorld += ",";
								networkWorld += girder.transform.localPosition.x;
								networkWorld += ",";
								networkWorld += girder.transform.localPosition.y;
								networkWorld += ",";
								networkWorld += girder.transform.localPosition.z;
								networkWorld += ",";
								networkWorld += girder.transform.parent.gameObject.name;
							}
							// The world string is sent to the other peers only. The server's
							// gameLoaded arrives when the client sends NetworkSetGameLoaded back.
							networkEngine.networkView.RPC("NetworkSetOpponentName", RPCMode.Others, PlayerPrefs.GetString("PlayerName"));
							networkEngine.networkView.RPC("NetworkSetOpponentStats", RPCMode.Others, labelAccuracy + "," + labelWinLoss);
							networkEngine.networkView.RPC("NetworkBuildWorld", RPCMode.Others, networkWorld);
						}
					}
				}
			}
			// Without gameLoaded the frame stops here, so no camera, input or hint code runs
			// before the world exists.
			if (gameLoaded) {
				OnGameLoadComplete();
			}
			else {
				return;
			}
		}
		
		// Unit lists are refreshed first, so everything after this in the frame sees the current
		// units.
		SetGroups();
		
		autoPanCamera();
		dragCamera();
		
		directMissle();
		
		AnimateBtnSkip();
		
		HintTimer();
	}
	
	/// <summary>
	/// Builds the terrain left to right as 10 columns, tracking a level from 0 to 2 for each
	/// column. It places both bases on columns 1 and 8 and fills the space under raised tiles with
	/// dirt.
	/// </summary>
	private void  buildWorld() {
		tiles = GameObject.Find("Tiles");
		
		// start.x moves one tile left before the loop, so column i sits at x = -600 + 232 * i:
		// -600 for the first column and 1488 for the last.
		Vector2 start = new Vector2(- 368, - 197);
		GameObject lastGirder = null;
		float lastLevel = 0;
		start.x -= tileSize.x;
		// Column 0 is flat at level 0. Columns 1, 2, 7, 8 and 9 are forced flat at whatever level
		// the previous column left, so the bases and spawn points stand on level ground. Only
		// columns 3 to 6 are random.
		for (int i = 0; i < worldSize.x; i++) {
			GameObject newGirder = null;
			float level;
			Vector2 newPos = new Vector2();
			
			newPos.x = start.x + (tileSize.x * i);
			// Column 0 ends up at level 0 whatever the random roll gives.
			if (i == 0) {
				newGirder = Instantiate(prefabTileFlat) as GameObject;
				level = Mathf.Round(Random.Range(1, worldSize.y)) - 1;
				level = 0;
				newPos.y = start.y + (tileSize.y * level);
			} else {
				// Flat columns keep lastLevel, because the level update below changes it only for
				// ramps.
				if (i == worldSize.x - 1 || i == worldSize.x - 2 || i == 1 || i == worldSize.x - 3 || i == 2) {
					newGirder = Instantiate(prefabTileFlat) as GameObject;
				} else {
					// Each candidate set depends on the previous tile and its level, and is built
					// so the new level stays in 0..2. At level 0 only flat or upward ramps are
					// offered, and at level 2 only flat or downward ramps. A Ramp Down 2 always
					// ends at 0, and a Ramp Up 2 always ends at 2.
					var girders = new UnityScript.Lang.Array();
					if (lastGirder.name == "Tile Flat(Clone)" || lastGirder.name == "Tile Dirt(Clone)") {
						if (lastLevel == 0) {
							girders = new UnityScript.Lang.Array(prefabTileFlat, prefabTileRampUp1, prefabTileRampUp2, prefabTileRampUp3);
						} else if (lastLevel == 1) {
							girders = new UnityScript.Lang.Array(prefabTileFlat, prefabTileRampUp1, prefabTileRampUp3, prefabTileRampDown1, prefabTileRampDown3);
						} else if (lastLevel == 2) {
							girders = new UnityScript.Lang.Array(prefabTileFlat, prefabTileRampDown1, prefabTileRampDown2, prefabTileRampDown3);
						}
					} else if (lastGirder.name == "Tile Ramp Down 1(Clone)" || lastGirder.name == "Tile Ramp Down 3(Clone)") {
						if (lastLevel == 0) {
							girders = new UnityScript.Lang.Array(prefabTileFlat, prefabTileRampUp1, prefabTileRampUp2, prefabTileRampUp3);
						} else if (lastLevel == 1) {
							girders = new UnityScript.Lang.Array(prefabTileFlat, prefabTileRampUp1, prefabTileRampUp3, prefabTileRampDown1, prefabTileRampDown3);
						}
					} else if (lastGirder.name == "Tile Ramp Down 2(Clone)") {
						girders = new UnityScript.Lang.Array(prefabTileFlat, prefabTileRampUp1, prefabTileRampUp2, prefabTileRampUp3);
					} else if (lastGirder.name == "Tile Ramp Up 1(Clone)" || lastGirder.name == "Tile Ramp Up 3(Clone)") {
						if (lastLevel == 1) {
							girders = new UnityScript.Lang.Array(prefabTileFlat, prefabTileRampUp1, prefabTileRampUp3, prefabTileRampDown1, prefabTileRampDown3);
						} else if (lastLevel == 2) {
							girders = new UnityScript.Lang.Array(prefabTileFlat, prefabTileRampDown1, prefabTileRampDown2, prefabTileRampDown3);
						}
					} else if (lastGirder.name == "Tile Ramp Up 2(Clone)") {
						girders = new UnityScript.Lang.Array(prefabTileFlat, prefabTileRampDown1, prefabTileRampDown2, prefabTileRampDown3);
					}
					
					// The picked index is the random result minus one, so any candidate can come up.
					int index = Random.Range(1, girders.length + 1) - 1;
					GameObject girder = girders[index] as GameObject;
					
					newGirder = Instantiate(girder) as GameObject;
				}
				
				// Ramps 1 and 3 change the level by one and ramp 2 by two. A ramp is then drawn
				// half its rise below the top of the level it reaches, so it spans the two
				// heights.
				level = lastLevel;
				if (newGirder.name == "Tile Ramp Down 1(Clone)" || newGirder.name == "Tile Ramp Down 3(Clone)") { level -= 1; }
				else if (newGirder.name == "Tile Ramp Down 2(Clone)") { level -= 2; }
				else if (newGirder.name == "Tile Ramp Up 1(Clone)" || newGirder.name == "Tile Ramp Up 3(Clone)") { level += 1; }
				else if (newGirder.name == "Tile Ramp Up 2(Clone)") { level += 2; }
				// Example: a flat at level 0 followed by Ramp Up 1 gives level 1, and y = -197 +
				// 126 - 63 = -134. A Ramp Up 2 from level 0 gives y = -197 + 252 - 126 = -71.
				newPos.y = start.y + (tileSize.y * level);
				if (newGirder.name == "Tile Ramp Down 1(Clone)" || newGirder.name == "Tile Ramp Down 3(Clone)") { newPos.y += tileSize.y / 2; }
				else if (newGirder.name == "Tile Ramp Down 2(Clone)") { newPos.y += tileSize.y; }
				else if (newGirder.name == "Tile Ramp Up 1(Clone)" || newGirder.name == "Tile Ramp Up 3(Clone)") { newPos.y -= tileSize.y / 2; }
				else if (newGirder.name == "Tile Ramp Up 2(Clone)") { newPos.y -= tileSize.y; }
			}
			
			newGirder.transform.parent = tiles.transform;
			Vector3 girderPosition = newGirder.transform.localPosition;
			girderPosition.x = newPos.x;
			newGirder.transform.localPosition = girderPosition;
			girderPosition = newGirder.transform.localPosition;
			girderPosition.y = newPos.y;
			newGirder.transform.localPosition = girderPosition;
			girderPosition = newGirder.transform.localPosition;
			girderPosition.z = 0;
			newGirder.transform.localPosition = girderPosition;
			
			lastGirder = newGirder;
			lastLevel = level;
			
			// The bases go on the second and second-to-last columns, which are always flat. Each
			// sits 6 units off the tile's center toward its own edge, and 37 units above the top
			// half of the tile's scale.
			if (i == 1) {
				baseFreedonia = Instantiate(prefabBaseFreedonia) as GameObject;
				baseFreedonia.transform.parent = tiles.transform;
				Vector3 basePosition = baseFreedonia.transform.localPosition;
				basePosition.x = newGirder.transform.position.x - 6;
				baseFreedonia.transform.localPosition = basePosition;
				basePosition = baseFreedonia.transform.localPosition;
				basePosition.y = newGirder.transform.position.y + newGirder.transform.localScale.y / 2 + 37;
				baseFreedonia.transform.localPosition = basePosition;
				basePosition = baseFreedonia.transform.localPosition;
				basePosition.z = 0;
				baseFreedonia.transform.localPosition = basePosition;
			} else if (i == worldSize.x - 2) {
				baseSylvania = Instantiate(prefabBaseSylvania) as GameObject;
				baseSylvania.transform.parent = tiles.transform;
				Vector3 basePosition = baseSylvania.transform.localPosition;
				basePosition.x = newGirder.transform.position.x + 6;
				baseSylvania.transform.localPosition = basePosition;
				basePosition = baseSylvania.transform.localPosition;
				basePosition.y = newGirder.transform.position.y + newGirder.transform.localScale.y / 2 + 37;
				baseSylvania.transform.localPosition = basePosition;
				basePosition = baseSylvania.transform.localPosition;
				basePosition.z = 0;
				baseSylvania.transform.localPosition = basePosition;
			}
			
			// Dirt fills whole tile heights from the base row up to the tile. A flat at level 2 (y
			// = 55) gets 252 / 126 = 2 dirt tiles at -197 and -71. A ramp 1 at level 1 (y = -134)
			// gets 63 / 126, which truncates to 0.
			float diff = Mathf.Abs(start.y - newPos.y);
			int fillHeight = 0;
			if (diff != 0) { fillHeight = (int)(diff / tileSize.y); }
			// A level-2 ramp sits a full tile lower than its level, so it needs one dirt tile
			// less. Ramp Up 2 at y = -71 gives 126 / 126 = 1, minus 1 = 0.
			if (newGirder.name == "Tile Ramp Down 2(Clone)" || newGirder.name == "Tile Ramp Up 2(Clone)") { fillHeight--; }
			for (int j = 0; j < fillHeight; j++) {
				newGirder = Instantiate(prefabTileDirt) as GameObject;
				newGirder.transform.parent = tiles.transform;
				girderPosition = newGirder.transform.localPosition;
				girderPosition.x = newPos.x;
				newGirder.transform.localPosition = girderPosition;
				girderPosition = newGirder.transform.localPosition;
				girderPosition.y = start.y + (tileSize.y * j);
				newGirder.transform.localPosition = girderPosition;
				girderPosition = newGirder.transform.localPosition;
				girderPosition.z = 0;
				newGirder.transform.localPosition = girderPosition;
			}
		}
	}
	
	/// <summary>
	/// Deploying a squad uses up this side's turn: it clears surgical-strike eligibility, ends the
	/// attack menu's turn, spawns the squad, records it for network indexing and switches sides.
	/// </summary>
	public virtual void  placeSquad() {
		GameObject newObj = null;
		GameObject target = null;
		int direction = 0;
		switch (side) {
			case "Freedonia":
				newObj = Instantiate(prefabSquadFreedonia) as GameObject;
				target = baseFreedonia;
				direction = 1;
				// In multiplayer the cancel goes to all peers. The peer replaying this move sends
				// it again, which changes nothing, since the flag only ever goes to false.
				if (gameMode == GameMode.Multiplayer) {
					networkEngine.networkView.RPC("NetworkCancelCanSurgicalStrikeFreedonia", RPCMode.All);
				} else {
					CancelCanSurgicalStrikeFreedonia();
				}
				attacksFreedonia.EndTurn();
				break;
			case "Sylvania":
				newObj = Instantiate(prefabSquadSylvania) as GameObject;
				target = baseSylvania;
				direction = -1;
				if (gameMode == GameMode.Multiplayer) {
					networkEngine.networkView.RPC("NetworkCancelCanSurgicalStrikeSylvania", RPCMode.All);
				} else {
					CancelCanSurgicalStrikeSylvania();
				}
				attacksSylvania.EndTurn();
				break;
		}
		// The squad appears 40 units in front of its own base, toward the enemy, and 72 units
		// lower.
		newObj.transform.parent = troops.transform;
		float x = target.transform.position.x + (40 * direction);
		Vector3 newPos = newObj.transform.position;
		newPos.x = x;
		newObj.transform.position = newPos;
		float y = target.transform.position.y - 72;
		newPos = newObj.transform.position;
		newPos.y = y;
		newObj.transform.position = newPos;
		int z = 0;
		Vector3 localPos = newObj.transform.localPosition;
		localPos.z = z;
		newObj.transform.localPosition = localPos;
		// It is appended on both peers in the same turn order, which keeps networkTroops indices
		// the same on both machines for NetworkDamageTroop.
		UnityScript.Lang.Array newNetworkTroops = new UnityScript.Lang.Array(networkTroops);
		newNetworkTroops.Push(newObj);
		networkTroops = newNetworkTroops.ToBuiltin(typeof(GameObject)) as GameObject[];
		
		deactivateInitActions();
		sfxDeployTroops.audio.Play();
		// Only the peer whose turn it is sends the move. The receiving peer runs placeSquad
		// through NetworkPlaceTroops while GetIsTurn is false, so nothing is sent back.
		if (gameMode == GameMode.Multiplayer) {
			if (GetIsTurn())
			networkEngine.networkView.RPC("NetworkPlaceTroops", RPCMode.Others);
		}
		// switchSides must come last: the code above depends on side still naming the side that
		// deployed.
		switchSides();
	}
	
	/// <summary>
	/// Same flow as placeSquad, but spawns a tank 35 units in front of the base and 74 units lower,
	/// and records it in networkTanks for NetworkDamageTank.
	/// </summary>
	public virtual void  placeTank() {
		GameObject newObj = null;
		GameObject target = null;
		int direction = 0;
		switch (side) {
			case "Freedonia":
				newObj = Instantiate(prefabTankFreedonia) as GameObject;
				target = baseFreedonia;
				direction = 1;
				if (gameMode == GameMode.Multiplayer) {
					networkEngine.networkView.RPC("NetworkCancelCanSurgicalStrikeFreedonia", RPCMode.All);
				} else {
					CancelCanSurgicalStrikeFreedonia();
				}
				attacksFreedonia.EndTurn();
				break;
			case "Sylvania":
				newObj = Instantiate(prefabTankSylvania) as GameObject;
				target = baseSylvania;
				direction = -1;
				if (gameMode == GameMode.Multiplayer) {
					networkEngine.networkView.RPC("NetworkCancelCanSurgicalStrikeSylvania", RPCMode.All);
				} else {
					CancelCanSurgicalStrikeSylvania();
				}
				attacksSylvania.EndTurn();
				break;
		}
		// Tanks are parented under the Tanks group, so the tag lookups in SetGroups and the
		// networkTanks index both find them.
		newObj.transform.parent = tanks.transform;
		float x = target.transform.position.x + (35 * direction);
		Vector3 newPos = newObj.transform.position;
		newPos.x = x;
		newObj.transform.position = newPos;
		float y = target.transform.position.y - 74;
		newPos = newObj.transform.position;
		newPos.y = y;
		newObj.transform.position = newPos;
		int z = 0;
		Vector3 localPos = newObj.transform.localPosition;
		localPos.z = z;
		newObj.transform.localPosition = localPos;
		UnityScript.Lang.Array newNetworkTanks = new UnityScript.Lang.Array(networkTanks);
		newNetworkTanks.Push(newObj);
		networkTanks = newNetworkTanks.ToBuiltin(typeof(GameObject)) as GameObject[];
		
		deactivateInitActions();
		sfxDeployTank.audio.Play();
		if (gameMode == GameMode.Multiplayer) {
			if (GetIsTurn())
			networkEngine.networkView.RPC("NetworkPlaceTank", RPCMode.Others);
		}
		switchSides();
	}
	
	/// <summary>
	/// Fires a missile with the drag arrow's current angle and length. A local shot reads them
	/// straight from the player's drag, and NetworkPlaceMissle copies the peer's values onto the
	/// arrow first. This does not clear surgical-strike eligibility.
	/// </summary>
	public virtual void  placeMissle() {
		GameObject newObj = null;
		GameObject target = null;
		int direction = 0;
		switch (side) {
			case "Freedonia":
				newObj = Instantiate(prefabMissleFreedonia) as GameObject;
				target = baseFreedonia;
				direction = 1;
				// Every shot takes one from the side's jammer count, and the indicator goes off
				// when the count reaches zero.
				if (jammerFreedoniaCount != 0) {
					jammerFreedoniaCount--;
					if (jammerFreedoniaCount == 0) {
						jammerFreedonia.active = false;
					}
				}
				attacksFreedonia.EndTurn();
				break;
			case "Sylvania":
				newObj = Instantiate(prefabMissleSylvania) as GameObject;
				target = baseSylvania;
				direction = -1;
				if (jammerSylvaniaCount != 0) {
					jammerSylvaniaCount--;
					if (jammerSylvaniaCount == 0) {
						jammerSylvania.active = false;
					}
				}
				attacksSylvania.EndTurn();
				break;
		}
		// The missile starts 40 units in front of its own base, at base height.
		newObj.transform.parent = missles.transform;
		float x = target.transform.position.x + (40 * direction);
		Vector3 newPos = newObj.transform.position;
		newPos.x = x;
		newObj.transform.position = newPos;
		float y = target.transform.position.y;
		newPos = newObj.transform.position;
		newPos.y = y;
		newObj.transform.position = newPos;
		int z = 0;
		Vector3 localPos = newObj.transform.localPosition;
		localPos.z = z;
		newObj.transform.localPosition = localPos;
		// Angles from 90 to 270 point left, so the missile is mirrored on y and its sprite stays
		// upright. The arrow's x scale, from 0.25 to 1 after directMissle, becomes the launch
		// speed.
		float angle = dragArrow.transform.localEulerAngles.z;
		if (angle >= 90 && angle <= 270) {
			Vector3 scale = newObj.transform.localScale;
			scale.y = newObj.transform.localScale.y * -1;
			newObj.transform.localScale = scale;
		}
		Vector3 angles = newObj.transform.localEulerAngles;
		angles.z = angle;
		newObj.transform.localEulerAngles = angles;
		// The arrow is hidden before its transform is read again below. Its scale and rotation
		// stay as they were, so the network string still carries them.
		Missle missleScript = newObj.GetComponent(typeof(Missle)) as Missle;
		missleScript.adjustSpeed(dragArrow.transform.localScale.x);
		dragArrow.SetActiveRecursively(false);
		
		deactivateInitActions();
		// The peer is sent "scale,angle", for example "0.5,150", and replays the shot through
		// NetworkPlaceMissle.
		if (gameMode == GameMode.Multiplayer) {
			if (GetIsTurn()) {
				string networkMissle = string.Empty;
				networkMissle += dragArrow.transform.localScale.x;
				networkMissle += ",";
				networkMissle += dragArrow.transform.localEulerAngles.z;
				networkEngine.networkView.RPC("NetworkPlaceMissle", RPCMode.Others, networkMissle);
			}
		}
		
		// The camera follows only a missile fired by a local human. Against the computer that
		// means Freedonia's shots; in mode 1 every shot passes, though autoPanCamera does not
		// follow there.
		bool isPlayerMissle = false;
		if (GetIsTurn()) {
			if (gameMode == 0 || gameMode == 3) {
				if (side == "Freedonia") { isPlayerMissle = true; }
			} else {
				isPlayerMissle = true;
			}
		}
		if (isPlayerMissle) { cameraTarget = newObj; }
		
		// In mode 3 at difficulty 2, every Freedonia shot puts the jammer count back to 100, so
		// the player aims without an arrow for the whole game.
		if (gameMode == 3) {
			if (side == "Freedonia") {
				int difficulty = PlayerPrefs.GetInt("difficulty");
				if (difficulty == 2) {
					jammerFreedoniaCount = 100;
				}
			}
		}
		
		switchSides();
	}
	
	/// <summary>
	/// Places a barricade on the current side. The computer positions its own barricade; a human's
	/// goes at the pointer's x, clamped to at least 150 units inside each base. It is then
	/// recorded, sent to the peer, and the sides switch.
	/// </summary>
	public virtual void  placeBarricade() {
		GameObject newObj = null;
		switch (side) {
			case "Freedonia":
				newObj = Instantiate(prefabBarricadeFreedonia) as GameObject;
				if (gameMode == GameMode.Multiplayer) {
					networkEngine.networkView.RPC("NetworkCancelCanSurgicalStrikeFreedonia", RPCMode.All);
				} else {
					CancelCanSurgicalStrikeFreedonia();
				}
				attacksFreedonia.EndTurn();
				break;
			case "Sylvania":
				newObj = Instantiate(prefabBarricadeSylvania) as GameObject;
				if (gameMode == GameMode.Multiplayer) {
					networkEngine.networkView.RPC("NetworkCancelCanSurgicalStrikeSylvania", RPCMode.All);
				} else {
					CancelCanSurgicalStrikeSylvania();
				}
				attacksSylvania.EndTurn();
				break;
		}
		// World y is set to 0 and local z to 0. Only x is worked out below.
		newObj.transform.parent = barricades.transform;
		float y = 0;
		Vector3 newPos = newObj.transform.position;
		newPos.y = y;
		newObj.transform.position = newPos;
		float z = 0;
		Vector3 newPos1 = newObj.transform.localPosition;
		newPos1.z = z;
		newObj.transform.localPosition = newPos1;
		
		// Against the computer, ComputerPlayer.PlaceBarricade decides where Sylvania's barricade
		// goes.
		if ((gameMode == 0 || gameMode == 3) && side == "Sylvania") {
			computerPlayer.PlaceBarricade(newObj);
		} else {
			// The pointer is read with the same rules as the aiming drag: a single touch first,
			// otherwise mouse button 0. It is converted through the gameplay camera, not the HUD
			// camera, because the barricade lives in the world.
			Vector3 screenPos = gameplayCamera.WorldToScreenPoint(transform.position);
			Vector3 screenMousePos = new Vector3();
			bool isTouchScreen = Input.touchCount == 1;
			if (isTouchScreen) {
				screenMousePos = new Vector3(Input.touches[0].position.x, Input.touches[0].position.y, screenPos.z);
			}
			if (Input.touchCount == 0) {
				isTouchScreen = Input.GetMouseButton(0);
				if (isTouchScreen) {
					screenMousePos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPos.z);
				}
			}
			Vector3 worldMousePos = gameplayCamera.ScreenToWorldPoint(screenMousePos);
			float x = worldMousePos.x;
			newPos = newObj.transform.position;
			newPos.x = x;
			newObj.transform.position = newPos;
			// Example: with Freedonia's base at x = -368 (the second column), a tap at x = -300 is
			// moved to -218. The same rule keeps the barricade 150 units short of Sylvania's base.
			if (newObj.transform.position.x < baseFreedonia.transform.position.x + 150) {
				newPos = newObj.transform.position;
				newPos.x = baseFreedonia.transform.position.x + 150;
				newObj.transform.position = newPos;
			} else if (newObj.transform.position.x > baseSylvania.transform.position.x - 150) {
				newPos = newObj.transform.position;
				newPos.x = baseSylvania.transform.position.x - 150;
				newObj.transform.position = newPos;
			}
		}
		
		// Appended in placement order, so networkBarricades indices match NetworkPlaceBarricade on
		// the peer.
		UnityScript.Lang.Array newNetworkBarricades = new UnityScript.Lang.Array(networkBarricades);
		newNetworkBarricades.Push(newObj);
		networkBarricades = newNetworkBarricades.ToBuiltin(typeof(GameObject)) as GameObject[];
		
		deactivateInitActions();
		// Unlike units, a barricade's exact position is sent as name,x,y,z,parent. The receiver
		// builds it directly and does not call this method, so nothing is sent back even without a
		// turn check.
		if (gameMode == GameMode.Multiplayer) {
			string networkBarricade = string.Empty;
			networkBarricade += newObj.name;
			networkBarricade += ",";
			networkBarricade += newObj.transform.localPosition.x;
			networkBarricade += ",";
			networkBarricade += newObj.transform.localPosition.y;
			networkBarricade += ",";
			networkBarricade += newObj.transform.localPosition.z;
			networkBarricade += ",";
			networkBarricade += newObj.transform.parent.gameObject.name;
			networkEngine.networkView.RPC("NetworkPlaceBarricade", RPCMode.Others, networkBarricade);
		}
		
		switchSides();
	}
	
	/// <summary>
	/// Hides the place buttons and the drag-camera button and resets the aim start. Called before
	/// any new action and after every placement.
	/// </summary>
	public virtual void  deactivateInitActions() {
		btnPlaceMissle.active = false;
		btnPlaceBarricade.active = false;
		btnDragCamera.active = false;
		
		startedMissle = false;
	}
	
	/// <summary>
	/// Only single-player and local games show hints. Each hint opens after its button has been
	/// showing for 3 seconds, and then waits at -1 until its init method runs again.
	/// </summary>
	private void  HintTimer() {
		if (gameMode == GameMode.Multiplayer) { return; }
		
		// With dontShowHint set, the timer never runs. SendMessage with DontRequireReceiver does
		// nothing when no component handles OpenPopupType.
		if (dontShowHintMissle == 0 && hintTimeMissle != -1) {
			if (btnPlaceMissle.active) {
				hintTimeMissle += Time.deltaTime;
				if (hintTimeMissle >= 3) {
					gameObject.SendMessage("OpenPopupType", "PopupHintMissle", SendMessageOptions.DontRequireReceiver);
					hintTimeMissle = -1;
				}
			}
		}
		
		if (dontShowHintBarricade == 0 && hintTimeBarricade != -1) {
			if (btnPlaceBarricade.active) {
				hintTimeBarricade += Time.deltaTime;
				if (hintTimeBarricade >= 3) {
					gameObject.SendMessage("OpenPopupType", "PopupHintBarricade", SendMessageOptions.DontRequireReceiver);
					hintTimeBarricade = -1;
				}
			}
		}
	}
	
	/// <summary>
	/// Starts missile placement by showing its place button. Clearing cameraTarget lets
	/// autoPanCamera return to the base, and the hint timer starts again from zero.
	/// </summary>
	public virtual void  initMissle() {
		deactivateInitActions();
		btnPlaceMissle.active = true;
		cameraTarget = null;
		
		hintTimeMissle = 0;
		// "Don't show again" from a hint popup of this game counts at once.
		dontShowHintMissle = PlayerPrefs.GetInt("dontShowHintMissle");
	}
	
	public virtual void  initBarricade() {
		deactivateInitActions();
		btnPlaceBarricade.active = true;
		cameraTarget = null;
		
		hintTimeBarricade = 0;
		dontShowHintBarricade = PlayerPrefs.GetInt("dontShowHintBarricade");
	}
	
	/// <summary>
	/// Shows the aim arrow at its anchor near the current side's base. A jammed side's arrow goes
	/// to z 2000, where it is placed but not seen.
	/// </summary>
	public virtual void  initDirectMissle() {
		dragArrow.SetActiveRecursively(true);
		
		Vector3 newPos = dragArrow.transform.position;
		newPos.z = 110;
		dragArrow.transform.position = newPos;
		
		GameObject target = null;
		int direction = 0;
		switch (side) {
			case "Freedonia":
				target = baseFreedonia;
				direction = 1;
				if (jammerFreedoniaCount != 0) {
					newPos = dragArrow.transform.position;
					newPos.z = 2000;
					dragArrow.transform.position = newPos;
				}
				break;
			case "Sylvania":
				target = baseSylvania;
				direction = -1;
				if (jammerSylvaniaCount != 0) {
					newPos = dragArrow.transform.position;
					newPos.z = 2000;
					dragArrow.transform.position = newPos;
				}
				break;
		}
		
		// The arrow lives in HUD space, as in directMissle: the camera's x is subtracted from x.
		float x = target.transform.position.x + (38 * direction) - gameplayCamera.transform.position.x;
		newPos = dragArrow.transform.position;
		newPos.x = x;
		dragArrow.transform.position = newPos;
		float y = target.transform.position.y - 30 + dragArrow.transform.parent.position.y;
		newPos = dragArrow.transform.position;
		newPos.y = y;
		dragArrow.transform.position = newPos;
		
		// Hides the place and drag buttons that may have started the aim, so they stay hidden
		// while aiming.
		deactivateInitActions();
	}
	
	/// <summary>
	/// Runs every frame while the aim arrow is active and the current side is human. While the
	/// pointer is held, the arrow points from the press point toward the pointer and stretches with
	/// the distance. On release, a long enough drag fires through placeMissle; a shorter one resets
	/// so the next press starts over.
	/// </summary>
	public virtual void  directMissle() {
		if (dragArrow.active == false) { return; }
		
		// The computer's Sylvania turns are skipped here; ComputerPlayer aims on its own.
		if (gameMode == 0 || gameMode == 3) {
			if (side == "Sylvania") { return; }
		}
		
		Vector3 screenPos = hudCamera.WorldToScreenPoint(transform.position);
		
		Vector3 screenMousePos = new Vector3();
		
		// One touch is used as is, and with no touches mouse button 0 stands in. With two or more
		// touches, isTouchScreen stays false, so the frame counts as a release.
		bool isTouchScreen = Input.touchCount == 1;
		if (isTouchScreen) {
			screenMousePos = new Vector3(Input.touches[0].position.x, Input.touches[0].position.y, screenPos.z);
		}
		if (Input.touchCount == 0) {
			isTouchScreen = Input.GetMouseButton(0);
			if (isTouchScreen) {
				screenMousePos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPos.z);
			}
		}
		
		// The arrow is moved back to its base anchor each frame, so camera movement does not pull
		// it away.
		if (isTouchScreen) {
			GameObject target = null;
			int direction = 0;
			switch (side) {
				case "Freedonia":
					target = baseFreedonia;
					direction = 1;
					break;
				case "Sylvania":
					target = baseSylvania;
					direction = -1;
					break;
			}
			float x = target.transform.position.x + (38 * direction) - gameplayCamera.transform.position.x;
			Vector3 segX = dragArrow.transform.position;
			segX.x = x;
			dragArrow.transform.position = segX;
			float y = target.transform.position.y - 30 + dragArrow.transform.parent.position.y;
			Vector3 segY = dragArrow.transform.position;
			segY.y = y;
			dragArrow.transform.position = segY;
			
			// Both the pointer and the anchor are in HUD space, because the arrow itself lives
			// there.
			Vector3 worldMousePos = hudCamera.ScreenToWorldPoint(screenMousePos);
			
			// The anchor is set only on the first frame of the drag. Distance and angle are always
			// measured from the original press point.
			if (startedMissle == false) {
				posPrevious = worldMousePos;
			}
			
			// The aim is measured from the press point to the current pointer.
			float distance = Vector2.Distance(new Vector2(posPrevious.x, posPrevious.y), new Vector2(worldMousePos.x, worldMousePos.y));
			
			float xDir = worldMousePos.x - posPrevious.x;
			float yDir = worldMousePos.y - posPrevious.y;
			// Atan2 gives -180..180 degrees, and the two clamps narrow it to 30..150. Dragging
			// straight right gives 0, which becomes 30. Down-right at -45 becomes 30, and
			// down-left at -135 becomes 150. Up-left at 135 is kept.
			float angle = Mathf.Atan2(yDir, xDir) / Mathf.PI * 180;
			// Angles outside -90..150 become 150; the next check raises anything below 30 to 30.
			if (angle <= 150 && angle >= - 90) {
			} else {
				angle = 150;
			}
			if (angle < 30) {
				angle = 30;
			}
			
			// 386 units of drag is full length. A 193-unit drag gives 0.5. Below 0.25, or on the
			// first frame, the arrow has zero length.
			float scaling = distance / 386;
			if (scaling > 1) scaling = 1;
			// Arrows shorter than 0.25 are drawn with zero length, so a release then fires
			// nothing.
			if (startedMissle == true && scaling >= 0.25f) {
				Vector3 newDragPos = dragArrow.transform.localScale;
				newDragPos.x = scaling;
				dragArrow.transform.localScale = newDragPos;
			} else {
				Vector3 newDragPos = dragArrow.transform.localScale;
				newDragPos.x = 0;
				dragArrow.transform.localScale = newDragPos;
			}
			
			// y scale copies x, so the arrow grows evenly.
			float scale = dragArrow.transform.localScale.x;
			Vector3 newPos = dragArrow.transform.localScale;
			newPos.y = scale;
			dragArrow.transform.localScale = newPos;
			Vector3 angles = dragArrow.transform.localEulerAngles;
			angles.z = angle;
			dragArrow.transform.localEulerAngles = angles;
			startedMissle = true;
		} else {
			// After a short release, startedMissle is false, so the next press sets a new anchor.
			if (dragArrow.transform.localScale.x >= 0.25f) {
				placeMissle();
			} else {
				startedMissle = false;
			}
		}
	}
	
	/// <summary>
	/// Starts a camera drag from the current pointer, in HUD space. Clearing cameraTarget keeps
	/// autoPanCamera from pulling the camera back while the player drags.
	/// </summary>
	public virtual void  initDragCamera() {
		canDragCamera = true;
		Vector3 screenPos = hudCamera.WorldToScreenPoint(transform.position);
		Vector3 screenMousePos = new Vector3();
		bool isTouchScreen = Input.touchCount == 1;
		if (isTouchScreen) {
			screenMousePos = new Vector3(Input.touches[0].position.x, Input.touches[0].position.y, screenPos.z);
		}
		if (Input.touchCount == 0) {
			isTouchScreen = Input.GetMouseButton(0);
			if (isTouchScreen) {
				screenMousePos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPos.z);
			}
		}
		Vector3 worldMousePos = hudCamera.ScreenToWorldPoint(screenMousePos);
		posPrevious = worldMousePos;
		cameraTarget = null;
	}
	
	/// <summary>
	/// Each frame while dragging, the camera moves against the pointer's movement, clamped to the
	/// camera bounds. Releasing ends the drag.
	/// </summary>
	public virtual void  dragCamera() {
		if (canDragCamera == false) return;
		
		Vector3 screenPos = hudCamera.WorldToScreenPoint(transform.position);
		Vector3 screenMousePos = new Vector3();
		bool isTouchScreen = Input.touchCount == 1;
		if (isTouchScreen) {
			screenMousePos = new Vector3(Input.touches[0].position.x, Input.touches[0].position.y, screenPos.z);
		}
		if (Input.touchCount == 0) {
			isTouchScreen = Input.GetMouseButton(0);
			if (isTouchScreen) {
				screenMousePos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPos.z);
			}
		}
		if (isTouchScreen) {			
			Vector3 worldMousePos = hudCamera.ScreenToWorldPoint(screenMousePos);
			
			// Moving the pointer 20 units right moves the camera 20 units left, so the scene
			// follows the finger.
			float newCamX = gameplayCamera.transform.position.x - (worldMousePos.x - posPrevious.x);
			Vector3 newPos = gameplayCamera.transform.position;
			newPos.x = newCamX;
			gameplayCamera.transform.position = newPos;
			
			if (gameplayCamera.transform.position.x > cameraBoundRight) {
				newPos = gameplayCamera.transform.position;
				newPos.x = cameraBoundRight;
				gameplayCamera.transform.position = newPos;
			}
			
			if (gameplayCamera.transform.position.x < cameraBoundLeft) {
				newPos = gameplayCamera.transform.position;
				newPos.x = cameraBoundLeft;
				gameplayCamera.transform.position = newPos;
			}
			
			// The anchor moves each frame, so every step uses only the latest pointer delta.
			posPrevious = worldMousePos;
		} else {
			// Once the pointer is released, the drag ends; initDragCamera must run again to start
			// a new one.
			canDragCamera = false;
		}
	}
	
	/// <summary>
	/// With a target, the camera snaps to its x within the camera bounds. Without one, it moves
	/// toward the current side's base view at a fixed step per frame.
	/// </summary>
	public virtual void  autoPanCamera() {
		if (cameraTarget) {
			// Mode 1 never follows a target; the camera stays where it is.
			if (gameMode != 1) {
				Vector3 newPos = gameplayCamera.transform.position;
				newPos.x = cameraTarget.transform.position.x;
				gameplayCamera.transform.position = newPos;
				if (gameplayCamera.transform.position.x > cameraBoundRight) {
					newPos = gameplayCamera.transform.position;
					newPos.x = cameraBoundRight;
					gameplayCamera.transform.position = newPos;
				}
				if (gameplayCamera.transform.position.x < cameraBoundLeft) {
					newPos = gameplayCamera.transform.position;
					newPos.x = cameraBoundLeft;
					gameplayCamera.transform.position = newPos;
				}
			}
		} else {
			// While the drag-camera button or the barricade button is showing, the camera stays
			// put so the player can frame the scene.
			if (btnDragCamera.active) return;
			if (btnPlaceBarricade.active) return;
			
			float targetX = 0;
			switch (side) {
				case "Freedonia":
					targetX = baseFreedonia.transform.position.x + 470 - offsetPixels;
					break;
				case "Sylvania":
					targetX = baseSylvania.transform.position.x - 470 + offsetPixels;
					break;
			}
			// The targets match the camera bounds: 470 units in from the base, widened by
			// offsetPixels. The step is 50 units per frame at timeScale 1, so a 500-unit pan takes
			// 10 frames.
			float newX = Mathf.MoveTowards(gameplayCamera.transform.position.x, targetX, worldSize.x * 5 * Time.timeScale);
			Vector3 newPos = gameplayCamera.transform.position;
			newPos.x = newX;
			gameplayCamera.transform.position = newPos;
		}
	}
	
	/// <summary>
	/// Ends the turn. The side flips first, so OnTurnStart sets up the new side's turn.
	/// </summary>
	public virtual void  switchSides() {
		if (side == "Freedonia") {
			side = "Sylvania";
		} else {
			side = "Freedonia";
		}
		OnTurnStart();
	}
	
	/// <summary>
	/// Sets up the turn: it selects the current side's menus and starts the computer's coroutine
	/// where needed. It then resets the skip button and every aiming and placement control, sets
	/// the defense flag, and rolls new wind.
	/// </summary>
	public virtual void  OnTurnStart() {
		if (side == "Freedonia") {
			attacksFreedonia.Select(true);
			attacksSylvania.Select(false);
			// In mode 1 only the side whose turn it is may use defenses.
			if (gameMode == 1) {
				defensesFreedonia.Select(true);
				defensesSylvania.Select(false);
			} else if (gameMode == 0 || gameMode == 3) {
				// Against the computer, the computer's Defend runs on the player's turn and its
				// Attack on its own turn. Every turn starts one coroutine.
				computerPlayer.StartCoroutine(computerPlayer.Defend());
			}
		} else {
			attacksFreedonia.Select(false);
			attacksSylvania.Select(true);
			if (gameMode == 1) {
				defensesFreedonia.Select(false);
				defensesSylvania.Select(true);
			} else if (gameMode == 0 || gameMode == 3) {
				computerPlayer.StartCoroutine(computerPlayer.Attack());
			}
		}
		// The skip button is reset here; SkipDefense turns it on again.
		btnSkip.SendMessage("SetState", "off", SendMessageOptions.DontRequireReceiver);
		
		deactivateInitActions();
		dragArrow.SetActiveRecursively(false);
		btnDragCamera.active = true;
		
		// Only mode 1 opens a defense phase each turn. Other modes mark it done straight away.
		if (gameMode != 1) {
			choseDefense = true;
		} else {
			choseDefense = false;
		}
		
		// The wind is rolled after the turn is set up. SetWind returns at once on a multiplayer
		// client, which waits for NetworkSetWind.
		SetWind();
	}
	
	/// <summary>
	/// Uses a defense against the opponent side named by the caller. In multiplayer it also sends
	/// the defense to the peer when that opponent is on the remote machine. Every call ends with
	/// the click sound and the defense phase marked done.
	/// </summary>
	public virtual void  UseDefense(string type, string opponent) {
		// In mode 1, after the first defense or a skip, any further call this turn does nothing.
		if (gameMode == 1 && choseDefense) { return; }
		
		GameObject[] objs = null;
		GameObject obj = null;
		int i = 0;
		switch (type) {
			// Every troop tagged for the opponent is told to reverse direction.
			case "confuse":
				sfxConfuse.audio.Play();
				objs = GameObject.FindGameObjectsWithTag("Troop " + opponent);
				for (i = 0; i < objs.Length; i++) {
					obj = objs[i];
					obj.SendMessage("ReverseDirection", SendMessageOptions.DontRequireReceiver);
				}
				break;
			// Every tank tagged for the opponent gets the damage message with "1000".
			case "emp":
				sfxEmp.audio.Play();
				objs = GameObject.FindGameObjectsWithTag("Tank " + opponent);
				for (i = 0; i < objs.Length; i++) {
					obj = objs[i];
					obj.SendMessage("damage", "1000", SendMessageOptions.DontRequireReceiver);
				}
				break;
			// The opponent's jammer count goes up by one, and its indicator comes on. If that side
			// is aiming right now, its arrow is hidden at once.
			case "jammer":
				sfxJammer.audio.Play();
				if (opponent == "Sylvania") {
					jammerSylvaniaCount++;
					jammerSylvania.active = true;
					if (side == "Sylvania" && dragArrow.active) {
						Vector3 newPos = dragArrow.transform.position;
						newPos.z = 2000;
						dragArrow.transform.position = newPos;
					}
				} else if (opponent == "Freedonia") {
					jammerFreedoniaCount++;
					jammerFreedonia.active = true;
					if (side == "Freedonia" && dragArrow.active) {
						Vector3 newPos = dragArrow.transform.position;
						newPos.z = 2000;
						dragArrow.transform.position = newPos;
					}
				}
				break;
		}
		
		// The peer that receives a defense has its own side as the opponent, so the test fails
		// there and nothing is sent back.
		if (gameMode == GameMode.Multiplayer) {
			// && binds tighter than ||, so this reads: (server and opponent Sylvania) or (client
			// and opponent Freedonia).
			if (Network.isServer && opponent == "Sylvania" || !(Network.isServer) && opponent == "Freedonia") {
				string defense = type + "," + opponent;
				networkEngine.networkView.RPC("NetworkUseDefense", RPCMode.Others, defense);
			}
		}
		
		sfxClickButton.audio.Play();
		// A defense ends the defense phase, and AnimateBtnSkip then slides the skip widget away.
		choseDefense = true;
	}
	
	/// <summary>
	/// Finds the two cameras by name. The gameplay camera is moved left by offsetPixels; the HUD
	/// camera is only cached.
	/// </summary>
	private void  setCameras() {
		Camera[] cams = Camera.allCameras;
		for (int i = 0; i < cams.Length; i++) {
			Camera cam = cams[i] as Camera;
			string x = cam.name;
			switch (x) {
				case "Gameplay Camera":
					gameplayCamera = cam;
					float newCamX = gameplayCamera.transform.localPosition.x - offsetPixels;
					Vector3 newPos = gameplayCamera.transform.localPosition;
					newPos.x = newCamX;
					gameplayCamera.transform.localPosition = newPos;
					break;
				case "HUD Camera":
					hudCamera = cam;
					break;
			}
		}
	}
	
	/// <summary>
	/// Slides the skip widget at 200 units per second: toward -290 once the defense phase is done,
	/// back to -228 while it is open. The 62-unit trip takes 0.31 s.
	/// </summary>
	private void  AnimateBtnSkip() {
		if (choseDefense) {
			Vector3 newPos = btnSkipContainer.transform.localPosition;
			newPos.y = Mathf.MoveTowards(btnSkipContainer.transform.localPosition.y, - 290, Time.deltaTime * 200);
			btnSkipContainer.transform.localPosition = newPos;
		} else {
			Vector3 newPos = btnSkipContainer.transform.localPosition;
			newPos.y = Mathf.MoveTowards(btnSkipContainer.transform.localPosition.y, - 228, Time.deltaTime * 200);
			btnSkipContainer.transform.localPosition = newPos;
		}
	}
	
	/// <summary>
	/// The touch handlers only change the button's look, and only on this machine's turn.
	/// </summary>
	public virtual void  OnTouchDownBtnSkipDefense() {
		if (GetIsTurn() == false) return;
		btnSkip.SendMessage("SetState", "on", SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void  OnTouchOutBtnSkipDefense() {
		if (GetIsTurn() == false) return;
		btnSkip.SendMessage("SetState", "off", SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// The peer is told first, then both run SkipDefense, so the defense phase ends on both
	/// machines.
	/// </summary>
	public virtual void  OnClickBtnSkipDefense() {
		if (GetIsTurn() == false) return;
		if (gameMode == GameMode.Multiplayer) {
			networkEngine.networkView.RPC("NetworkOnClickBtnSkipDefense", RPCMode.Others);
		}
		SkipDefense();
	}
	
	/// <summary>
	/// Marks the defense phase done and shows the button as pressed. It has no turn check, so the
	/// network call can run it.
	/// </summary>
	public virtual void  SkipDefense() {
		choseDefense = true;
		btnSkip.SendMessage("SetState", "on", SendMessageOptions.DontRequireReceiver);
		sfxClickButton.audio.Play();
	}
	
	public virtual GameObject  GetDragArrow() {
		return dragArrow;
	}
	
	public virtual bool  GetChoseDefense() {
		return choseDefense;
	}
	
	public virtual string  GetSide() {
		return side;
	}
	
	public virtual int  GetGameMode() {
		return gameMode;
	}
	
	/// <summary>
	/// True when a human on this machine controls the current side. In mode 1 both sides are human,
	/// so it is always true there.
	/// </summary>
	public virtual bool  GetIsTurn() {
		if (gameMode == 0 || gameMode == 3) {
			if (side == "Sylvania") { return false; }
		}
		if (gameMode == GameMode.Multiplayer) {
			if (Network.isServer) {
				if (side == "Sylvania") { return false; }
			} else {
				if (side == "Freedonia") { return false; }
			}
		}
		return true;
	}
	
	public virtual int  GetJammerFreedoniaCount() {
		return jammerFreedoniaCount;
	}
	
	public virtual int  GetJammerSylvaniaCount() {
		return jammerSylvaniaCount;
	}
	
	/// <summary>
	/// The value is stored as given; zero also hides Sylvania's jammer indicator. The return value
	/// is always 0.
	/// </summary>
	public virtual int  SetJammerSylvaniaCount(int value) {
		jammerSylvaniaCount = value;
		if (jammerSylvaniaCount == 0) { jammerSylvania.active = false; }
		
		return 0;
	}
	
	/// <summary>
	/// Indices 1 to 3 map to the stored defense buttons; any other index gives null.
	/// </summary>
	public virtual DefenseButton  GetDefenseButton(int index) {
		switch (index) {
			case 1:
				return btnDefense1;
			case 2:
				return btnDefense2;
			case 3:
				return btnDefense3;
			default:
				return null;
		}
	}
	
	/// <summary>
	/// Only the server, or a local game, rolls the wind; the client gets it through NetworkSetWind.
	/// </summary>
	private void  SetWind() {
		// && binds tighter than ||, so only a multiplayer client returns here.
		if (gameMode == GameMode.Multiplayer && Network.isServer == false) return;
		
		// Random.Range(0, 51) picks an int from 0 to 50, which becomes 0..2 in steps of 0.04. For
		// example, a roll of 30 gives 1.2.
		float newWind = Random.Range(0, 51);
		if (newWind != 0) { newWind = newWind / 25; }
		// The local side shadows the field and only picks the sign: a roll of 2 gives -1. A roll
		// of 30 with sign -1 gives a wind of -1.2.
		int side = Random.Range(1, 3);
		if (side == 2) { side = -1; }
		wind = newWind * side;
		
		UpdateWindUI();
		
		if (gameMode == GameMode.Multiplayer) {
			networkEngine.networkView.RPC("NetworkSetWind", RPCMode.Others, wind);
		}
	}
	
	public virtual float  GetWind() {
		return wind;
	}
	
	/// <summary>
	/// Shows the wind's direction by flipping the icon on x, and its strength as a word. Against
	/// the computer at difficulty 2, the value is hidden as "??".
	/// </summary>
	public virtual void  UpdateWindUI() {
		// The hidden mode only changes the display; wind still holds its value and still affects
		// play.
		if (gameMode == 0 || gameMode == 3) {
			int difficulty = PlayerPrefs.GetInt("difficulty");
			if (difficulty == 2) {
				Vector3 newScale = iconWind.transform.localScale;
				newScale.x = 44;
				iconWind.transform.localScale = newScale;
				textWind.text = "??";
				return;
			}
		}
		
		// Zero wind shows "NONE" with the icon facing right.
		if (wind == 0) {
			Vector3 newScale = iconWind.transform.localScale;
			newScale.x = 44;
			iconWind.transform.localScale = newScale;
			textWind.text = "NONE";
		} else {
			iconWind.renderer.enabled = true;
			if (wind >= 0) {
				Vector3 newScale = iconWind.transform.localScale;
				newScale.x = 44;
				iconWind.transform.localScale = newScale;
			} else {
				Vector3 newScale = iconWind.transform.localScale;
				newScale.x = - 44;
				iconWind.transform.localScale = newScale;
			}
			// Bands on the absolute wind: up to 0.5 is LIGHT, up to 1 MEDIUM, up to 1.5 HEAVY, and
			// above that WICKED. A wind of -1.2 shows HEAVY with the icon flipped left.
			float newWind = Mathf.Abs(wind);
			if (newWind <= 0.5f) {
				textWind.text = "LIGHT";
			} else if (newWind <= 1) {
				textWind.text = "MEDIUM";
			} else if (newWind <= 1.5f) {
				textWind.text = "HEAVY";
			} else {
				textWind.text = "WICKED";
			}
		}
	}
	
	/// <summary>
	/// Rebuilt every frame from tags, so each array lists the objects present at the start of this
	/// frame's Update. The getters below return these arrays.
	/// </summary>
	private void  SetGroups() {
		troopsFreedonia = GameObject.FindGameObjectsWithTag("Troop Freedonia");
		troopsSylvania = GameObject.FindGameObjectsWithTag("Troop Sylvania");
		tanksFreedonia = GameObject.FindGameObjectsWithTag("Tank Freedonia");
		tanksSylvania = GameObject.FindGameObjectsWithTag("Tank Sylvania");
		barricadesFreedonia = GameObject.FindGameObjectsWithTag("Barricade Freedonia");
		barricadesSylvania = GameObject.FindGameObjectsWithTag("Barricade Sylvania");
	}
	
	public virtual GameObject[] GetTroopsFreedonia() {
		return troopsFreedonia;
	}
	
	public virtual GameObject[] GetTroopsSylvania() {
		return troopsSylvania;
	}
	
	public virtual GameObject[] GetTanksFreedonia() {
		return tanksFreedonia;
	}
	
	public virtual GameObject[] GetTanksSylvania() {
		return tanksSylvania;
	}
	
	public virtual GameObject[] GetBarricadesFreedonia() {
		return barricadesFreedonia;
	}
	
	public virtual GameObject[] GetBarricadesSylvania() {
		return barricadesSylvania;
	}
	
	/// <summary>
	/// "1" or any other non-zero number opens the pause popup; "0" closes the current popup and
	/// resets the pause button. Text that is not a number makes int.Parse throw.
	/// </summary>
	public virtual void  Pause(string boolStr) {
		int boolInt = int.Parse(boolStr);
		if (boolInt != 0) {
			gameObject.SendMessage("OpenPopupType", "PopupPause", SendMessageOptions.DontRequireReceiver);
		} else {
			gameObject.SendMessage("CloseCurrentPopup", SendMessageOptions.DontRequireReceiver);
			btnPause.SendMessage("OnTouchOut", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public virtual bool  GetGameOver() {
		return gameOver;
	}
	
	public virtual string  GetWinner() {
		return winner;
	}
	
	/// <summary>
	/// Coroutine for the end screen. It settles the winner and the bonuses, waits while they are
	/// shown, saves wins, losses and scores, awards leaderboard entries and accolades, and opens
	/// the game-over popup.
	/// </summary>
	public virtual IEnumerator EndGame() {
		// Set first, so repeated EndGameBy* calls return early, and so ModifyScore adds points
		// that arrive from now on to the final totals.
		gameOver = true;
		
		Base baseFreedoniaScript = baseFreedonia.GetComponent(typeof(Base)) as Base;
		Base baseSylvaniaScript = baseSylvania.GetComponent(typeof(Base)) as Base;
		// This first winner from base death is provisional; the score comparison below replaces
		// it.
		if (baseFreedoniaScript.GetDead()) { winner = "Sylvania"; }
		else { winner = "Freedonia"; }
		
		musicGameplay.audio.Stop();
		sfxGameOver.audio.Play();
		// The tint is switched on with its renderer off for the half-second pause. Near the end,
		// its renderer is turned back on and the tint is deactivated.
		tint.active = true;
		tint.renderer.enabled = false;
		yield return new WaitForSeconds(0.5f);
		
		int buildings = 0;
		// A dead base counts as zero buildings. Health 250 gives ceil(2.5) = 3, and health 120
		// gives 2.
		if (!(baseFreedoniaScript.GetDead())) buildings = (int)Mathf.Ceil((float)baseFreedoniaScript.GetHealth() / 100);
		buildingsRemainingFreedonia = buildings;
		buildings = 0;
		if (!(baseSylvaniaScript.GetDead())) buildings = (int)Mathf.Ceil((float)baseSylvaniaScript.GetHealth() / 100);
		buildingsRemainingSylvania = buildings;
		
		// Only the leader gets the bonus, paid on the margin: 3 against 2 leaves Freedonia 1
		// building, worth 500. ShowEndGameBonus later reads the same margin to show the amount.
		if (buildingsRemainingFreedonia > buildingsRemainingSylvania) {
			buildingsRemainingFreedonia -= buildingsRemainingSylvania;
			finalScoreFreedonia += buildingsRemainingFreedonia * 500;
			endGameBonusesFreedonia.Push("collaterial damage");
		} else if (buildingsRemainingSylvania > buildingsRemainingFreedonia) {
			buildingsRemainingSylvania -= buildingsRemainingFreedonia;
			finalScoreSylvania += buildingsRemainingSylvania * 500;
			endGameBonusesSylvania.Push("collaterial damage");
		}
		else { buildingsRemainingSylvania = 0; }
		
		// Final scores decide the winner, with equal scores giving "Tie". Winning on points counts
		// even when your own base was destroyed.
		if (finalScoreFreedonia > finalScoreSylvania) {
			winner = "Freedonia";
			endGameBonusesFreedonia.Push("victory");
			endGameBonusesSylvania.Push("loss");
		} else if (finalScoreFreedonia < finalScoreSylvania) {
			winner = "Sylvania";
			endGameBonusesFreedonia.Push("loss");
			endGameBonusesSylvania.Push("victory");
		} else { winner = "Tie"; }
		
		// TKO goes to a side that outscored the other even though its own base fell.
		if (baseSylvaniaScript.GetDead() && finalScoreFreedonia < finalScoreSylvania) { endGameBonusesSylvania.Push("tko"); }
		if (baseFreedoniaScript.GetDead() && finalScoreSylvania < finalScoreFreedonia) { endGameBonusesFreedonia.Push("tko"); }
		
		// The playback loop runs for the longer of the two bonus lists.
		int length = 0;
		if (endGameBonusesFreedonia.length >= endGameBonusesSylvania.length) {
			length = endGameBonusesFreedonia.length;
		} else {
			length = endGameBonusesSylvania.length;
		}
		int wins = PlayerPrefs.GetInt("wins");
		if (wins == 0) { wins = 0; }
		int losses = PlayerPrefs.GetInt("losses");
		if (losses == 0) { losses = 0; }
		// In modes 0, 1 and 3, the lifetime win/loss record is kept from Freedonia's side. In
		// multiplayer, the server counts as Freedonia and the client as Sylvania. A tie records
		// nothing.
		if (finalScoreFreedonia > finalScoreSylvania) {
			if (gameMode == 0 || gameMode == 1 || gameMode == 3) {
				PlayerPrefs.SetInt("wins", wins + 1);
			} else if (gameMode == GameMode.Multiplayer) {
				if (Network.isServer) {
					PlayerPrefs.SetInt("wins", wins + 1);
				} else {
					PlayerPrefs.SetInt("losses", losses + 1);
				}
			}
		} else if (finalScoreSylvania > finalScoreFreedonia) {
			if (gameMode == 0 || gameMode == 1 || gameMode == 3) {
				PlayerPrefs.SetInt("losses", losses + 1);
			} else if (gameMode == GameMode.Multiplayer) {
				if (Network.isServer == false) {
					PlayerPrefs.SetInt("wins", wins + 1);
				} else {
					PlayerPrefs.SetInt("losses", losses + 1);
				}
			}
		}
		
		// Mode 1 sets each menu score to its final total in one step and waits 4 seconds.
		if (gameMode == 1) {
			attacksFreedonia.ModifyScore(finalScoreFreedonia - attacksFreedonia.GetScore());
			attacksSylvania.ModifyScore(finalScoreSylvania - attacksSylvania.GetScore());
			yield return new WaitForSeconds(4);
		} else {
			// Each index plays Freedonia's bonus and then Sylvania's. A popup shown for the local
			// player's side adds 1.5 s, and the rest of 5 s is waited out at the end. Three
			// bonuses take 4.5 s, then 0.5 s; four take 6 s, with no extra wait.
			float delays = 0;
			float delay = 0;
			for (int i = 0; i < length; i++) {
				string bonus = null;
				bool showPopup = false;
				delay = 0;
				// Against the computer, Freedonia's bonuses show popups while Sylvania's only add
				// score; in multiplayer each peer shows only its own side's.
				if (i < endGameBonusesFreedonia.length) {
					bonus = ((string)endGameBonusesFreedonia[i]).ToString();
					if (gameMode == 0 || gameMode == 1 || gameMode == 3) {
						delay = 1.5f;
						showPopup = true;
					} else if (gameMode == GameMode.Multiplayer) {
						if (Network.isServer) {
							delay = 1.5f;
							showPopup = true;
						}
					}
					ShowEndGameBonus(bonus, attacksFreedonia, showPopup);
				}
				showPopup = false;
				// Sylvania's popups show only on a multiplayer client. In other modes they only
				// update the score.
				if (i < endGameBonusesSylvania.length) {
					bonus = ((string)endGameBonusesSylvania[i]).ToString();
					if (gameMode == GameMode.Multiplayer) {
						if (!(Network.isServer)) {
							delay = 1.5f;
							showPopup = true;
						}
					}
					ShowEndGameBonus(bonus, attacksSylvania, showPopup);
				}
				delays += delay;
				yield return new WaitForSeconds(delay);
			}
			// The extra wait is never negative.
			delay = 5 - delays;
			if (delay < 0) { delay = 0; }
			yield return new WaitForSeconds(delay);
		}
		
		int difficulty = 0;
		if (gameMode == 0 || gameMode == 3) { difficulty = PlayerPrefs.GetInt("difficulty"); }
		// The wolverines accolade needs mode 3, difficulty 2 and at least 300 seconds of real time
		// since the game started.
		if (gameMode == 3) {
			if (Time.realtimeSinceStartup - startTime >= 300) {
				if (difficulty == 2) {
					AddAccolade("wolverines");
				}
			}
		}
		
		// A tie plays Sylvania's victory music, because the test only checks for Freedonia.
		tint.renderer.enabled = true;
		tint.active = false;
		if (winner == "Freedonia") { musicWinFreedonia.audio.Play(); }
		else { musicWinSylvania.audio.Play(); }
		// Leaderboard checks run only for a winning local human. The difficulty and the mode index
		// (0 to 3) go with the score; in mode 3 the player's score is checked whether or not they
		// won.
		if (global) {
			if (gameMode == 0) {
				if (winner == "Freedonia")
				globalScript.CheckScore(textPlayer1.text, attacksFreedonia.GetAccuracy(), string.Empty, finalScoreFreedonia, difficulty, 0, true);
			} else if (gameMode == 1) {
				if (winner == "Freedonia")
				globalScript.CheckScore(textPlayer1.text, attacksFreedonia.GetAccuracy(), string.Empty, finalScoreFreedonia, 0, 1, true);
				if (winner == "Sylvania")
				globalScript.CheckScore(textPlayer2.text, attacksSylvania.GetAccuracy(), string.Empty, finalScoreSylvania, 0, 1, false);
			} else if (gameMode == GameMode.Multiplayer) {
				// The record is read again so the label includes the win or loss just saved.
				wins = PlayerPrefs.GetInt("wins");
				if (wins == 0) { wins = 0; }
				losses = PlayerPrefs.GetInt("losses");
				if (losses == 0) { losses = 0; }
				labelWinLoss = wins + "/" + losses;
				if (winner == "Freedonia" && Network.isServer) {
					globalScript.CheckScore(textPlayer1.text, attacksFreedonia.GetAccuracy(), labelWinLoss, finalScoreFreedonia, 0, 2, true);
				}
				if (winner == "Sylvania" && !(Network.isServer)) {
					globalScript.CheckScore(textPlayer2.text, attacksSylvania.GetAccuracy(), labelWinLoss, finalScoreSylvania, 0, 2, true);
				}
			} else if (gameMode == 3) {
				globalScript.CheckScore(textPlayer1.text, attacksFreedonia.GetAccuracy(), string.Empty, finalScoreFreedonia, difficulty, 3, true);
			}
			
		}
		// Both menu scores are saved, where the game-over popup can read them.
		PlayerPrefs.SetInt("scoreFreedonia", attacksFreedonia.GetScore());
		PlayerPrefs.SetInt("scoreSylvania", attacksSylvania.GetScore());
		gameObject.SendMessage("OpenPopupType", "PopupGameOver", SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Ends the game when a base is destroyed. It takes both menu scores as the starting totals,
	/// and adds a 25000 surgical strike to the surviving side if it is still eligible. gameOver
	/// makes later calls do nothing.
	/// </summary>
	public virtual void  EndGameByDamage() {
		if (gameOver) { return; }
		
		finalScoreFreedonia = attacksFreedonia.GetScore();
		finalScoreSylvania = attacksSylvania.GetScore();
		
		Base base1 = baseFreedonia.GetComponent(typeof(Base)) as Base;
		// The Freedonia base is the one checked: if it stands, Freedonia is treated as the side
		// that destroyed the enemy base.
		if (!(base1.GetDead())) {
			if (canSurgicalStrikeFreedonia == true) {
				endGameBonusesFreedonia.Push("surgical strike");
				finalScoreFreedonia += 25000;
			}
		} else {
			if (canSurgicalStrikeSylvania == true) {
				endGameBonusesSylvania.Push("surgical strike");
				finalScoreSylvania += 25000;
			}
		}
		
		// EndGame sets gameOver itself. Until it runs, another call could pass the check above.
		StartCoroutine(EndGame());
	}
	
	/// <summary>
	/// Ends the game by surrender. The surrendering side's base gets the Surrender message, and the
	/// other side gets the squatter bonus of 2500.
	/// </summary>
	public virtual void  EndGameBySurrender(string @base) {
		if (gameOver) { return; }
		
		finalScoreFreedonia = attacksFreedonia.GetScore();
		finalScoreSylvania = attacksSylvania.GetScore();
		
		// Any value other than "Freedonia" means Sylvania surrendered.
		if (@base == "Freedonia") {
			baseFreedonia.SendMessage("Surrender", SendMessageOptions.DontRequireReceiver);
			endGameBonusesSylvania.Push("squatter");
			finalScoreSylvania += 2500;
		} else {
			baseSylvania.SendMessage("Surrender", SendMessageOptions.DontRequireReceiver);
			endGameBonusesFreedonia.Push("squatter");
			finalScoreFreedonia += 2500;
		}
		
		StartCoroutine(EndGame());
	}
	
	public virtual void  CancelCanSurgicalStrikeFreedonia() {
		canSurgicalStrikeFreedonia = false;
	}
	
	public virtual void  CancelCanSurgicalStrikeSylvania() {
		canSurgicalStrikeSylvania = false;
	}
	
	/// <summary>
	/// Takes "team,hit", for example "1,1" for a Freedonia hit. The shot always counts on that
	/// team's attack menu, and counts toward lifetime PlayerPrefs accuracy only when this machine's
	/// player fired it.
	/// </summary>
	public virtual void  ModifyMissleAccuracy(string modifier) {
		string[] mods = modifier.Split(","[0]);
		int team = int.Parse(mods[0]);
		int hit = int.Parse(mods[1]);
		
		AttacksMenu attacks = null;
		if (team == 1) { attacks = attacksFreedonia; }
		else { attacks = attacksSylvania; }
		// Any non-zero hit value counts as one hit.
		attacks.ModifyMisslesShot(1);
		if (hit != 0) { attacks.ModifyMisslesHit(1); }
		
		// Locally, only Freedonia's shots count toward lifetime stats, mode 1 included. In
		// multiplayer each peer counts only its own side's shots.
		if (gameMode == 0 || gameMode == 1 || gameMode == 3) {
			if (team == 2) { return; }
		} else if (gameMode == GameMode.Multiplayer) {
			if (team == 2 && Network.isServer) { return; }
			if (team == 1 && !Network.isServer) { return; }
		}
		
		int total = PlayerPrefs.GetInt("misslesShot");
		if (total == 0) { total = 0; }
		PlayerPrefs.SetInt("misslesShot", total + 1);
		if (hit == 0) { return; }
		int h = PlayerPrefs.GetInt("misslesHit");
		if (h == 0) { h = 0; }
		PlayerPrefs.SetInt("misslesHit", h + 1);
	}
	
	/// <summary>
	/// Takes "team,hit" for base-aimed shots. A zero hit value removes that team's surgical-strike
	/// eligibility. The value itself is passed on to the menu's hits-in-a-row count.
	/// </summary>
	public virtual void  ModifyMissleToBaseCount(string modifier) {
		string[] mods = modifier.Split(","[0]);
		int team = int.Parse(mods[0]);
		int hit = int.Parse(mods[1]);
		
		AttacksMenu attacks = null;
		if (team == 1) {
			attacks = GameObject.Find("AttacksFreedonia").GetComponent(typeof(AttacksMenu)) as AttacksMenu;
			// One miss is enough to lose the surgical strike for the rest of the game.
			if (hit == 0) {
				CancelCanSurgicalStrikeFreedonia();
			}
		} else {
			attacks = GameObject.Find("AttacksSylvania").GetComponent(typeof(AttacksMenu)) as AttacksMenu;
			if (hit == 0) {
				CancelCanSurgicalStrikeSylvania();
			}
		}
		attacks.SetMissleToBaseHitsInARow(hit);
	}
	
	/// <summary>
	/// Takes "team,x,y". The score goes to the team on every peer, and the popup appears at x, y
	/// with z -99 under this object.
	/// </summary>
	public virtual void  ShowMassDestructionBonus(string bonus) {
		string[] bonusParams = bonus.Split(","[0]);
		int team = int.Parse(bonusParams[0]);
		float x = float.Parse(bonusParams[1]);
		float y = float.Parse(bonusParams[2]);
		
		// ModifyScore also adds to the final total if the game has already ended.
		ModifyScore(team, 500);
		
		GameObject objBonus = Instantiate(prefabBonusMassDestruction) as GameObject;
		objBonus.transform.parent = transform;
		Vector3 newPos = objBonus.transform.position;
		newPos.x = x;
		objBonus.transform.position = newPos;
		newPos = objBonus.transform.position;
		newPos.y = y;
		objBonus.transform.position = newPos;
		newPos = objBonus.transform.position;
		newPos.z = - 99;
		objBonus.transform.position = newPos;
		
		// In multiplayer the popup stays only on the peer that owns the team, and only that peer
		// records the accolade. Against the computer only Freedonia earns it, and mode 1 earns
		// none.
		bool newAccolade = false;
		// && binds tighter than ||: the popup is removed when team 1 is shown on the client or
		// team 2 on the server.
		if (gameMode == GameMode.Multiplayer) {
			if (team == 1 && !Network.isServer || team == 2 && Network.isServer) {
				Destroy(objBonus);
			} else {
				newAccolade = true;
			}
		} else if (gameMode == 0 || gameMode == 3) {
			if (team == 1) { newAccolade = true; }
		}
		if (!(newAccolade)) return;
		
		AddAccolade("mass destruction");
	}
	
	/// <summary>
	/// Same flow as ShowMassDestructionBonus, worth 1000 and tied to the can opener accolade.
	/// </summary>
	public virtual void  ShowCanOpenerBonus(string bonus) {
		string[] bonusParams = bonus.Split(","[0]);
		int team = int.Parse(bonusParams[0]);
		float x = float.Parse(bonusParams[1]);
		float y = float.Parse(bonusParams[2]);
		
		ModifyScore(team, 1000);
		
		GameObject objBonus = Instantiate(prefabBonusCanOpener) as GameObject;
		objBonus.transform.parent = transform;
		Vector3 newPos = objBonus.transform.position;
		newPos.x = x;
		objBonus.transform.position = newPos;
		newPos = objBonus.transform.position;
		newPos.y = y;
		objBonus.transform.position = newPos;
		newPos = objBonus.transform.position;
		newPos.z = - 99;
		objBonus.transform.position = newPos;
		
		bool newAccolade = false;
		if (gameMode == GameMode.Multiplayer) {
			if (team == 1 && !Network.isServer || team == 2 && Network.isServer) {
				Destroy(objBonus);
			} else {
				newAccolade = true;
			}
		} else if (gameMode == 0 || gameMode == 3) {
			if (team == 1) { newAccolade = true; }
		}
		if (!(newAccolade)) return;
		
		AddAccolade("can opener");
	}
	
	/// <summary>
	/// Same flow as ShowMassDestructionBonus, worth 1000 and tied to the blitz accolade.
	/// </summary>
	public virtual void  ShowBlitzBonus(string bonus) {
		string[] bonusParams = bonus.Split(","[0]);
		int team = int.Parse(bonusParams[0]);
		float x = float.Parse(bonusParams[1]);
		float y = float.Parse(bonusParams[2]);
		
		ModifyScore(team, 1000);
		
		GameObject objBonus = Instantiate(prefabBonusBlitz) as GameObject;
		objBonus.transform.parent = transform;
		Vector3 newPos = objBonus.transform.position;
		newPos.x = x;
		objBonus.transform.position = newPos;
		newPos = objBonus.transform.position;
		newPos.y = y;
		objBonus.transform.position = newPos;
		newPos = objBonus.transform.position;
		newPos.z = - 99;
		objBonus.transform.position = newPos;
		
		bool newAccolade = false;
		if (gameMode == GameMode.Multiplayer) {
			if (team == 1 && !Network.isServer || team == 2 && Network.isServer) {
				Destroy(objBonus);
			} else {
				newAccolade = true;
			}
		} else if (gameMode == 0 || gameMode == 3) {
			if (team == 1) { newAccolade = true; }
		}
		if (!(newAccolade)) return;
		
		AddAccolade("blitz");
	}
	
	/// <summary>
	/// Takes "team,x,y,type" for streaks of base hits. Types 2 to 5 pay 500, 1000, 1500 and 2500,
	/// and each has its own popup and accolade.
	/// </summary>
	public virtual void  ShowMissleHitBaseBonus(string bonus) {
		string[] bonusParams = bonus.Split(","[0]);
		int team = int.Parse(bonusParams[0]);
		float x = float.Parse(bonusParams[1]);
		float y = float.Parse(bonusParams[2]);
		int type = int.Parse(bonusParams[3]);
		
		// With a type outside 2..5, the value stays 0 and no popup is created.
		int value = 0;
		switch (type) {
			case 2:
				value = 500;
				break;
			case 3:
				value = 1000;
				break;
			case 4:
				value = 1500;
				break;
			case 5:
				value = 2500;
				break;
		}
		
		ModifyScore(team, value);
		
		GameObject objBonus = null;
		// The popup is picked by type, the same way the score was.
		switch (type) {
			case 2:
				objBonus = Instantiate(prefabBonusDouble) as GameObject;
				break;
			case 3:
				objBonus = Instantiate(prefabBonusTurkey) as GameObject;
				break;
			case 4:
				objBonus = Instantiate(prefabBonusHamBone) as GameObject;
				break;
			case 5:
				objBonus = Instantiate(prefabBonusFiveBagger) as GameObject;
				break;
		}
		objBonus.transform.parent = transform;
		Vector3 newPos = objBonus.transform.position;
		newPos.x = x;
		objBonus.transform.position = newPos;
		newPos = objBonus.transform.position;
		newPos.y = y;
		objBonus.transform.position = newPos;
		newPos = objBonus.transform.position;
		newPos.z = - 99;
		objBonus.transform.position = newPos;
		
		bool newAccolade = false;
		if (gameMode == GameMode.Multiplayer) {
			if (team == 1 && !Network.isServer || team == 2 && Network.isServer) {
				Destroy(objBonus);
			} else {
				newAccolade = true;
			}
		} else if (gameMode == 0 || gameMode == 3) {
			if (team == 1) { newAccolade = true; }
		}
		if (!(newAccolade)) return;
		
		switch (type) {
			case 2:
				AddAccolade("double");
				break;
			case 3:
				AddAccolade("turkey");
				break;
			case 4:
				AddAccolade("hambone");
				break;
			case 5:
				AddAccolade("five bagger");
				break;
		}
	}
	
	/// <summary>
	/// Pays out one end-game bonus to the given menu, and shows its popup and records its accolade
	/// only when show is true. The popup goes far above the play area at (0, 2000, 0), under this
	/// object.
	/// </summary>
	private void  ShowEndGameBonus(string type, AttacksMenu menu, bool show) {
		GameObject objBonus = null;
		switch (type) {
			case "surgical strike":
				// Keys that change score change it on every peer, so both machines agree on the
				// menu totals.
				menu.ModifyScore(25000);
				if (show) { objBonus = Instantiate(prefabBonusSurgicalStrike) as GameObject; }
				break;
			case "squatter":
				menu.ModifyScore(2500);
				if (show) { objBonus = Instantiate(prefabBonusSquatter) as GameObject; }
				break;
			case "unacceptable losses":
				menu.ModifyScore(- 2500);
				if (show) { objBonus = Instantiate(prefabBonusUnacceptableLosses) as GameObject; }
				break;
			// The amount comes from the building margin EndGame left for that menu's side. A
			// margin of 1 shows "+500".
			case "collaterial damage":
				int bonusValue = 0;
				if (menu.gameObject.name == "AttacksFreedonia") { bonusValue = buildingsRemainingFreedonia * 500; }
				else { bonusValue = buildingsRemainingSylvania * 500; }
				menu.ModifyScore(bonusValue);
				if (show) {
					objBonus = Instantiate(prefabBonusCollateralDamage) as GameObject;
					Bonus bonusText = objBonus.GetComponent(typeof(Bonus)) as Bonus;
					bonusText.SetText("+" + bonusValue.ToString());
				}
				break;
			case "war of attrition":
				menu.ModifyScore(2500);
				if (show) { objBonus = Instantiate(prefabBonusWarOfAttrition) as GameObject; }
				break;
			// TKO and victory change no score. Mode 3 shows neither popup, so it records neither
			// accolade.
			case "tko":
				if (gameMode == 3) { break; }
				if (show) { objBonus = Instantiate(prefabBonusTKO) as GameObject; }
				break;
			case "victory":
				if (gameMode == 3) { break; }
				if (show) { objBonus = Instantiate(prefabBonusVictory) as GameObject; }
				break;
			case "loss":
				break;
		}
		// Keys with no popup, such as "loss" or anything shown with show false, end here.
		if (!objBonus) { return; }
		objBonus.transform.parent = transform;
		Vector3 newPos = objBonus.transform.position;
		newPos.x = 0;
		objBonus.transform.position = newPos;
		newPos = objBonus.transform.position;
		newPos.y = 2000;
		objBonus.transform.position = newPos;
		newPos = objBonus.transform.position;
		newPos.z = 0;
		objBonus.transform.position = newPos;
		
		// Accolades follow the popup, so only the local player's side earns them.
		if (show) { AddAccolade(type); }
	}
	
	/// <summary>
	/// Team 1 is Freedonia; any other value means Sylvania.
	/// </summary>
	public virtual void  ModifyScore(int team, int value) {
		AttacksMenu attacks = null;
		if (team == 1) { attacks = attacksFreedonia; }
		else { attacks = attacksSylvania; }
		attacks.ModifyScore(value);
		// Points that land after the game has ended, such as the last blast's, still count in its
		// final score.
		if (gameOver) { if (team == 1) finalScoreFreedonia += value; else finalScoreSylvania += value; }
	}
	
	/// <summary>
	/// Adds one to a lifetime accolade counter in PlayerPrefs and reports progress toward its
	/// achievement. It does nothing without a Global object, in mode 1, or for types it does not
	/// know.
	/// </summary>
	public virtual void  AddAccolade(string type) {
		if (!(global)) return;
		// Mode 1 never awards accolades.
		if (gameMode == 1) return;
		
		string trophy = string.Empty;
		switch (type) {
			case "surgical strike":
				trophy = "SurgicalStrike";
				break;
			case "squatter":
				trophy = "Squatter";
				break;
			case "tko":
				trophy = "TKO";
				break;
			case "double":
				trophy = "SDouble";
				break;
			case "turkey":
				trophy = "Turkey";
				break;
			case "hambone":
				trophy = "Hambone";
				break;
			case "five bagger":
				trophy = "FiveBagger";
				break;
			case "mass destruction":
				trophy = "MassDestruction";
				break;
			case "can opener":
				trophy = "CanOpener";
				break;
			case "blitz":
				trophy = "Blitz";
				break;
			case "victory":
				if (gameMode == 0 || gameMode == 3) {
					trophy = "WinSinglePlayer";
				} else if (gameMode == GameMode.Multiplayer) {
					trophy = "WinMultiplayer";
				}
				break;
			case "wolverines":
				trophy = "Wolverines";
				break;
		}
		// Unknown types, and "victory" in a mode without a trophy, stop here.
		if (trophy.Length == 0) return;
		
		// The counter keys are "accolade_" plus the trophy name; a missing key reads as 0, so the
		// first award stores 1.
		int value = PlayerPrefs.GetInt("accolade_" + trophy);
		++value;
		PlayerPrefs.SetInt("accolade_" + trophy, value);
		
		// Progress is the count over the target, times 100. A target of 1 reports 100 on the first
		// award; a double count of 10 over 50 reports 20. Counts above the target report more than
		// 100.
		switch (type) {
			case "surgical strike":
				globalScript.GetObjectiveC().submitAchievementToGameCenter("Surgeon", (int)Mathf.Round((float.Parse(value.ToString())) / 1 * 100));
				break;
			case "squatter":
				globalScript.GetObjectiveC().submitAchievementToGameCenter("UnwelcomeGuest", (int)Mathf.Round((float.Parse(value.ToString())) / 25 * 100));
				break;
			case "tko":
				globalScript.GetObjectiveC().submitAchievementToGameCenter("TKO", (int)Mathf.Round((float.Parse(value.ToString())) / 1 * 100));
				break;
			case "double":
				globalScript.GetObjectiveC().submitAchievementToGameCenter("DoubleDown", (int)Mathf.Round((float.Parse(value.ToString())) / 50 * 100));
				break;
			case "turkey":
				globalScript.GetObjectiveC().submitAchievementToGameCenter("TurkeyShoot", (int)Mathf.Round((float.Parse(value.ToString())) / 50 * 100));
				break;
			case "hambone":
				globalScript.GetObjectiveC().submitAchievementToGameCenter("HamboneSolo", (int)Mathf.Round((float.Parse(value.ToString())) / 50 * 100));
				break;
			case "five bagger":
				globalScript.GetObjectiveC().submitAchievementToGameCenter("InTheBag", (int)Mathf.Round((float.Parse(value.ToString())) / 50 * 100));
				break;
			case "mass destruction":
				globalScript.GetObjectiveC().submitAchievementToGameCenter("MassDestruction", (int)Mathf.Round((float.Parse(value.ToString())) / 50 * 100));
				break;
			case "can opener":
				globalScript.GetObjectiveC().submitAchievementToGameCenter("CanOpener", (int)Mathf.Round((float.Parse(value.ToString())) / 25 * 100));
				break;
			case "blitz":
				globalScript.GetObjectiveC().submitAchievementToGameCenter("Blitz", (int)Mathf.Round((float.Parse(value.ToString())) / 50 * 100));
				break;
			case "victory":
				if (gameMode == 0 || gameMode == 3) {
					globalScript.GetObjectiveC().submitAchievementToGameCenter("SoVeryLonely", (int)Mathf.Round((float.Parse(value.ToString())) / 100 * 100));
				} else if (gameMode == GameMode.Multiplayer) {
					globalScript.GetObjectiveC().submitAchievementToGameCenter("PlaysWellWithOthers", (int)Mathf.Round((float.Parse(value.ToString())) / 100 * 100));
				}
				break;
			case "wolverines":
				// Wolverines reports full progress on the first award.
				globalScript.GetObjectiveC().submitAchievementToGameCenter("Wolverines", 100);
				break;
		}
	}
	
	/// <summary>
	/// Client side of world setup. It rebuilds the server's terrain and bases from
	/// "name,x,y,z,parent" entries joined by "|" and keeps the string, so Update sends the
	/// handshake next.
	/// </summary>
	public virtual void  NetworkBuildWorld(string world) {
		networkWorld = world;
		string[] girders = networkWorld.Split("|"[0]);
		for (int i = 0; i < girders.Length; i++) {
			string[] girderData = girders[i].Split(","[0]);
			// Entries with fewer than five fields or an unknown name are skipped.
			if (girderData.Length < 5) continue;
			string name = girderData[0];
			string x = girderData[1];
			string y = girderData[2];
			string z = girderData[3];
			string p = girderData[4];
			
			GameObject newGirder = null;
			string k = name;
			switch (k) {
				case "Tile Ramp Down 1(Clone)":
					newGirder = Instantiate(prefabTileRampDown1) as GameObject;
					break;
				case "Tile Ramp Down 2(Clone)":
					newGirder = Instantiate(prefabTileRampDown2) as GameObject;
					break;
				case "Tile Ramp Down 3(Clone)":
					newGirder = Instantiate(prefabTileRampDown3) as GameObject;
					break;
				case "Tile Ramp Up 1(Clone)":
					newGirder = Instantiate(prefabTileRampUp1) as GameObject;
					break;
				case "Tile Ramp Up 2(Clone)":
					newGirder = Instantiate(prefabTileRampUp2) as GameObject;
					break;
				case "Tile Ramp Up 3(Clone)":
					newGirder = Instantiate(prefabTileRampUp3) as GameObject;
					break;
				case "Tile Flat(Clone)":
					newGirder = Instantiate(prefabTileFlat) as GameObject;
					break;
				case "Tile Dirt(Clone)":
					newGirder = Instantiate(prefabTileDirt) as GameObject;
					break;
				case "Base Freedonia(Clone)":
					newGirder = Instantiate(prefabBaseFreedonia) as GameObject;
					baseFreedonia = newGirder;
					break;
				case "Base Sylvania(Clone)":
					newGirder = Instantiate(prefabBaseSylvania) as GameObject;
					baseSylvania = newGirder;
					break;
			}
			if (newGirder == null) continue;
			// The parent is looked up by name, so the same group object must exist on the client.
			newGirder.transform.parent = GameObject.Find(p).transform;
			Vector3 newPos = newGirder.transform.localPosition;
			newPos.x = float.Parse(x);
			newGirder.transform.localPosition = newPos;
			newPos = newGirder.transform.localPosition;
			newPos.y = float.Parse(y);
			newGirder.transform.localPosition = newPos;
			newPos = newGirder.transform.localPosition;
			newPos.z = float.Parse(z);
			newGirder.transform.localPosition = newPos;
		}
		
		// The client plays Sylvania, so its camera starts at Sylvania's base view.
		Vector3 cameraPos = gameplayCamera.transform.position;
		cameraPos.x = baseSylvania.transform.position.x - 470 + offsetPixels;
		gameplayCamera.transform.position = cameraPos;
	}
	
	/// <summary>
	/// Called on both peers through the client's handshake; the next Update then runs
	/// OnGameLoadComplete.
	/// </summary>
	public virtual void  NetworkSetGameLoaded() {
		gameLoaded = true;
	}
	
	/// <summary>
	/// Unlike the local switchSides, this plays the switch sound first.
	/// </summary>
	public virtual void  NetworkSwitchSides() {
		sfxSwitchSides.audio.Play();
		switchSides();
	}
	
	/// <summary>
	/// Replays the peer's deploy. GetIsTurn is false here, so placeSquad and placeTank append to
	/// the index arrays but send nothing back.
	/// </summary>
	public virtual void  NetworkPlaceTroops() {
		placeSquad();
	}
	
	public virtual void  NetworkPlaceTank() {
		placeTank();
	}
	
	/// <summary>
	/// Takes "name,x,y,z,parent". It builds the peer's barricade at the exact position, without
	/// calling placeBarricade, and then ends the turn. Bad input returns before switchSides, so the
	/// sides do not change.
	/// </summary>
	public virtual void  NetworkPlaceBarricade(string networkBarricade) {
		string[] barricadeData = networkBarricade.Split(","[0]);
		if (barricadeData.Length < 5) return;
		string name = barricadeData[0];
		string x = barricadeData[1];
		string y = barricadeData[2];
		string z = barricadeData[3];
		string p = barricadeData[4];
		
		GameObject newBarricade = null;
		if (name == "Barricade Freedonia(Clone)") {
			newBarricade = Instantiate(prefabBarricadeFreedonia) as GameObject;
		} else if (name == "Barricade Sylvania(Clone)") {
			newBarricade = Instantiate(prefabBarricadeSylvania) as GameObject;
		}
		if (newBarricade == null) return;
		newBarricade.transform.parent = GameObject.Find(p).transform;
		Vector3 newPos = newBarricade.transform.localPosition;
		newPos.x = float.Parse(x);
		newBarricade.transform.localPosition = newPos;
		newPos = newBarricade.transform.localPosition;
		newPos.y = float.Parse(y);
		newBarricade.transform.localPosition = newPos;
		newPos = newBarricade.transform.localPosition;
		newPos.z = float.Parse(z);
		newBarricade.transform.localPosition = newPos;
		
		// Appended at the same turn as on the sender, so networkBarricades indices match.
		UnityScript.Lang.Array newNetworkBarricades = new UnityScript.Lang.Array(networkBarricades);
		newNetworkBarricades.Push(newBarricade);
		networkBarricades = newNetworkBarricades.ToBuiltin(typeof(GameObject)) as GameObject[];
		
		switchSides();
	}
	
	/// <summary>
	/// Takes "scale,angle", for example "0.5,150", and sets them on the shared drag arrow for
	/// placeMissle to read.
	/// </summary>
	public virtual void  NetworkPlaceMissle(string networkMissle) {
		string[] missleData = networkMissle.Split(","[0]);
		if (missleData.Length < 2) return;
		string scale = missleData[0];
		string angle = missleData[1];
		
		// x and y scale both get the length, as directMissle sets them.
		Vector3 newScale = dragArrow.transform.localScale;
		newScale.x = float.Parse(scale);
		dragArrow.transform.localScale = newScale;
		
		newScale = dragArrow.transform.localScale;
		newScale.y = float.Parse(scale);
		dragArrow.transform.localScale = newScale;
		
		Vector3 angles = dragArrow.transform.localEulerAngles;
		angles.z = float.Parse(angle);
		dragArrow.transform.localEulerAngles = angles;
		
		// GetIsTurn is false for the remote side, so placeMissle neither sends nor follows this
		// missile.
		placeMissle();
	}
	
	/// <summary>
	/// Called on the client with the server's roll, so both show the same wind. Difficulty 2 still
	/// hides it only in modes 0 and 3.
	/// </summary>
	public virtual void  NetworkSetWind(float value) {
		wind = value;
		UpdateWindUI();
	}
	
	/// <summary>
	/// Takes "index,damage,patch". The troop at that networkTroops index passes the damage to its
	/// direct child named patch.
	/// </summary>
	public virtual void  NetworkDamageTroop(string networkTroop) {
		string[] troopData = networkTroop.Split(","[0]);
		if (troopData.Length < 3) return;
		string index = troopData[0];
		string damage = troopData[1];
		string patch = troopData[2];
		int troopIndex;
		// An index that does not parse or is out of range is ignored. A destroyed troop tests
		// false in Unity, so it is ignored too.
		if (!int.TryParse(index, out troopIndex) || troopIndex < 0 || troopIndex >= networkTroops.Length) return;
		GameObject troop = networkTroops[troopIndex];
		if (!troop) return;
		GameObject hit = null;
		// Only direct children are searched.
		foreach (Transform it in troop.transform) {
			if (it.gameObject.name == patch) {
				hit = it.gameObject;
				break;
			}
		}
		if (!hit) return;
		Troop troopScript = hit.GetComponent(typeof(Troop)) as Troop;
		troopScript.NetworkDamage(damage);
	}
	
	/// <summary>
	/// Takes "index,damage"; the tank at that networkTanks index gets the damage. Bad indices and
	/// destroyed tanks are ignored.
	/// </summary>
	public virtual void  NetworkDamageTank(string networkTank) {
		string[] tankData = networkTank.Split(","[0]);
		if (tankData.Length < 2) return;
		string index = tankData[0];
		string damage = tankData[1];
		int tankIndex;
		if (!int.TryParse(index, out tankIndex) || tankIndex < 0 || tankIndex >= networkTanks.Length) return;
		GameObject tank = networkTanks[tankIndex];
		if (!tank) return;
		Tank tankScript = tank.GetComponent(typeof(Tank)) as Tank;
		tankScript.NetworkDamage(damage);
	}
	
	/// <summary>
	/// Takes "index,damage"; the barricade at that networkBarricades index gets the damage. Bad
	/// indices and destroyed barricades are ignored.
	/// </summary>
	public virtual void  NetworkDamageBarricade(string networkBarricade) {
		string[] barricadeData = networkBarricade.Split(","[0]);
		if (barricadeData.Length < 2) return;
		string index = barricadeData[0];
		string damage = barricadeData[1];
		int barricadeIndex;
		if (!int.TryParse(index, out barricadeIndex) || barricadeIndex < 0 || barricadeIndex >= networkBarricades.Length) return;
		GameObject barricade = networkBarricades[barricadeIndex];
		if (!barricade) return;
		Barricade barricadeScript = barricade.GetComponent(typeof(Barricade)) as Barricade;
		barricadeScript.NetworkDamage(damage);
	}
	
	/// <summary>
	/// Takes "name,damage,defense,team". The base found by name takes the damage, and any defense
	/// other than "none" goes to team "1"'s (Freedonia's) defense menu or to Sylvania's.
	/// </summary>
	public virtual void  NetworkDamageBase(string networkBase) {
		string[] baseData = networkBase.Split(","[0]);
		if (baseData.Length < 4) return;
		string name = baseData[0];
		string damage = baseData[1];
		string defense = baseData[2];
		string team = baseData[3];
		
		GameObject _base = GameObject.Find(name);
		Base baseScript = _base.GetComponent(typeof(Base)) as Base;
		baseScript.NetworkDamage(damage);
		
		// Any team value other than "1" goes to Sylvania's menu.
		if (defense != "none") {
			DefensesMenu defenses = null;
			if (team == "1") { defenses = defensesFreedonia; }
			else { defenses = defensesSylvania; }
			defenses.AddDefense(defense);
		}
	}
	
	/// <summary>
	/// Takes "type,opponent". UseDefense does not send it back, because the receiver's own side is
	/// the opponent.
	/// </summary>
	public virtual void  NetworkUseDefense(string @defense) {
		string[] _defense = defense.Split(","[0]);
		if (_defense.Length < 2) return;
		string name = _defense[0];
		string opponent = _defense[1];
		
		UseDefense(name, opponent);
	}
	
	public virtual void  NetworkOnClickBtnSkipDefense() {
		SkipDefense();
	}
	
	/// <summary>
	/// The opponent's name goes on the label for the side this peer does not play.
	/// </summary>
	public virtual void  NetworkSetOpponentName(string n) {
		if (Network.isServer) { textPlayer2.text = n; }
		else { textPlayer1.text = n; }
	}
	
	/// <summary>
	/// Takes "accuracy,winLoss", for example "75%,3/2", and shows it on the opponent's side.
	/// Shorter input is ignored.
	/// </summary>
	public virtual void  NetworkSetOpponentStats(string stats) {
		string[] tokens = stats.Split(","[0]);
		if (tokens.Length < 2) return;
		string accuracy = tokens[0];
		string winLoss = tokens[1];
		
		if (Network.isServer) {
			textAccuracy2.text = accuracy;
			textWinLoss2.text = winLoss;
		} else {
			textAccuracy1.text = accuracy;
			textWinLoss1.text = winLoss;
		}
	}
	
	/// <summary>
	/// Give out the arrays that assign network indices; a caller finds an object's index there to
	/// send a NetworkDamage* string.
	/// </summary>
	public virtual GameObject[] GetNetworkTroops() {
		return networkTroops;
	}
	
	public virtual GameObject[] GetNetworkTanks() {
		return networkTanks;
	}
	
	public virtual GameObject[] GetNetworkBarricades() {
		return networkBarricades;
	}
	
	/// <summary>
	/// Connection failures and both Unity disconnect callbacks all go to OnConnectionInterruption
	/// with their own message.
	/// </summary>
	public virtual void  OnFinalFailedToConnect() {
		OnConnectionInterruption("Connection interrupted");
	}
	
	/// <summary>
	/// On a disconnect, the server unregisters from the master server and the message popup opens.
	/// </summary>
	public virtual void  OnPlayerDisconnected() {
		OnConnectionInterruption("Opponent left the game");
	}
	
	public virtual void  OnDisconnectedFromServer() {
		OnConnectionInterruption("Opponent left the game");
	}
	
	/// <summary>
	/// Always sets connectionInterrupted, which Update checks during the handshake. Before the game
	/// starts, it does nothing else, and Update later calls OnFinalFailedToConnect to show the
	/// popup.
	/// </summary>
	public virtual void  OnConnectionInterruption(string message) {
		connectionInterrupted = true;
		
		// Update sets gameStarted before calling OnFinalFailedToConnect, so a failed handshake
		// still reaches the popup.
		if (!gameStarted) return;
		if (Network.isServer) { MasterServer.UnregisterHost(); }
		gameObject.SendMessage("OpenPopup", message, SendMessageOptions.DontRequireReceiver);
	}
	
}
