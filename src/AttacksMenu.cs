/*
 * Runs one side's attack panel. It finds the barricade, missile, tank and troops buttons among its
 * children, and slides the panel into view while that side is selected. It fills a timer bar that
 * ends the turn and switches sides when full. Button touches routed through AttackButton arrive as
 * messages; SetAction lights the chosen button and asks Gameplay to start that action. It also
 * keeps this side's score and missile hit counts, which are shown in a text mesh chosen by the
 * object's name.
 */
using System;
using UnityEngine;

[Serializable]
public class AttacksMenu : MonoBehaviour
{
	private GameObject section;
	private Gameplay sectionScript;

	private NetworkEngine networkEngine;
	private Camera hudCamera;

	private bool selected;
	private bool endedTurn;

	/// <summary>
	/// With timeMultiplier 2, the bar fills from 0 to 20 in 10 seconds of scaled time. With
	/// multiplier 1, it takes 20 seconds.
	/// </summary>
	private float timeTotal = 20;
	private float timeCurrent;

	private bool inPlace;

	private GameObject blocker;
	private GameObject timer;

	private GameObject btnBarricade;
	private GameObject btnMissle;
	private GameObject btnTank;
	private GameObject btnTroops;

	private GameObject sfxClickButton;
	private string currentAction = string.Empty;

	private float timeMultiplier;
	private float scaleMultiplier;

	private int gameMode;
	private int missleToBaseHitsInARow;

	private int score;
	private TextMesh txtScore;

	private int misslesShot;
	private int misslesHit;


	public virtual void Awake()
	{
		SetCameras();

		section = GameObject.FindWithTag("Section");
		sectionScript = section.GetComponent(typeof(Gameplay)) as Gameplay;

		sfxClickButton = GameObject.Find("SfxClickButton");

		// Read from PlayerPrefs so Awake can hide the mode-3 buttons. Start then overwrites it
		// with the value from Gameplay.
		gameMode = PlayerPrefs.GetInt("gameMode");

		foreach (Transform child in transform)
		{
			string childName = child.gameObject.name;
			if (childName == "Blocker")
			{
				blocker = child.gameObject;
			}
			else if (childName == "BtnBarricade")
			{
				btnBarricade = child.gameObject;

				// In mode 3 the button is made invisible and its collider removed so it cannot be
				// touched, but its reference is kept because SetState messages still go to it.
				if (gameMode == 3)
				{
					child.GetComponent<Renderer>().enabled = false;
					Destroy(child.gameObject.GetComponent<Collider>());
				}
			}
			else if (childName == "BtnMissle")
			{
				btnMissle = child.gameObject;
			}
			else if (childName == "BtnTank")
			{
				btnTank = child.gameObject;

				if (gameMode == 3)
				{
					child.GetComponent<Renderer>().enabled = false;
					Destroy(child.gameObject.GetComponent<Collider>());
				}
			}
			else if (childName == "BtnTroops")
			{
				btnTroops = child.gameObject;

				if (gameMode == 3)
				{
					child.GetComponent<Renderer>().enabled = false;
					Destroy(child.gameObject.GetComponent<Collider>());
				}
			}
			else if (childName == "Cancels")
			{
				// The "Cancels" child survives only in mode 3.
				if (gameMode != 3)
				{
					Destroy(child.gameObject);
				}
			}
		}

		timer = GameObject.Find("Timer");
		// timeCurrent is still 0 here, so the bar starts with zero width.
		timer.transform.localScale = new Vector3(timeCurrent / timeTotal, timer.transform.localScale.y, timer.transform.localScale.z);

		if (gameObject.name == "AttacksFreedonia")
		{
			txtScore = GameObject.Find("TextScore1").GetComponent(typeof(TextMesh)) as TextMesh;
		}
		else
		{
			txtScore = GameObject.Find("TextScore2").GetComponent(typeof(TextMesh)) as TextMesh;
		}

		txtScore.text = score.ToString();
	}

	public virtual void Start()
	{
		gameMode = sectionScript.GetGameMode();

		if (gameMode == GameMode.Multiplayer)
		{
			networkEngine = GameObject.Find("NetworkEngine").GetComponent(typeof(NetworkEngine)) as NetworkEngine;
		}

		// The timer runs at normal speed only in mode 1, and at double speed otherwise.
		if (gameMode == 1)
		{
			timeMultiplier = 1;
		}
		else
		{
			timeMultiplier = 2;
		}

		// Outside multiplayer a full bar reaches an x scale of 0.805 instead of 1.
		if (gameMode == GameMode.Multiplayer)
		{
			scaleMultiplier = 1;
		}
		else
		{
			scaleMultiplier = 0.805f;
		}
	}

	public virtual void Update()
	{
		// Nothing moves or counts while the game is paused with timeScale 0.
		if (Time.timeScale == 0)
			return;

		if (selected && !endedTurn)
		{
			// The panel slides up to -301 only after Gameplay reports that the defense has been
			// chosen. Once it gets there, inPlace stops the slide.
			if (!inPlace && sectionScript.GetChoseDefense())
			{
				float y = Mathf.MoveTowards(transform.localPosition.y, -301.0f, Time.deltaTime * 500);

				transform.localPosition = new Vector3(transform.localPosition.x, y, transform.localPosition.z);

				if (transform.localPosition.y >= -302)
				{
					transform.localPosition = new Vector3(transform.localPosition.x, -301, transform.localPosition.z);
					inPlace = true;
				}
			}

			// After game over the panel can still finish sliding above, but the timer stops.
			if (sectionScript.GetGameOver())
			{
				return;
			}

			timeCurrent += Time.deltaTime * timeMultiplier;
			if (timeCurrent >= timeTotal)
				timeCurrent = timeTotal;

			timer.transform.localScale = new Vector3(timeCurrent / timeTotal * scaleMultiplier, timer.transform.localScale.y, timer.transform.localScale.z);

			if (timeCurrent >= timeTotal)
			{
				// In multiplayer, only the player holding the turn ends it and sends the switch
				// RPC to all peers.
				if (sectionScript.GetGameMode() == GameMode.Multiplayer)
				{
					if (sectionScript.GetIsTurn())
					{
						EndTurn();
						networkEngine.networkView.RPC("NetworkSwitchSides", RPCMode.All);
					}
				}
				else
				{
					EndTurn();
					sectionScript.NetworkSwitchSides();
				}
			}
		}
		else
		{
			// While unselected or after the turn ends, the panel slides down toward -648 at 500
			// units per second.
			float y = Mathf.MoveTowards(transform.localPosition.y, -648, Time.deltaTime * 500);
			transform.localPosition = new Vector3(transform.localPosition.x, y, transform.localPosition.z);
		}
	}

	/// <summary>
	/// Selecting resets the timer, the slide, the ended-turn flag and the current action. The
	/// blocker covers the panel whenever it is not selected.
	/// </summary>
	public virtual void Select(bool @bool)
	{
		selected = @bool;

		if (selected)
		{
			timeCurrent = 0;
			inPlace = false;

			endedTurn = false;

			SetAction("none");

			// In mode 3, SetButtonOn never turns these three off, so they are set to "on" again at
			// each selection.
			if (sectionScript.GetGameMode() == 3)
			{
				btnBarricade.SendMessage("SetState", "on", SendMessageOptions.RequireReceiver);
				btnTank.SendMessage("SetState", "on", SendMessageOptions.RequireReceiver);
				btnTroops.SendMessage("SetState", "on", SendMessageOptions.RequireReceiver);
			}
		}

		blocker.SetActive(!selected);
	}

	/// <summary>
	/// Touches are ignored outside this player's turn. Pressing lights a button and moving off it
	/// unlights it; OnClickAction on release does the action.
	/// </summary>
	public virtual void OnTouchDownMenuBtn(string action)
	{
		if (!sectionScript.GetIsTurn())
			return;

		if (action == "barricade")
		{
			btnBarricade.SendMessage("SetState", "on", SendMessageOptions.RequireReceiver);
		}
		else if (action == "missle")
		{
			btnMissle.SendMessage("SetState", "on", SendMessageOptions.RequireReceiver);
		}
		else if (action == "tank")
		{
			btnTank.SendMessage("SetState", "on", SendMessageOptions.RequireReceiver);
		}
		else if (action == "troops")
		{
			btnTroops.SendMessage("SetState", "on", SendMessageOptions.RequireReceiver);
		}
	}

	public virtual void OnTouchOutMenuBtn(string action)
	{
		if (!sectionScript.GetIsTurn())
			return;

		if (action == "barricade")
		{
			btnBarricade.SendMessage("SetState", "off", SendMessageOptions.RequireReceiver);
		}
		else if (action == "missle")
		{
			btnMissle.SendMessage("SetState", "off", SendMessageOptions.RequireReceiver);
		}
		else if (action == "tank")
		{
			btnTank.SendMessage("SetState", "off", SendMessageOptions.RequireReceiver);
		}
		else if (action == "troops")
		{
			btnTroops.SendMessage("SetState", "off", SendMessageOptions.RequireReceiver);
		}
	}

	public virtual void OnClickAction(string action)
	{
		if (!sectionScript.GetIsTurn())
			return;

		SetAction(action);
	}

	/// <summary>
	/// Once the turn has ended, no action can start. "none" clears the buttons without calling
	/// Gameplay.
	/// </summary>
	public virtual void SetAction(string action)
	{
		if (endedTurn)
			return;

		SetButtonOn(action);

		if (action == "barricade")
		{
			sectionScript.initBarricade();
		}
		else if (action == "missle")
		{
			sectionScript.initMissle();
		}
		else if (action == "tank")
		{
			sectionScript.placeTank();
		}
		else if (action == "troops")
		{
			sectionScript.placeSquad();
		}
	}

	public virtual void EndTurn()
	{
		endedTurn = true;
	}

	public virtual void SetButtonOn(string action)
	{
		// The missile button is always reset. The other three are reset only outside mode 3.
		btnMissle.SendMessage("SetState", "off", SendMessageOptions.RequireReceiver);

		if (sectionScript.GetGameMode() != 3)
		{
			btnBarricade.SendMessage("SetState", "off", SendMessageOptions.RequireReceiver);
			btnTank.SendMessage("SetState", "off", SendMessageOptions.RequireReceiver);
			btnTroops.SendMessage("SetState", "off", SendMessageOptions.RequireReceiver);
		}

		if (action == "barricade")
		{
			btnBarricade.SendMessage("SetState", "on", SendMessageOptions.RequireReceiver);
		}
		else if (action == "missle")
		{
			btnMissle.SendMessage("SetState", "on", SendMessageOptions.RequireReceiver);
		}
		else if (action == "tank")
		{
			btnTank.SendMessage("SetState", "on", SendMessageOptions.RequireReceiver);
		}
		else if (action == "troops")
		{
			btnTroops.SendMessage("SetState", "on", SendMessageOptions.RequireReceiver);
		}

		// The click sound plays only when an action other than "none" changes the current one, so
		// choosing "tank" twice in a row plays it once.
		if (action != "none" && currentAction != action)
		{
			sfxClickButton.GetComponent<AudioSource>().Play();
		}

		currentAction = action;
	}

	/// <summary>
	/// Keeps the last camera named "HUD Camera", or leaves hudCamera null if there is none.
	/// </summary>
	private void SetCameras()
	{
		Camera[] cameras = Camera.allCameras;

		for (int i = 0; i < cameras.Length; i++)
		{
			Camera current = cameras[i];

			string curObjName = current.name;

			if (curObjName == "HUD Camera")
				hudCamera = current;
		}
	}

	public virtual int GetMissleToBaseHitsInARow()
	{
		return missleToBaseHitsInARow;
	}

	public virtual void SetMissleToBaseHitsInARow(int value)
	{
		missleToBaseHitsInARow = value;
	}

	/// <summary>
	/// The score is clamped at zero: 100 plus -300 gives 0, not -200.
	/// </summary>
	public virtual void ModifyScore(int value)
	{
		score += value;
		if (score < 0)
			score = 0;
		txtScore.text = score.ToString();
	}

	public virtual int GetScore()
	{
		return score;
	}

	/// <summary>
	/// Unlike ModifyScore, this does not clamp negative values.
	/// </summary>
	public virtual void SetScore(int value)
	{
		score = value;
		txtScore.text = score.ToString();
	}

	public virtual void ModifyMisslesShot(int value)
	{
		misslesShot += value;
	}

	public virtual void ModifyMisslesHit(int value)
	{
		misslesHit += value;
	}

	/// <summary>
	/// Returns the hit rate as a rounded whole percent in text. For example, 2 hits of 3 shots is
	/// 66.67, which gives "67". With no shots it gives "0", which avoids dividing by zero.
	/// </summary>
	public virtual string GetAccuracy()
	{
		string accuracy = "0";

		if (misslesShot != 0)
		{
			accuracy = ((int) Mathf.Round(misslesHit / (float) misslesShot * 100)).ToString();
		}

		return accuracy;
	}
}
