/*
 * Plays a one-shot explosion, damages what it touches, and reports the score for the shot that
 * made it. Awake sets up the 9-frame explode animation. Start plays the sound, and 0.25 s later
 * ModifyScores turns the kill counters and base-hit flag, filled by the collision and trigger
 * callbacks, into streak, bonus and accuracy reports. When SpriteSheet signals that the animation
 * has finished, the collider is removed and the sprite fades; the object is destroyed once it is
 * fully transparent and the sound has stopped. team should be set with SetTeam before Start,
 * because while it is 0 no hit counts as an enemy hit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class NukeBlast : MonoBehaviour
{
	private GameObject section;
	private Gameplay sectionScript;
	private NetworkEngine networkEngine;
	private AudioManager audioManager;
	private SpriteSheet spriteSheet;
	private GameObject sprite;
	/// <summary>
	/// Set when the explode animation completes; until then Animate only advances frames.
	/// </summary>
	private bool canFade;
	private GameObject sfxExplode;
	private int team;
	/// <summary>
	/// Filled by the collision and trigger callbacks, and read once by ModifyScores.
	/// </summary>
	private int enemyTroopsKilled;
	private int enemyTanksKilled;
	private bool enemyBaseHit;
	public virtual void Awake()
	{
		string childName;
		foreach (Transform childTransform in transform)
		{
			childName = childTransform.gameObject.name;
			if (childName == "Sprite")
			{
				sprite = childTransform.gameObject;
			}
			else
			{
				if (childName == "SfxExplode")
				{
					sfxExplode = childTransform.gameObject;
				}
			}
		}
		section = GameObject.FindWithTag("Section");
		sectionScript = section.GetComponent(typeof(Gameplay)) as Gameplay;
		if (sectionScript.GetGameMode() == GameMode.Multiplayer)
		{
			networkEngine = GameObject.Find("NetworkEngine").GetComponent(typeof(NetworkEngine)) as NetworkEngine;
		}
		audioManager = (GameObject.FindWithTag("Section").GetComponent(typeof(AudioManager)) as AudioManager);
		audioManager.UpdateVolumeOnSfx(sfxExplode);
		spriteSheet = gameObject.AddComponent(typeof(SpriteSheet)) as SpriteSheet;
		// A 1020x320 sheet with 2 rows of 6 columns gives 170x160 frames; Explode runs 9 of them
		// at 20 fps without looping.
		spriteSheet.Init(1020, 320, 2, sprite);
		spriteSheet.AddAnimation("Explode", 0, 0, 9, 20, 6, false);
		spriteSheet.PlayAnimation("Explode");
	}
	public virtual void Start()
	{
		sfxExplode.audio.Play();
		StartCoroutine(Init());
	}
	public virtual IEnumerator Init()
	{
		// The wait lets hits build up before the score is reported; it is reported once, so later
		// hits are not counted.
		yield return new WaitForSeconds(0.25f);
		ModifyScores();
	}
	public virtual void Update()
	{
		if (Time.timeScale == 0)
		{
			return;
		}
		Animate();
	}
	public virtual void OnCollisionEnter(Collision c)
	{
		// Once the game is over, the blast neither damages nor counts anything.
		if (sectionScript.GetGameOver())
		{
			return;
		}
		GameObject targetObject = null;
		// Units are found by the name of the collider's parent, so the hit object is expected to
		// have a parent; a tank counts only when it belongs to the other team.
		string parentName = c.gameObject.transform.parent.gameObject.name;
		if (parentName == "Tank Freedonia(Clone)")
		{
			targetObject = c.gameObject.transform.parent.gameObject;
			if (team == 2)
			{
				enemyTanksKilled++;
			}
		}
		else
		{
			if (parentName == "Tank Sylvania(Clone)")
			{
				targetObject = c.gameObject.transform.parent.gameObject;
				if (team == 1)
				{
					enemyTanksKilled++;
				}
			}
			else
			{
				// For Troop 1, 2 and 3 the side comes from the squad above: a Freedonia squad
				// counts for team 2, and any other squad counts for team 1.
				if (parentName == "Troop 1")
				{
					targetObject = c.gameObject.transform.parent.gameObject;
					if (targetObject.transform.parent.gameObject.name == "Squad Freedonia(Clone)")
					{
						if (team == 2)
						{
							enemyTroopsKilled++;
						}
					}
					else
					{
						if (team == 1)
						{
							enemyTroopsKilled++;
						}
					}
				}
				else
				{
					if (parentName == "Troop 2")
					{
						targetObject = c.gameObject.transform.parent.gameObject;
						if (targetObject.transform.parent.gameObject.name == "Squad Freedonia(Clone)")
						{
							if (team == 2)
							{
								enemyTroopsKilled++;
							}
						}
						else
						{
							if (team == 1)
							{
								enemyTroopsKilled++;
							}
						}
					}
					else
					{
						if (parentName == "Troop 3")
						{
							targetObject = c.gameObject.transform.parent.gameObject;
							if (targetObject.transform.parent.gameObject.name == "Squad Freedonia(Clone)")
							{
								if (team == 2)
								{
									enemyTroopsKilled++;
								}
							}
							else
							{
								if (team == 1)
								{
									enemyTroopsKilled++;
								}
							}
						}
					}
				}
			}
		}
		string objectName = c.gameObject.name;
		// Barricades are matched by the object's own name and replace any unit target; they are
		// damaged but add to no counter.
		if (objectName == "Barricade Freedonia(Clone)")
		{
			targetObject = c.gameObject;
		}
		else
		{
			if (objectName == "Barricade Sylvania(Clone)")
			{
				targetObject = c.gameObject;
			}
		}
		if (!targetObject)
		{
			return;
		}
		// The damage is sent as the string "100", and a target without a damage method is skipped
		// without error.
		targetObject.SendMessage("damage", "100", SendMessageOptions.DontRequireReceiver);
	}
	public virtual void OnTriggerEnter(Collider c)
	{
		if (sectionScript.GetGameOver())
		{
			return;
		}
		GameObject targetObject = null;
		string objectName = c.gameObject.name;
		// Bases arrive as triggers; only the enemy base sets the flag that extends the streak, but
		// either base found here is sent damage.
		if (objectName == "Base Freedonia(Clone)")
		{
			targetObject = c.gameObject;
			if (team == 2)
			{
				enemyBaseHit = true;
			}
		}
		else
		{
			if (objectName == "Base Sylvania(Clone)")
			{
				targetObject = c.gameObject;
				if (team == 1)
				{
					enemyBaseHit = true;
				}
			}
		}
		if (!targetObject)
		{
			return;
		}
		targetObject.SendMessage("damage", "100", SendMessageOptions.DontRequireReceiver);
	}
	private  void Animate()
	{
		spriteSheet.Animate();
		if (canFade)
		{
			// Fades at 1.5 alpha per second, about 0.67 s from opaque; destruction also waits for
			// the explosion sound to end.
			float alpha = Mathf.MoveTowards(sprite.renderer.material.color.a, 0, Time.deltaTime * 1.5f);
			Color color = sprite.renderer.material.color;
			color.a = alpha;
			sprite.renderer.material.color = color;
			if ((sprite.renderer.material.color.a <= 0) && !sfxExplode.audio.isPlaying)
			{
				Destroy(gameObject);
			}
		}
	}
	private  void OnAnimationComplete(string n)
	{
		switch (n)
		{
			case "Explode":
			{
				canFade = true;
				// SpriteSheet sends this once, when Explode passes its last frame about 9 / 20 =
				// 0.45 s in; removing the collider ends further damage while the sprite fades.
				Destroy(collider);
				break;
			}
		}
	}
	public virtual GameObject GetSprite()
	{
		return sprite;
	}
	public virtual void SetTeam(int value)
	{
		team = value;
	}
	public virtual void ModifyScores()
	{
		int gameMode = sectionScript.GetGameMode();
		// In multiplayer only the server reports, and its RPCs reach every peer.
		if (gameMode == GameMode.Multiplayer && !Network.isServer)
		{
			return;
		}
		AttacksMenu attacksMenu = null;
		// The attack menu of the blast's own team holds that team's current streak of base hits.
		if (team == 1)
		{
			attacksMenu = (GameObject.Find("AttacksFreedonia").GetComponent(typeof(AttacksMenu)) as AttacksMenu);
		}
		else
		{
			attacksMenu = (GameObject.Find("AttacksSylvania").GetComponent(typeof(AttacksMenu)) as AttacksMenu);
		}
		int missleToBaseHitsInARow;
		if (enemyBaseHit)
		{
			// E.g. a stored streak of 2 plus this base hit gives 3, which also shows the base
			// bonus below; a shot without a base hit resets the streak to 0.
			missleToBaseHitsInARow = (attacksMenu.GetMissleToBaseHitsInARow() + 1);
		}
		else
		{
			missleToBaseHitsInARow = 0;
		}
		string baseCountValue = team + "," + missleToBaseHitsInARow;
		if (gameMode == GameMode.Multiplayer)
		{
			networkEngine.networkView.RPC("NetworkModifyMissleToBaseCount", RPCMode.All, new object[] {baseCountValue});
		}
		else
		{
			sectionScript.ModifyMissleToBaseCount(baseCountValue);
		}
		string baseBonusValue;
		if (missleToBaseHitsInARow > 1)
		{
			// Payload is team, blast x, blast y and streak, separated by commas.
			baseBonusValue = team + "," + transform.position.x + "," + transform.position.y + "," + missleToBaseHitsInARow;
			if (gameMode == GameMode.Multiplayer)
			{
				networkEngine.networkView.RPC("NetworkShowMissleHitBaseBonus", RPCMode.All, new object[] {baseBonusValue});
			}
			else
			{
				sectionScript.ShowMissleHitBaseBonus(baseBonusValue);
			}
		}
		string massDestructionValue;
		// Five or more enemy troops in one blast earn this bonus; the one below needs three or
		// more enemy tanks.
		if (enemyTroopsKilled >= 5)
		{
			massDestructionValue = team + "," + transform.position.x + "," + transform.position.y;
			if (gameMode == GameMode.Multiplayer)
			{
				networkEngine.networkView.RPC("NetworkShowMassDestructionBonus", RPCMode.All, new object[] {massDestructionValue});
			}
			else
			{
				sectionScript.ShowMassDestructionBonus(massDestructionValue);
			}
		}
		string canOpenerValue;
		if (enemyTanksKilled >= 3)
		{
			canOpenerValue = team + "," + transform.position.x + "," + transform.position.y;
			if (gameMode == GameMode.Multiplayer)
			{
				networkEngine.networkView.RPC("NetworkShowCanOpenerBonus", RPCMode.All, new object[] {canOpenerValue});
			}
			else
			{
				sectionScript.ShowCanOpenerBonus(canOpenerValue);
			}
		}
		string accuracyValue = team + ",";
		// The shot is reported as a hit (1) if it struck the enemy base or killed any enemy unit,
		// otherwise as a miss (0).
		if (enemyBaseHit || enemyTroopsKilled != 0 || enemyTanksKilled != 0)
		{
			accuracyValue = accuracyValue + "1";
		}
		else
		{
			accuracyValue = accuracyValue + "0";
		}
		if (gameMode == GameMode.Multiplayer)
		{
			networkEngine.networkView.RPC("NetworkModifyMissleAccuracy", RPCMode.All, new object[] {accuracyValue});
		}
		else
		{
			sectionScript.ModifyMissleAccuracy(accuracyValue);
		}
	}
}
