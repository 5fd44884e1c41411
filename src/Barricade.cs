/*
 * Places a team's barricade on the terrain and runs its damage and destruction. Start gathers the
 * tiles and snaps the barricade's height, and its sprite's tilt, onto the tile under its collider
 * centre. Damage lowers 100 health. In multiplayer only the server applies damage directly, and it
 * forwards the barricade's index and the damage to the other peers, which apply it through
 * NetworkDamage. When health reaches zero, the crumble sound plays, the other team gets 300
 * points, and Animate fades the sprite out and destroys the object.
 */
using System;
using UnityEngine;

[Serializable]
public class Barricade : MonoBehaviour
{
	private Gameplay sectionScript;
	private NetworkEngine networkEngine;
	private AudioManager audioManager;

	private GameObject sprite;
	private GameObject[] tiles;
	private GameObject baseFreedonia;
	private GameObject baseSylvania;

	/// <summary>
	/// Set to 2 in Awake when the object name marks it as Sylvania.
	/// </summary>
	private int team = 1;

	private float health = 100;
	private bool dead;

	private GameObject sfxCrumble;

	public virtual void Awake()
	{
		sectionScript = (Gameplay) GameObject.FindWithTag("Section").GetComponent(typeof(Gameplay));

		if (sectionScript.GetGameMode() == GameMode.Multiplayer)
		{
			networkEngine = GameObject.Find("NetworkEngine").GetComponent(typeof(NetworkEngine)) as NetworkEngine;
		}

		audioManager = (AudioManager)sectionScript.gameObject.GetComponent(typeof(AudioManager));

		foreach (Transform child in transform)
		{
			if (child.gameObject.name == "Sprite")
			{
				sprite = child.gameObject;
			}
			else if (child.gameObject.name == "SfxAppear")
			{
				// The appear sound plays once when the barricade spawns, at the volume set by
				// AudioManager.
				audioManager.UpdateVolumeOnSfx(child.gameObject);

				child.gameObject.GetComponent<AudioSource>().Play();
			}
			else if (child.gameObject.name == "SfxCrumble")
			{
				sfxCrumble = child.gameObject;
				audioManager.UpdateVolumeOnSfx(sfxCrumble);
			}
		}

		baseFreedonia = GameObject.Find("Base Freedonia(Clone)");
		baseSylvania = GameObject.Find("Base Sylvania(Clone)");

		if (gameObject.name == "Barricade Sylvania" || gameObject.name == "Barricade Sylvania(Clone)")
			team = 2;
	}

	public virtual void Start()
	{
		tiles = GameObject.FindGameObjectsWithTag("Tile");

		physics();
	}

	public virtual void Update()
	{
		if (Time.timeScale == 0)
			return;

		Animate();
	}

	private void physics()
	{
		int i = 0;
		float rot = default;

		// Only tiles whose horizontal span contains the collider centre are used. If several
		// match, the last one sets the height and the tilt. If none match, the position is
		// unchanged and rot stays 0.
		for (; i < tiles.Length; i += 1)
		{
			GameObject current = tiles[i];

			if (GetComponent<Collider>().bounds.center.x < current.transform.position.x - current.transform.localScale.x / 2)
				continue;

			if (GetComponent<Collider>().bounds.center.x > current.transform.position.x + current.transform.localScale.x / 2)
				continue;

			// Dirt tiles never support the barricade.
			if (current.name == "Tile Dirt(Clone)")
				continue;

			Vector2 adj = new Vector2(0, 0);
			rot = 0;

			switch (current.name)
			{
				case "Tile Flat(Clone)":
					break;
				case "Tile Ramp Down 1(Clone)":
					// Only the right half of this ramp slopes. For example, a centre 10 units
					// right of the tile centre gives adj.y = -10 * 1.09 = -10.9 before the
					// quarter-height lift. The left half stays flat at a quarter of the height.
					if (GetComponent<Collider>().bounds.center.x >= current.transform.position.x)
					{
						adj.y = (current.transform.position.x - GetComponent<Collider>().bounds.center.x) * 1.09f;
						rot = 45;
					}

					adj.y = adj.y + current.transform.localScale.y / 4;
					break;
				case "Tile Ramp Down 2(Clone)":
					adj.y = (current.transform.position.x - current.transform.localScale.x / 2 - GetComponent<Collider>().bounds.center.x) / 0.92f;
					adj.y = adj.y + current.transform.localScale.y / 3;
					rot = 50;
					break;
				case "Tile Ramp Down 3(Clone)":
					adj.y = (current.transform.position.x - current.transform.localScale.x / 2 - GetComponent<Collider>().bounds.center.x) / 1.85f;
					adj.y = adj.y + current.transform.localScale.y / 4;
					rot = 30;
					break;
				case "Tile Ramp Up 1(Clone)":
					if (GetComponent<Collider>().bounds.center.x <= current.transform.position.x)
					{
						adj.y = (GetComponent<Collider>().bounds.center.x - current.transform.position.x) * 1.09f;
						rot = -45;
					}

					adj.y = adj.y + current.transform.localScale.y / 4;
					break;
				case "Tile Ramp Up 2(Clone)":
					adj.y = (GetComponent<Collider>().bounds.center.x - current.transform.position.x - current.transform.localScale.x / 2) / 0.92f;
					adj.y = adj.y + current.transform.localScale.y / 3;
					rot = -50;
					break;
				case "Tile Ramp Up 3(Clone)":
					adj.y = (GetComponent<Collider>().bounds.center.x - current.transform.position.x - current.transform.localScale.x / 2) / 1.85f;
					adj.y = adj.y + current.transform.localScale.y / 4;
					rot = -30;
					break;
			}

			// The barricade always sits 48 units above the computed surface point.
			adj.y = adj.y + 48;

			float y = current.transform.position.y + adj.y;
			transform.position = new Vector3(transform.position.x, y, transform.position.z);
		}

		sprite.transform.localEulerAngles = new Vector3(sprite.transform.localRotation.eulerAngles.x, sprite.transform.localRotation.eulerAngles.y, rot);
	}

	public virtual void Animate()
	{
		// Fading starts only after death. Alpha drops 1.5 per second, so a fully opaque sprite
		// takes about 0.67 seconds before the object is destroyed.
		if (!dead)
			return;

		float alpha = Mathf.MoveTowards(sprite.GetComponent<Renderer>().material.color.a, 0, Time.deltaTime * 1.5f);
		Color color = sprite.GetComponent<Renderer>().material.color;
		color.a = alpha;
		sprite.GetComponent<Renderer>().material.color = color;

		if (sprite.GetComponent<Renderer>().material.color.a <= 0)
		{
			Destroy(gameObject);
		}
	}

	public virtual void damage(string valueStr)
	{
		if (sectionScript.GetGameOver())
			return;

		if (dead)
			return;

		// Clients ignore direct damage. The server sends "index,value", where index is this
		// barricade's position in Gameplay's network barricade array.
		if (sectionScript.GetGameMode() == GameMode.Multiplayer)
		{
			if (Network.isServer)
			{
				GameObject[] barricades = sectionScript.GetNetworkBarricades();
				int i = 0;
				for (; i < barricades.Length; i += 1)
				{
					GameObject current = barricades[i];
					if (current == gameObject)
					{
						break;
					}
				}

				string message = i + "," + valueStr;

				networkEngine.networkView.RPC("NetworkDamageBarricade", RPCMode.Others, message);
			}
			else
			{
				return;
			}
		}

		// valueStr must parse as a float, or Single.Parse throws.
		float value = Single.Parse(valueStr);
		health -= value;

		// Only a hit that brings health to zero or below goes on. Setting dead makes every later
		// damage call return at once.
		if (health <= 0)
		{
			health = 0;
		}
		else
		{
			return;
		}

		dead = true;

		sfxCrumble.GetComponent<AudioSource>().Play();

		// Points always go to the other team: a team 1 barricade destroyed gives team 2 300
		// points.
		int scoreTeam = 1;
		if (team == 1)
			scoreTeam = 2;

		sectionScript.ModifyScore(scoreTeam, 300);
	}

	public virtual bool getDead()
	{
		return dead;
	}

	/// <summary>
	/// Does the same as damage for peers that receive the server's RPC, but without the game-over
	/// check or the forwarding.
	/// </summary>
	public virtual void NetworkDamage(string valueStr)
	{
		if (dead)
			return;

		float value = Single.Parse(valueStr);
		health -= value;

		if (health <= 0)
		{
			health = 0;
		}
		else
		{
			return;
		}

		dead = true;

		sfxCrumble.GetComponent<AudioSource>().Play();

		int scoreTeam = 1;
		if (team == 1)
			scoreTeam = 2;

		sectionScript.ModifyScore(scoreTeam, 300);
	}
}
