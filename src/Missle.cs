/*
 * Flies a team's missile from launch to impact or exit, and leaves the scoring of a hit to the
 * blast it spawns. Awake finds the child objects and scene objects, picks the team from the
 * object's name and sets up the sprite sheet. Start begins exhaust puffs every 0.05 s and the
 * launch sounds. Each unpaused frame, act turns speed and heading into a per-frame step, and
 * physics moves by that step plus wind, tests the center against every tile, turns the nose toward
 * straight down and checks the bounds. A tile hit calls crash, which spawns a NukeBlast and sets
 * crashed so that later frames only fade and destroy the missile; leaving the bounds reports a
 * miss through offscreen instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Missle : MonoBehaviour
{
	public GameObject prefabExhaust;
	public GameObject prefabNukeBlast;
	private SpriteSheet spriteSheet;
	private GameObject sprite;
	private GameObject exhaustPoint;
	/// <summary>
	/// 2 when the object is named as a Sylvania missile, otherwise 1; passed to the blast and into
	/// every score payload.
	/// </summary>
	private int team = 1;
	/// <summary>
	/// +1 or -1; flips the x scale of each exhaust puff.
	/// </summary>
	private int direction;
	/// <summary>
	/// World units per second, which act scales by deltaTime, so at 500 and a 0.02 s frame the
	/// missile steps 10 units; adjustSpeed multiplies it.
	/// </summary>
	private float speed = 500;
	/// <summary>
	/// Displacement for the current frame, not a per-second rate; act writes it and physics applies
	/// it.
	/// </summary>
	private Vector2 velocity = new Vector2(0, 0);
	private GameObject[] tiles;
	private GameObject exhausts;
	private GameObject explosions;
	/// <summary>
	/// Set by crash; it stops movement in Update, skips the delayed shout and switches Update to
	/// fading.
	/// </summary>
	private bool crashed;
	private GameObject baseFreedonia;
	private GameObject baseSylvania;
	private GameObject section;
	private Gameplay sectionScript;
	private NetworkEngine networkEngine;
	private AudioManager audioManager;
	/// <summary>
	/// Added to x every frame in physics with no deltaTime scaling; read from Gameplay in Awake and
	/// zeroed for Sylvania missiles when the game mode is 0.
	/// </summary>
	private float wind;
	private GameObject sfxShoot;
	private GameObject sfxShout;
	public virtual void Awake()
	{
		string childName;
		// Child objects are matched by exact name; other children are ignored, and a missing child
		// leaves its field null.
		foreach (Transform childTransform in transform)
		{
			childName = childTransform.gameObject.name;
			if (childName == "Sprite")
			{
				sprite = childTransform.gameObject;
			}
			else
			{
				if (childName == "ExhaustPoint")
				{
					exhaustPoint = childTransform.gameObject;
				}
				else
				{
					if (childName == "SfxShoot")
					{
						sfxShoot = childTransform.gameObject;
					}
					else
					{
						if (childName == "SfxShout")
						{
							sfxShout = childTransform.gameObject;
						}
					}
				}
			}
		}
		section = GameObject.FindWithTag("Section");
		sectionScript = section.GetComponent(typeof(Gameplay)) as Gameplay;
		// The NetworkEngine is looked up only in multiplayer, so it stays null in other modes and
		// is used only behind the same mode check.
		if (sectionScript.GetGameMode() == GameMode.Multiplayer)
		{
			networkEngine = GameObject.Find("NetworkEngine").GetComponent(typeof(NetworkEngine)) as NetworkEngine;
		}
		audioManager = (sectionScript.gameObject.GetComponent(typeof(AudioManager)) as AudioManager);
		audioManager.UpdateVolumeOnSfx(sfxShoot);
		audioManager.UpdateVolumeOnSfx(sfxShout);
		wind = sectionScript.GetWind();
		baseFreedonia = GameObject.Find("Base Freedonia(Clone)");
		baseSylvania = GameObject.Find("Base Sylvania(Clone)");
		exhausts = GameObject.Find("Exhausts");
		explosions = GameObject.Find("Explosions");
		direction = 1;
		team = 1;
		// Both the prefab name and its (Clone) instance name count; any other name keeps the
		// defaults set just above.
		if (gameObject.name == "Missle Sylvania" || gameObject.name == "Missle Sylvania(Clone)")
		{
			direction = -1;
			team = 2;
			if (sectionScript.GetGameMode() == 0)
			{
				wind = 0;
			}
		}
		spriteSheet = gameObject.AddComponent(typeof(SpriteSheet)) as SpriteSheet;
		// Team 1 uses 2 rows of 4 columns with 7 frames, and team 2 uses 3 rows of 4 columns with
		// 12 frames, both looping at 15 fps; the frames are 143 pixels wide.
		if (team == 1)
		{
			spriteSheet.Init(572, 230, 2, sprite);
			spriteSheet.AddAnimation("Move", 0, 0, 7, 15, 4, true);
		}
		else
		{
			spriteSheet.Init(572, 344, 3, sprite);
			spriteSheet.AddAnimation("Move", 0, 0, 12, 15, 4, true);
		}
		spriteSheet.PlayAnimation("Move");
	}
	public virtual void Start()
	{
		// Tiles are gathered only once here, so a tile created later is never tested for
		// collision.
		tiles = GameObject.FindGameObjectsWithTag("Tile");
		// The exhaust spawner repeats every 0.05 s until crash cancels it.
		InvokeRepeating("placeExhaust", 0.05f, 0.05f);
		StartCoroutine(Init());
	}
	public virtual IEnumerator Init()
	{
		sfxShoot.audio.Play();
		// The shout plays half a second after the shoot sound, and is skipped if the missile has
		// crashed by then.
		yield return new WaitForSeconds(0.5f);
		if (!crashed)
		{
			sfxShout.audio.Play();
		}
	}
	public virtual void Update()
	{
		if (Time.timeScale == 0)
		{
			return;
		}
		if (crashed)
		{
			// Fades at 2 alpha per second, so an opaque sprite is gone and the object destroyed
			// about 0.5 s after the crash.
			float alpha = Mathf.MoveTowards(sprite.renderer.material.color.a, 0, (Time.deltaTime * 2));
			Color color = sprite.renderer.material.color;
			color.a = alpha;
			sprite.renderer.material.color = color;
			if (sprite.renderer.material.color.a <= 0)
			{
				Destroy(gameObject);
			}
		}
		else
		{
			// act must run before physics, because physics applies the velocity that act has just
			// computed.
			act();
			physics();
			spriteSheet.Animate();
		}
	}
	private  void act()
	{
		// Steps speed*deltaTime along the current z angle; e.g. at 270 degrees with a 10-unit step
		// the next point is 10 units straight below, so velocity becomes (0, -10).
		Vector2 position = getCircumferencePoint(new Vector2(transform.position.x, transform.position.y), (speed * Time.deltaTime), transform.localEulerAngles.z);
		Vector2 delta = new Vector2((position.x - transform.position.x), (position.y - transform.position.y));
		velocity.x = delta.x;
		velocity.y = delta.y;
	}
	private  void physics()
	{
		GameObject tile;
		Vector2 tileOffset = new Vector2(0, 0);
		string tileName;
		Vector3 position = transform.position;
		// Y and x are written separately, and wind is added only to the horizontal move.
		position.y = transform.position.y + velocity.y;
		transform.position = position;
		position = transform.position;
		position.x = (transform.position.x + (velocity.x + wind));
		transform.position = position;
		{
			// Each tile is tested against the collider's center point, with the tile's box moved
			// by a vertical offset chosen by tile name; crash ignores repeat calls, so several
			// hits in one frame spawn one blast.
			for (int i = 0; i < tiles.Length; ++i)
			{
				tile = tiles[i];
				tileOffset = new Vector2(0, 0);
				tileName = tile.name;
				// On ramps the offset lowers the box by how far the center is along the slope, so
				// the hit area follows the ramp; e.g. on Ramp Down 1 a center 10 units right of
				// the tile's center gives -10.9, and left of it the offset stays 0.
				if (tileName == "Tile Ramp Down 1(Clone)")
				{
					if (collider.bounds.center.x >= tile.transform.position.x)
					{
						tileOffset.y = ((tile.transform.position.x - collider.bounds.center.x) * 1.09f);
					}
				}
				else
				{
					if (tileName == "Tile Ramp Down 2(Clone)")
					{
						// Measured from the tile's left edge; with the tile at x 0, width 100 and
						// the center at x 0, this gives -50 / 0.92, about -54.3.
						tileOffset.y = (((tile.transform.position.x - (tile.transform.localScale.x / 2)) - collider.bounds.center.x) / 0.92f);
					}
					else
					{
						if (tileName == "Tile Ramp Down 3(Clone)")
						{
							tileOffset.y = (((tile.transform.position.x - (tile.transform.localScale.x / 2)) - collider.bounds.center.x) / 1.85f);
						}
						else
						{
							if (tileName == "Tile Ramp Up 1(Clone)")
							{
								// Mirror of Ramp Down 1: only centers left of the tile's center
								// lower the box.
								if (collider.bounds.center.x <= tile.transform.position.x)
								{
									tileOffset.y = ((collider.bounds.center.x - tile.transform.position.x) * 1.09f);
								}
							}
							else
							{
								if (tileName == "Tile Ramp Up 2(Clone)")
								{
									tileOffset.y = (((collider.bounds.center.x - tile.transform.position.x) - (tile.transform.localScale.x / 2)) / 0.92f);
								}
								else
								{
									if (tileName == "Tile Ramp Up 3(Clone)")
									{
										tileOffset.y = (((collider.bounds.center.x - tile.transform.position.x) - (tile.transform.localScale.x / 2)) / 1.85f);
									}
								}
							}
						}
					}
				}
				// Every tile's box, ramp or not, is lowered by a further 20 units.
				tileOffset.y = (tileOffset.y - 20);
				if (collision(tile, tileOffset))
				{
					crash();
				}
			}
		}
		Vector3 angles = transform.localEulerAngles;
		// The nose turns toward 270 degrees, straight down, at 30 degrees per second, so the
		// flight path bends downward over time.
		angles.z = Mathf.MoveTowardsAngle(transform.localEulerAngles.z, 270, (30 * Time.deltaTime));
		transform.localEulerAngles = angles;
		// Dropping below local y -384, or going more than 150 units past either base's x, counts
		// as a miss.
		if (transform.localPosition.y < -384)
		{
			offscreen();
		}
		if (transform.position.x < (baseFreedonia.transform.position.x - 150))
		{
			offscreen();
		}
		if (transform.position.x > (baseSylvania.transform.position.x + 150))
		{
			offscreen();
		}
	}
	/// <summary>
	/// Reports a miss: accuracy "team,0", and the base-hit streak reset to "team,0", and removes
	/// the missile. In network mode only the server sends these.
	/// </summary>
	private  void offscreen()
	{
		int gameMode = sectionScript.GetGameMode();
		if (gameMode == GameMode.Multiplayer && !Network.isServer)
		{
			Destroy(gameObject);
			return;
		}
		string accuracyValue = team + ",0";
		if (gameMode == GameMode.Multiplayer)
		{
			// RPCMode.All also runs the call on the server itself, so the server updates its own
			// tallies through the RPC and not through sectionScript.
			networkEngine.networkView.RPC("NetworkModifyMissleAccuracy", RPCMode.All, new object[] {accuracyValue});
		}
		else
		{
			sectionScript.ModifyMissleAccuracy(accuracyValue);
		}
		string baseCountValue = team + ",0";
		if (gameMode == GameMode.Multiplayer)
		{
			networkEngine.networkView.RPC("NetworkModifyMissleToBaseCount", RPCMode.All, new object[] {baseCountValue});
		}
		else
		{
			sectionScript.ModifyMissleToBaseCount(baseCountValue);
		}
		Destroy(gameObject);
	}
	private  void crash()
	{
		if (crashed)
		{
			return;
		}
		velocity.x = 0;
		velocity.y = 0;
		// crash sends no score; the blast counts what it touches and reports accuracy and streaks
		// itself.
		GameObject newNukeBlast = Instantiate(prefabNukeBlast) as GameObject;
		NukeBlast script = (newNukeBlast.GetComponent(typeof(NukeBlast)) as NukeBlast);
		// Instantiate has already run the blast's Awake, so its sprite is found; the team is set
		// here, before the blast's Start and the delayed ModifyScores that reads it.
		script.SetTeam(team);
		newNukeBlast.transform.parent = explosions.transform;
		Vector3 blastPosition = newNukeBlast.transform.localPosition;
		blastPosition.x = collider.bounds.center.x;
		newNukeBlast.transform.localPosition = blastPosition;
		blastPosition = newNukeBlast.transform.localPosition;
		// The blast is raised by a third of its sprite's height; its sheet makes that height 320 /
		// 2 = 160, so the rise is about 53.3.
		blastPosition.y = collider.bounds.center.y + script.GetSprite().transform.localScale.y / 3;
		newNukeBlast.transform.localPosition = blastPosition;
		blastPosition = newNukeBlast.transform.localPosition;
		blastPosition.z = 0;
		newNukeBlast.transform.localPosition = blastPosition;
		sfxShoot.audio.Stop();
		sfxShout.audio.Stop();
		// With crashed set, Update fades the missile instead of moving it; CancelInvoke stops the
		// exhaust puffs.
		crashed = true;
		CancelInvoke("placeExhaust");
	}
	public virtual bool collisionAtPoint(Vector2 point, GameObject target, Vector2 offset)
	{
		// Uses the target's localScale as its width and height around its position, moved by
		// offset; the bounds are strict, so a point on an edge is not a hit. E.g. a tile at (0,0)
		// scaled 100x40 with offset (0,-20) covers x in (-50,50) and y in (-40,0).
		return (point.x > (target.transform.position.x - (target.transform.localScale.x / 2) + offset.x) && point.x < (target.transform.position.x + (target.transform.localScale.x / 2) + offset.x) && point.y > (target.transform.position.y - (target.transform.localScale.y / 2) + offset.y) && point.y < (target.transform.position.y + (target.transform.localScale.y / 2) + offset.y));
	}
	public virtual bool collision(GameObject target, Vector2 offset)
	{
		return collisionAtPoint(new Vector2(collider.bounds.center.x, collider.bounds.center.y), target, offset);
	}
	private  void placeExhaust()
	{
		GameObject newExhaust = Instantiate(prefabExhaust) as GameObject;
		newExhaust.transform.parent = exhausts.transform;
		Vector3 exhaustPosition = newExhaust.transform.localPosition;
		// The exhaust point's world x and y are written into the puff's local position under
		// Exhausts, and z is set to 0.
		exhaustPosition.x = exhaustPoint.transform.position.x;
		newExhaust.transform.localPosition = exhaustPosition;
		exhaustPosition = newExhaust.transform.localPosition;
		exhaustPosition.y = exhaustPoint.transform.position.y;
		newExhaust.transform.localPosition = exhaustPosition;
		exhaustPosition = newExhaust.transform.localPosition;
		exhaustPosition.z = 0;
		newExhaust.transform.localPosition = exhaustPosition;
		Vector3 exhaustScale = newExhaust.transform.localScale;
		// Multiplying by direction mirrors Sylvania puffs horizontally.
		exhaustScale.x = (newExhaust.transform.localScale.x * direction);
		newExhaust.transform.localScale = exhaustScale;
	}
	private  Vector2 getCircumferencePoint(Vector2 o, float r, float a)
	{
		// a is in degrees and is turned into radians; e.g. origin (0,0), r 10 and a 90 give about
		// (0, 10).
		float x = o.x + r * Mathf.Cos(a * Mathf.PI / 180);
		float y = o.y + r * Mathf.Sin(a * Mathf.PI / 180);
		Vector2 circumferencePoint = new Vector2(x, y);
		return circumferencePoint;
	}
	public virtual void adjustSpeed(float multiplier)
	{
		// Multipliers compound: 500 scaled by 1.5 and then by 2 becomes 1500.
		speed *= multiplier;
	}
}
