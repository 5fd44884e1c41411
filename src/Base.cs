/*
 * Tracks one team's base through 500 health in 100-point stages. Each hit picks the crumble frame
 * State1 to State6 from the remaining health and shows that stage's smoke. Crossing into a new
 * stage plays the crumble sound, gives the other team 1000 points, and rolls a random defense for
 * the base's own team. At zero health the surrender flag shows and the section gets
 * EndGameByDamage. In multiplayer only the server runs damage and sends name, damage, defense and
 * team to the other peers, which replay it through NetworkDamage.
 */
using System;
using UnityEngine;

[Serializable]
public class Base : MonoBehaviour
{
	private GameObject section;
	private Gameplay sectionScript;
	private NetworkEngine networkEngine;
	private AudioManager audioManager;

	/// <summary>
	/// Stages are 401-500 State1, 301-400 State2, 201-300 State3, 101-200 State4, 1-100 State5 and
	/// 0 or below State6.
	/// </summary>
	private float health = 500;
	private bool dead;

	private GameObject fg;
	private GameObject bg;
	private GameObject flag;
	private GameObject smoke1;
	private GameObject smoke2;
	private GameObject smoke3;
	private GameObject smoke4;

	private SpriteSheet spriteSheetFg;
	private SpriteSheet spriteSheetBg;
	private SpriteSheet spriteSheetFlag;

	private DefensesMenu defensesFreedonia;
	private DefensesMenu defensesSylvania;

	private int team = 1;

	private GameObject sfxCrumble;
	private int gameMode;

	/// <summary>
	/// The prefab's children are "Fg" and "Bg" (the crumble states, in front of and behind the
	/// units), "Flag" (the surrender flag, hidden until the base falls), "Smoke1" to "Smoke4"
	/// (BaseSmoke, hidden until a stage is crossed) and "SfxCrumble".
	/// </summary>
	public virtual void Awake()
	{
		section = GameObject.FindWithTag("Section");
		sectionScript = (Gameplay) section.GetComponent(typeof(Gameplay));
		gameMode = sectionScript.GetGameMode();

		if (gameMode == GameMode.Multiplayer)
		{
			networkEngine = GameObject.Find("NetworkEngine").GetComponent(typeof(NetworkEngine)) as NetworkEngine;
		}

		audioManager = (AudioManager) section.GetComponent(typeof(AudioManager));

		defensesFreedonia = GameObject.Find("DefensesFreedonia").GetComponent(typeof(DefensesMenu)) as DefensesMenu;
		defensesSylvania = GameObject.Find("DefensesSylvania").GetComponent(typeof(DefensesMenu)) as DefensesMenu;

		// The team is taken from the object name, as barricades and tanks take theirs.
		if (gameObject.name == "Base Sylvania" || gameObject.name == "Base Sylvania(Clone)")
			team = 2;

		foreach (Transform child in transform)
		{
			switch (child.gameObject.name)
			{
				case "Fg":
					fg = child.gameObject;
					break;
				case "Bg":
					bg = child.gameObject;
					break;
				case "Flag":
					flag = child.gameObject;
					break;
				case "Smoke1":
					smoke1 = child.gameObject;
					break;
				case "Smoke2":
					smoke2 = child.gameObject;
					break;
				case "Smoke3":
					smoke3 = child.gameObject;
					break;
				case "Smoke4":
					smoke4 = child.gameObject;
					break;
				case "SfxCrumble":
					sfxCrumble = child.gameObject;
					audioManager.UpdateVolumeOnSfx(sfxCrumble);
					break;
			}
		}

		// Each crumble sheet is one row of six 128x128 frames, State1 intact to State6 destroyed.
		spriteSheetFg = (SpriteSheet) fg.AddComponent(typeof(SpriteSheet));
		spriteSheetBg = (SpriteSheet) bg.AddComponent(typeof(SpriteSheet));
		spriteSheetFg.Init(768, 128, 1, fg);
		spriteSheetBg.Init(768, 128, 1, bg);
		for (int i = 0; i < 6; i++)
		{
			spriteSheetFg.AddAnimation("State" + (i + 1), i, 0, 1, 1, 6, false);
			spriteSheetBg.AddAnimation("State" + (i + 1), i, 0, 1, 1, 6, false);
		}
		spriteSheetFg.PlayAnimation("State1");
		spriteSheetBg.PlayAnimation("State1");

		// The flag waves through one row of four 32x32 frames once it is shown.
		spriteSheetFlag = (SpriteSheet) flag.AddComponent(typeof(SpriteSheet));
		spriteSheetFlag.Init(128, 32, 1, flag);
		spriteSheetFlag.AddAnimation("Wave", 0, 0, 4, 8, 4, true);
		spriteSheetFlag.PlayAnimation("Wave");
		flag.GetComponent<Renderer>().enabled = false;
	}

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
		// The flag's frames advance only while it is visible.
		if (flag.GetComponent<Renderer>().enabled)
			spriteSheetFlag.Animate();
	}

	public virtual void damage(string valueStr)
	{
		if (sectionScript.GetGameOver())
			return;

		if (dead)
			return;

		if (sectionScript.GetGameMode() == GameMode.Multiplayer)
		{
			if (!Network.isServer)
			{
				return;
			}
		}

		float value = Single.Parse(valueStr);

		float lastHealth = health;
		health -= value;

		bool smoke = false;
		bool points = false;

		// Only the stage the new health lands in is handled. A hit of 150 from 450 lands on 300:
		// State3 shows, only smoke2 turns on, and points are awarded once.
		if (health <= 400)
		{
			if (health <= 300)
			{
				if (health <= 200)
				{
					if (health <= 100)
					{
						// The final blow always scores, but it sets no smoke, so no defense is
						// rolled.
						if (health <= 0)
						{
							spriteSheetFg.PlayAnimation("State6");
							spriteSheetBg.PlayAnimation("State6");

							points = true;
						}
						else
						{
							spriteSheetFg.PlayAnimation("State5");
							spriteSheetBg.PlayAnimation("State5");

							smoke4.SetActive(true);

							if (lastHealth > 100)
							{
								smoke = true;
								points = true;
							}
						}
					}
					else
					{
						spriteSheetFg.PlayAnimation("State4");
						spriteSheetBg.PlayAnimation("State4");

						smoke3.SetActive(true);

						if (lastHealth > 200)
						{
							smoke = true;
							points = true;
						}
					}
				}
				else
				{
					spriteSheetFg.PlayAnimation("State3");
					spriteSheetBg.PlayAnimation("State3");

					smoke2.SetActive(true);

					if (lastHealth > 300)
					{
						smoke = true;
						points = true;
					}
				}
			}
			else
			{
				spriteSheetFg.PlayAnimation("State2");
				spriteSheetBg.PlayAnimation("State2");

				smoke1.SetActive(true);

				if (lastHealth > 400)
				{
					smoke = true;
					points = true;
				}
			}
		}
		else
		{
			spriteSheetFg.PlayAnimation("State1");
			spriteSheetBg.PlayAnimation("State1");
		}

		if (points)
		{
			sfxCrumble.GetComponent<AudioSource>().Play();

			// A hit of exactly 20 that crosses a stage shows a blitz bonus as "team,x,y" for the
			// attacking team, 20 units to one side of the base.
			if (value == 20)
			{
				int blitzMessageTeam = 1;
				int correctionBlitzX = 0;
				if (team == 1)
				{
					blitzMessageTeam = 2;
					correctionBlitzX = 20;
				}
				else
				{
					correctionBlitzX = -20;
				}

				string blitzBonus = blitzMessageTeam + "," + (transform.position.x + correctionBlitzX) + "," + transform.position.y;

				if (sectionScript.GetGameMode() == GameMode.Multiplayer)
				{
					networkEngine.networkView.RPC("NetworkShowBlitzBonus", RPCMode.All, blitzBonus);
				}
				else
				{
					sectionScript.ShowBlitzBonus(blitzBonus);
				}
			}

			int scoreTeam = 1;
			if (team == 1)
				scoreTeam = 2;

			sectionScript.ModifyScore(scoreTeam, 1000);
		}

		string defenseName = "none";
		if (smoke)
		{
			// The defense goes to the damaged base's own team.
			DefensesMenu defenses = null;
			if (team == 1)
				defenses = defensesFreedonia;
			else
				defenses = defensesSylvania;

			// Random.Range with integers excludes the maximum, so the roll is 1 to 3. In mode 3 it
			// is 1 to 2, so "jammer" is never rolled there. AddDefense's return value becomes the
			// name sent to peers.
			int rand = UnityEngine.Random.Range(1, 4);
			if (sectionScript.GetGameMode() == 3)
			{
				rand = UnityEngine.Random.Range(1, 3);
			}

			if (rand == 1)
				defenseName = "confuse";
			else if (rand == 2)
				defenseName = "emp";
			else if (rand == 3)
				defenseName = "jammer";

			defenseName = defenses.AddDefense(defenseName);
		}

		if (sectionScript.GetGameMode() == GameMode.Multiplayer)
		{
			if (Network.isServer)
			{
				string message = gameObject.name + "," + valueStr + "," + defenseName + "," + team;

				networkEngine.networkView.RPC("NetworkDamageBase", RPCMode.Others, message);
			}
			else
			{
				return;
			}
		}

		// Only health at zero or below ends the game, and dead stops all later damage.
		if (health <= 0)
		{
			health = 0;
		}
		else
		{
			return;
		}

		dead = true;
		flag.GetComponent<Renderer>().enabled = true;

		section.SendMessage("EndGameByDamage", SendMessageOptions.RequireReceiver);
	}

	/// <summary>
	/// Jumps straight to the destroyed look with all smoke and the flag shown. It does not score or
	/// send EndGameByDamage.
	/// </summary>
	public virtual void Surrender()
	{
		spriteSheetFg.PlayAnimation("State6");
		spriteSheetBg.PlayAnimation("State6");

		flag.GetComponent<Renderer>().enabled = true;

		smoke1.SetActive(true);
		smoke2.SetActive(true);
		smoke3.SetActive(true);
		smoke4.SetActive(true);

		dead = true;
	}

	/// <summary>
	/// Replays a server hit on receiving peers with the same stages and scoring. It skips the
	/// game-over check, the blitz bonus and the defense roll, since it takes only the damage value.
	/// </summary>
	public virtual void NetworkDamage(string valueStr)
	{
		if (dead)
			return;

		bool smoke = false;
		float value = Single.Parse(valueStr);

		float lastHealth = health;
		health -= value;

		if (health <= 400)
		{
			if (health <= 300)
			{
				if (health <= 200)
				{
					if (health <= 100)
					{
						if (health <= 0)
						{
							spriteSheetFg.PlayAnimation("State6");
							spriteSheetBg.PlayAnimation("State6");

							smoke = true;
						}
						else
						{
							spriteSheetFg.PlayAnimation("State5");
							spriteSheetBg.PlayAnimation("State5");

							smoke4.SetActive(true);

							if (lastHealth > 100)
								smoke = true;
						}
					}
					else
					{
						spriteSheetFg.PlayAnimation("State4");
						spriteSheetBg.PlayAnimation("State4");

						smoke3.SetActive(true);

						if (lastHealth > 200)
							smoke = true;
					}
				}
				else
				{
					spriteSheetFg.PlayAnimation("State3");
					spriteSheetBg.PlayAnimation("State3");

					smoke2.SetActive(true);

					if (lastHealth > 300)
						smoke = true;

				}
			}
			else
			{
				spriteSheetFg.PlayAnimation("State2");
				spriteSheetBg.PlayAnimation("State2");

				smoke1.SetActive(true);

				if (lastHealth > 400)
					smoke = true;
			}
		}
		else
		{
			spriteSheetFg.PlayAnimation("State1");
			spriteSheetBg.PlayAnimation("State1");
		}

		if (smoke)
		{
			sfxCrumble.GetComponent<AudioSource>().Play();

			int scoreTeam = 1;
			if (team == 1)
				scoreTeam = 2;

			sectionScript.ModifyScore(scoreTeam, 1000);
		}

		if (health <= 0)
		{
			health = 0;
		}
		else
		{
			return;
		}

		dead = true;

		flag.GetComponent<Renderer>().enabled = true;

		section.SendMessage("EndGameByDamage", SendMessageOptions.RequireReceiver);
	}

	public virtual bool GetDead()
	{
		return dead;
	}

	/// <summary>
	/// Fractional health is truncated toward zero.
	/// </summary>
	public virtual int GetHealth()
	{
		return (int) health;
	}
}
