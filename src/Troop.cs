/*
 * Runs one soldier of a squad of up to three troops named "Troop 1" to "Troop 3". Each frame
 * UpdateFromSquad repairs the squad naming, then survey picks a target or speed factor, act sets
 * velocity, physics snaps the troop onto tiles and moves it, and animate plays the matching sprite
 * animation. Only the troop named "Troop 1" scans the battlefield; the others copy its
 * targetToShoot, movementPercentage and atEnemyBase through the getters. Damage arrives as a
 * "damage" message. In multiplayer only the server applies it and relays it, and other peers apply
 * it through NetworkDamage.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Troop : MonoBehaviour {

	private Gameplay sectionScript;
	private NetworkEngine networkEngine;
	private AudioManager audioManager;
	private SpriteSheet spriteSheet;
	private GameObject sprite;
	private GameObject box;

	/// <summary>
	/// Team 1 is Freedonia and team 2 is Sylvania, chosen in Awake from the parent's name.
	/// direction is +1 (toward +x) or -1 and starts as the team's forward direction.
	/// </summary>
	private int team;
	private int direction;
	private GameObject troop1;
	private GameObject troop2;
	private GameObject troop3;
	private Troop troop1Script;
	private Troop troop2Script;
	private Troop troop3Script;
	/// <summary>
	/// Each shot deals power (1), so 100 hits bring a troop to zero.
	/// </summary>
	private float health = 100;

	private float speed = 35;
	private float gravity = 10;
	private Vector2 velocity = new Vector2(0, 0);
	/// <summary>
	/// Set by physics from the tile underfoot and read by act on the next frame. Every ramp's f is
	/// negative and is multiplied by direction, so it always opposes motion.
	/// </summary>
	private float friction;
	private float rotation;

	/// <summary>
	/// 1 is full speed, 0.5 while passing a barricade, and 0 when stopped at the enemy base.
	/// </summary>
	private float movementPercentage = 1;
	private float power = 1;

	/// <summary>
	/// Either "moving" or "shooting". exit becomes true once the Die animation completes and starts
	/// the fade-out.
	/// </summary>
	private string state = "moving";
	private bool dead = false;
	private bool exit = false;

	private GameObject[] tiles;
	private GameObject baseFreedonia;
	private GameObject baseSylvania;
	private GameObject targetToShoot;
	private bool atEnemyBase = false;

	private GameObject sfxShoot;
	private GameObject sfxDie;

	/// <summary>
	/// Holds the x from before the last horizontal step and stays frozen while synced. survey uses
	/// it to detect having just crossed the point 25 units behind another squad's leader.
	/// </summary>
	private float prevX;
	private bool synced= false;

	public virtual void Awake () {

		// The multiplayer network engine is looked up only in that mode, so networkEngine stays
		// null in single player.
		sectionScript = (Gameplay)GameObject.FindWithTag("Section").GetComponent(typeof(Gameplay));
		if (sectionScript.GetGameMode() == GameMode.Multiplayer) networkEngine = (NetworkEngine)GameObject.Find("NetworkEngine").GetComponent(typeof(NetworkEngine));
		audioManager = (AudioManager)sectionScript.gameObject.GetComponent(typeof(AudioManager));

		foreach (Transform child in transform) {
			if (child.gameObject.name == "Sprite") sprite = child.gameObject;
			else if (child.gameObject.name == "Box") box = child.gameObject;
			else if (child.gameObject.name == "SfxShoot") sfxShoot = child.gameObject;
			else if (child.gameObject.name == "SfxDie") sfxDie = child.gameObject;
		}
		audioManager.UpdateVolumeOnSfx(sfxShoot);
		audioManager.UpdateVolumeOnSfx(sfxDie);

		// Squad mates are found among the parent's children by name. All three names must exist,
		// or the GetComponent calls below fail.
		foreach (Transform child in transform.parent) {
			if (child.gameObject.name == "Troop 1") troop1 = child.gameObject;
			else if (child.gameObject.name == "Troop 2") troop2 = child.gameObject;
			else if (child.gameObject.name == "Troop 3") troop3 = child.gameObject;
		}
		troop1Script = (Troop)troop1.GetComponent(typeof(Troop));
		troop2Script = (Troop)troop2.GetComponent(typeof(Troop));
		troop3Script = (Troop)troop3.GetComponent(typeof(Troop));

		baseFreedonia = GameObject.Find("Base Freedonia(Clone)");
		baseSylvania = GameObject.Find("Base Sylvania(Clone)");

		// A Sylvania squad (also as a prefab clone) faces -x. Mirroring the local x offset and the
		// x scale flips both the formation and the sprite.
		direction = 1;
		team = 1;
		if (transform.parent.gameObject.name == "Squad Sylvania"
		|| transform.parent.gameObject.name == "Squad Sylvania(Clone)") {
			direction = -1;
			team = 2;
		}
		Vector3 localPos = transform.localPosition;
		localPos.x *= direction;
		transform.localPosition = localPos;
		Vector3 localScale = transform.localScale;
		localScale.x *= direction;
		transform.localScale = localScale;

		// The two teams use different animation parameters on the same "Sprite" child.
		spriteSheet = (SpriteSheet)gameObject.AddComponent(typeof(SpriteSheet));
		if (team == 1) {
			spriteSheet.Init(600, 990, 11, sprite);
			spriteSheet.AddAnimation("Run", 0, 0, 8, 10, 8, true);
			spriteSheet.AddAnimation("Shoot", 0, 1, 10, 24, 8, false);
			spriteSheet.AddAnimation("Die", 0, 3, 40, 20, 5, false);
		}
		else {
			spriteSheet.Init(600, 990, 11, sprite);
			spriteSheet.AddAnimation("Run", 0, 0, 14, 14, 8, true);
			spriteSheet.AddAnimation("Shoot", 0, 2, 10, 24, 8, false);
			spriteSheet.AddAnimation("Die", 0, 5, 15, 20, 5, false);
		}
		spriteSheet.PlayAnimation("Run");

		// Seeds prevX so the first survey does not see a false crossing.
		prevX = transform.localPosition.x;
	}

	public virtual void Start () {
		tiles = GameObject.FindGameObjectsWithTag("Tile");
	}
	
	public virtual void Update () {}


	public virtual void UpdateFromSquad () {

		// A paused game (timeScale 0) skips everything, including animation.
		if (Time.timeScale == 0) return;

		if (!dead) {
			checkSquadMembers();
			survey();
			act();
			physics();
		}
		// Animation still runs when dead, so the Die animation and the fade can finish.
		animate();
	}

	public virtual void survey () {

		// These are reset every frame. Targets are only kept while the scan keeps finding them.
		synced = false;
		targetToShoot = null;

		movementPercentage = 1;
		bool wasAtEnemyBase = atEnemyBase;

		int i;
		float distance;
		GameObject[] gos = null;
		GameObject go = null;

		Troop troopScript = null;
		Tank tankScript = null;
		Barricade barricadeScript = null;

		GameObject troopBox = null;


		// Only the leader scans. Members copy its results in the else branch at the end.
		if (gameObject.name == "Troop 1") {

			// Sync with another Freedonia squad's leader: if this troop just crossed 25 units
			// behind it and that leader has a target, adopt its target, speed and base flag. The
			// troop's own entry fails the check because prevX would have to lag x by 25 in one
			// step.
			if (team == 1 && direction == 1) {
				gos = sectionScript.GetTroopsFreedonia();
				for (i=0; i<gos.Length; i++) {
					go = gos[i];
					if (go && go.name == "Troop 1") {
						troopScript = (Troop)go.GetComponent(typeof(Troop));
						if (!troopScript.getDead() && troopScript.GetDirection() == direction)
						if (prevX < go.transform.position.x-25)
						if (transform.position.x > go.transform.position.x-25) {
							targetToShoot = troopScript.getTargetToShoot();
							if (targetToShoot) {
								movementPercentage = troopScript.getMovementPercentage();
								atEnemyBase = troopScript.getAtEnemyBase();
								synced = true;
							}
						}
					}
				}
			}

			// The same sync for Sylvania, mirrored along x.
			if (team == 2 && direction == -1) {
				gos = sectionScript.GetTroopsSylvania();
				for (i=0; i<gos.Length; i++) {
					go = gos[i];
					if (go && go.name == "Troop 1") {
						troopScript = (Troop)go.GetComponent(typeof(Troop));
						if (!troopScript.getDead() && troopScript.GetDirection() == direction)
						if (prevX > go.transform.position.x+25)
						if (transform.position.x < go.transform.position.x+25) {
							targetToShoot = troopScript.getTargetToShoot();
							if (targetToShoot) {
								movementPercentage = troopScript.getMovementPercentage();
								atEnemyBase = troopScript.getAtEnemyBase();
								synced = true;
							}
						}
					}
				}
			}


			// Only troops facing forward hunt enemies. The first living, opposite-facing enemy
			// troop within 75 units (box to collider centre) and ahead in x wins.
			if (team == 1 && direction == 1) {

				gos = sectionScript.GetTroopsSylvania();
				for (i=0; i<gos.Length; i++) {
					go = gos[i];
					if (go) {
						troopScript = (Troop)go.GetComponent(typeof(Troop));
						if (!troopScript.getDead() && troopScript.GetDirection() != direction) {
							troopBox = troopScript.getBox();
							distance = Vector2.Distance(
								new Vector2(box.transform.position.x, box.transform.position.y),
								new Vector2(troopBox.collider.bounds.center.x, troopBox.collider.bounds.center.y)
							);
							if (distance < 75)
							if (go.transform.position.x > transform.position.x) {
								targetToShoot = go;
								break;
							}
						}
					}
				}

				// Tanks are checked only if no troop was chosen, with a longer reach of 100.
				if (!targetToShoot) {
					gos = sectionScript.GetTanksSylvania();
					for (i=0; i<gos.Length; i++) {
						go = gos[i];
						if (go) {
							tankScript = (Tank)go.GetComponent(typeof(Tank));
							if (!tankScript.getDead() && tankScript.GetDirection() != direction) {
								troopBox = tankScript.getBox();
								distance = Vector2.Distance(
									new Vector2(box.transform.position.x, box.transform.position.y),
									new Vector2(troopBox.collider.bounds.center.x, troopBox.collider.bounds.center.y)
								);
								if (distance < 100)
								if (go.transform.position.x > transform.position.x) {
									targetToShoot = go;
									break;
								}
							}
						}
					}
				}

			}

			else if (team == 2 && direction == -1) {

				gos = sectionScript.GetTroopsFreedonia();
				for (i=0; i<gos.Length; i++) {
					go = gos[i];
					if (go) {
						troopScript = (Troop)go.GetComponent(typeof(Troop));
						if (!troopScript.getDead() && troopScript.GetDirection() != direction) {
							troopBox = troopScript.getBox();
							distance = Vector2.Distance(
								new Vector2(box.transform.position.x, box.transform.position.y),
								new Vector2(troopBox.collider.bounds.center.x, troopBox.collider.bounds.center.y)
							);
							if (distance < 75)
							if (go.transform.position.x < transform.position.x) {
								targetToShoot = go;
								break;
							}
						}
					}
				}

				if (!targetToShoot) {
					gos = sectionScript.GetTanksFreedonia();
					for (i=0; i<gos.Length; i++) {
						go = gos[i];
						if (go) {
							tankScript = (Tank)go.GetComponent(typeof(Tank));
							if (!tankScript.getDead() && tankScript.GetDirection() != direction) {
								troopBox = tankScript.getBox();
								distance = Vector2.Distance(
									new Vector2(box.transform.position.x, box.transform.position.y),
									new Vector2(troopBox.collider.bounds.center.x, troopBox.collider.bounds.center.y)
								);
								if (distance < 100)
								if (go.transform.position.x < transform.position.x) {
									targetToShoot = go;
									break;
								}
							}
						}
					}
				}
			}


			// Barricade handling depends on facing, not team. Enemy barricades ahead within 50
			// become the target for a forward troop. Any barricade within 35 otherwise only halves
			// speed.
			if (direction == 1) {

				if (!targetToShoot) {
					gos = sectionScript.GetBarricadesSylvania();
					for (i=0; i<gos.Length; i++) {
						go = gos[i];
						if (go) {
							barricadeScript = (Barricade)go.GetComponent(typeof(Barricade));
							if (!barricadeScript.getDead()) {
								distance = Vector2.Distance(
									new Vector2(box.transform.position.x, box.transform.position.y),
									new Vector2(go.collider.bounds.center.x, go.collider.bounds.center.y)
								);
								if (team == 1) {
									if (distance < 50)
									if (go.transform.position.x > transform.position.x) {
										targetToShoot = go;
										break;
									}
								}
								else {
									if (distance < 35) {
										movementPercentage = 0.5f;
										break;
									}
								}
							}
						}
					}
				}

				// The troop's own side's barricades never become targets. Passing within 35 of one
				// halves speed.
				if (!targetToShoot) {
					gos = sectionScript.GetBarricadesFreedonia();
					for (i=0; i<gos.Length; i++) {
						go = gos[i];
						if (go) {
							barricadeScript = (Barricade)go.GetComponent(typeof(Barricade));
							if (!barricadeScript.getDead()) {
								distance = Vector2.Distance(
									new Vector2(box.transform.position.x, box.transform.position.y),
									new Vector2(go.collider.bounds.center.x, go.collider.bounds.center.y)
								);
								if (distance < 35) {
									movementPercentage = 0.5f;
									break;
								}
							}
						}
					}
				}
			}

			else if (direction == -1) {

				if (!targetToShoot) {
					gos = sectionScript.GetBarricadesFreedonia();
					for (i=0; i<gos.Length; i++) {
						go = gos[i];
						if (go) {
							barricadeScript = (Barricade)go.GetComponent(typeof(Barricade));
							if (!barricadeScript.getDead()) {
								distance = Vector2.Distance(
									new Vector2(box.transform.position.x, box.transform.position.y),
									new Vector2(go.collider.bounds.center.x, go.collider.bounds.center.y)
								);
								if (team == 2) {
									if (distance < 50)
									if (go.transform.position.x < transform.position.x) {
										targetToShoot = go;
										break;
									}
								}
								else {
									if (distance < 35) {
										movementPercentage = 0.5f;
										break;
									}
								}
							}
						}
					}
				}

				if (!targetToShoot) {
					gos = sectionScript.GetBarricadesSylvania();
					for (i=0; i<gos.Length; i++) {
						go = gos[i];
						if (go) {
							barricadeScript = (Barricade)go.GetComponent(typeof(Barricade));
							if (!barricadeScript.getDead()) {
								distance = Vector2.Distance(
									new Vector2(box.transform.position.x, box.transform.position.y),
									new Vector2(go.collider.bounds.center.x, go.collider.bounds.center.y)
								);
								if (distance < 35) {
									movementPercentage = 0.5f;
									break;
								}
							}
						}
					}
				}
			}

			// The else pairs with the inner if. It clears atEnemyBase only when unsynced and a
			// target was found. A synced leader keeps the flag it copied.
			if (!synced)
			if (!targetToShoot) {
				if (team == 1 && direction == 1)
				if (transform.position.x >= baseSylvania.transform.position.x-152) {
					movementPercentage = 0;
					targetToShoot = baseSylvania;
					atEnemyBase = true;
				}

				if (team == 2 && direction == -1)
				if (transform.position.x <= baseFreedonia.transform.position.x+152) {
					movementPercentage = 0;
					targetToShoot = baseFreedonia;
					atEnemyBase = true;
				}
			}
			else atEnemyBase = false;
		}

		else {
			// Members copy the leader's result as it stood when read. This depends on the leader's
			// update order relative to theirs.
			targetToShoot = troop1Script.getTargetToShoot();
			movementPercentage = troop1Script.getMovementPercentage();
			atEnemyBase = troop1Script.getAtEnemyBase();
		}


		// A non-null target alone decides the state, which animate turns into firing.
		if (targetToShoot) state = "shooting";
		else state = "moving";


		// The surrender check runs only on the frame this troop first reaches the base.
		if (!wasAtEnemyBase)
		if (atEnemyBase) {
			// Counts this troop plus every other living same-team troop already at the base. For
			// example, four others plus this one gives 5, which ends the game.
			int counter = 1;

			if (team == 1) {
				gos = GameObject.FindGameObjectsWithTag("Troop Freedonia");
				for (i=0; i<gos.Length; i++) {
					go = gos[i];
					if (go != gameObject) {
						troopScript = (Troop)go.GetComponent(typeof(Troop));
						if (troopScript.getAtEnemyBase() && !troopScript.getDead()) counter++;
					}
				}
			}
			else {
				gos = GameObject.FindGameObjectsWithTag("Troop Sylvania");
				for (i=0; i<gos.Length; i++) {
					go = gos[i];
					if (go != gameObject) {
						troopScript = (Troop)go.GetComponent(typeof(Troop));
						if (troopScript.getAtEnemyBase() && !troopScript.getDead()) counter++;
					}
				}
			}

			// The string passed is the other team's name. In multiplayer only the server sends the
			// RPC, so clients never end the game on their own.
			if (counter >= 5) {
				string winner = null;
				if (team == 1) winner = "Sylvania";
				else winner = "Freedonia";
				if (sectionScript.GetGameMode() == GameMode.Multiplayer) {
					if (Network.isServer) networkEngine.networkView.RPC("NetworkEndGameBySurrender", RPCMode.All, winner);
				}
				else sectionScript.EndGameBySurrender(winner);
			}
		}
	}

	private void act () {

		// For example, speed 35, direction 1, friction -11.67 on a steep ramp, and
		// movementPercentage 0.5 gives 11.67 * deltaTime per frame. A troop with a target stands
		// still.
		if (!targetToShoot) velocity.x = (speed * direction + friction) * movementPercentage * Time.deltaTime;
		else velocity.x = 0;

		// Vertical velocity is a per-frame displacement, clamped at -50 (five times gravity).
		velocity.y += (-gravity) * Time.deltaTime;
		if (velocity.y < -gravity*5) velocity.y = -gravity*5;
	}
	
	private void physics () {

		friction = 0;
		rotation = 0;

		// The vertical move comes first so the ground test below sees the fallen position. The
		// horizontal move is applied after it.
		Vector3 pos = transform.position;
		pos.y += velocity.y;
		transform.position = pos;

		for (int i=0; i<tiles.Length; i++) {
			GameObject go = tiles[i];
			// A tile counts when the box's x lies within the tile's width, using scale as the
			// size. Dirt tiles are ignored.
			if (
				box.transform.position.x >= go.transform.position.x - go.transform.localScale.x/2
				&& box.transform.position.x <= go.transform.position.x + go.transform.localScale.x/2
				&& go.name != "Tile Dirt(Clone)"
			) {
				Vector2 normal = new Vector2(0, 0);
				float f = 0;
				float r = 0;

				// Each ramp adds a surface height offset from the tile's y. "Ramp Down 1" slopes
				// only on its right half and "Ramp Up 1" only on its left half. The rest stays at
				// a quarter of the tile height.
				switch (go.name) {
					case "Tile Dirt(Clone)":
						break;

					case "Tile Flat(Clone)":
						break;

					case "Tile Ramp Down 1(Clone)":
						if (box.transform.position.x >= go.transform.position.x) {
							normal.y = (go.transform.position.x- box.transform.position.x) * 1.09f;
							f = (speed/3) * -1;
							r = 45;
						}
						normal.y += go.transform.localScale.y/4;
						break;

					// Example: tile x 0, width 100, height 60, box x 0 gives (0-50-0)/0.92 =
					// -54.35, plus 20, plus 56 (below), which places the ground at tile y + 21.65.
					case "Tile Ramp Down 2(Clone)":
						normal.y = (go.transform.position.x - go.transform.localScale.x/2 - box.transform.position.x) / 0.92f;
						normal.y += go.transform.localScale.y/3;
						f = (speed/2.8f) * -1;
						r = 50;
						break;

					case "Tile Ramp Down 3(Clone)":
						normal.y = (go.transform.position.x - go.transform.localScale.x/2 - box.transform.position.x) / 1.85f;
						normal.y += go.transform.localScale.y/4;
						f = (speed/8) * -1;
						r = 30;
						break;

					case "Tile Ramp Up 1(Clone)":
						if (box.transform.position.x <= go.transform.position.x) {
							normal.y = (box.transform.position.x - go.transform.position.x) * 1.09f;
							f = (speed/3) * -1;
							r = -45;
						}
						normal.y += go.transform.localScale.y/4;
						break;

					case "Tile Ramp Up 2(Clone)":
						normal.y = (box.transform.position.x - go.transform.position.x - go.transform.localScale.x/2) / 0.92f;
						normal.y += go.transform.localScale.y/3;
						f = (speed/2.8f) * -1;
						r = -50;
						break;

					case "Tile Ramp Up 3(Clone)":
						normal.y = (box.transform.position.x - go.transform.position.x - go.transform.localScale.x/2) / 1.85f;
						normal.y += go.transform.localScale.y/4;
						f = (speed/8) * -1;
						r = -30;
						break;
				}

				// A fixed lift so the troop's pivot stands above the surface.
				normal.y += 56;

				// Only a troop at or below the surface snaps onto it. Setting velocity.y to
				// -gravity keeps it pressed down so it stays grounded on the next frame.
				if (transform.position.y <= go.transform.position.y + normal.y) {
					Vector3 groundPos = transform.position;
					groundPos.y = go.transform.position.y + normal.y;
					transform.position = groundPos;
					velocity.y = -gravity;
					friction = f * direction;
					rotation = r;
				}
			}
		}

		// prevX is frozen while synced, so survey's crossing test keeps passing and the sync
		// persists.
		if (!synced) prevX = transform.position.x;

		pos = transform.position;
		pos.x += velocity.x;
		transform.position = pos;

		// Falling below the local y limit destroys the whole squad, not just this troop.
		if (transform.localPosition.y < -384) Destroy(transform.parent.gameObject);
	}

	private void animate () {

		if (exit) {
			// The fade runs at one unit of alpha per second. The troop is destroyed when alpha
			// reaches exactly 0, which MoveTowards guarantees.
			float alpha = Mathf.MoveTowards(sprite.renderer.material.color.a, 0, Time.deltaTime);
			Color col = sprite.renderer.material.color;
			col.a = alpha;
			sprite.renderer.material.color = col;
			if (sprite.renderer.material.color.a == 0) Destroy(gameObject);
		}
		else if (dead) spriteSheet.PlayAnimation("Die");
		else if (state == "shooting") {
			if (spriteSheet.GetCurrentAnimationName() != "Shoot") {
				StartCoroutine(Shoot());
				spriteSheet.PlayAnimation("Shoot");
			}
		}
		else if (state == "moving")
		if (spriteSheet.GetCurrentAnimationName() != "Shoot")
		spriteSheet.PlayAnimation("Run");

		// The "moving" branch will not cut a Shoot animation short. Run resumes once Shoot
		// completes.
		spriteSheet.Animate();
	}

	/// <summary>
	/// Completion of Die starts the fade. Completion of Shoot either loops another shot or returns
	/// to Run, depending on the state at that moment.
	/// </summary>
	public virtual void OnAnimationComplete (string n) {
		switch (n) {
			case "Die":
				exit = true;
				break;

			case "Shoot":
				if (state == "shooting") {
					spriteSheet.PlayAnimation("Shoot");
					StartCoroutine(Shoot());
				}
				else spriteSheet.PlayAnimation("Run");
				break;
		}
	}

	/// <summary>
	/// The 0.1 s delay lets the sound and hit land partway into the Shoot animation.
	/// </summary>
	public virtual IEnumerator Shoot () {

		yield return new WaitForSeconds(0.1f);

		sfxShoot.audio.Play();

		if (sectionScript.GetGameOver()) yield break;

		// The target is read after the delay, so a target dropped in between is not hit. Shots at
		// the base play sound but deal no damage.
		GameObject target = targetToShoot;
		if (target && !atEnemyBase) target.SendMessage("damage", power.ToString(), SendMessageOptions.DontRequireReceiver);
	}

	public virtual void damage (string valueStr) {

		if (sectionScript.GetGameOver()) return;

		if (dead) return;

		// In multiplayer the server relays the hit as "squadIndex,value,name" before applying it.
		// A non-server returns and waits for NetworkDamage. If the squad is not in the list, the
		// index equals the list length.
		if (sectionScript.GetGameMode() == GameMode.Multiplayer)
		if (Network.isServer) {
			GameObject[] gos = sectionScript.GetNetworkTroops();
			int id;
			for (id=0; id<gos.Length; id++) {
				GameObject go = gos[id];
				if (go == transform.parent.gameObject) break;
			}

			string data = id + "," + valueStr + "," + gameObject.name;
			networkEngine.networkView.RPC("NetworkDamageTroop", RPCMode.Others, data);
		}
		else return;

		// valueStr must parse as a float, so the sender passes power as a string.
		float value = float.Parse(valueStr);
		health -= value;

		// Health is clamped at 0. Only the killing hit continues past this line.
		if (health <= 0) health = 0;
		else return;

		dead = true;
		// Renaming to "Troop 0" takes the body out of every name lookup, so squad mates promote
		// themselves in checkSquadMembers.
		gameObject.name = "Troop 0";
		sfxDie.audio.Play();

		// The opposing team gets 100 points: team 1's death scores for 2, and team 2's death
		// scores for 1.
		int teamId = 1;
		if (team == 1) teamId = 2;
		sectionScript.ModifyScore(teamId, 100);
	}

	public virtual string getState () { return state; }

	public virtual GameObject getTargetToShoot () { return targetToShoot; }
	public virtual float getMovementPercentage () { return movementPercentage; }
	public virtual bool getAtEnemyBase () { return atEnemyBase; }

	public virtual GameObject getBox () { return box; }

	public virtual bool getDead () { return dead; }

	/// <summary>
	/// Handles only the first gap found. A missing or dead leader takes priority over a missing or
	/// dead Troop 2.
	/// </summary>
	public virtual void checkSquadMembers () {
		if (!troop1) troop1Gone();
		else if (troop1Script.getDead()) troop1Gone();
		else if (!troop2) troop2Gone();
		else if (troop2Script.getDead()) troop2Gone();
	}

	/// <summary>
	/// Troop 2 becomes the leader. Troop 3 becomes Troop 2 under the old Troop 2 if that object
	/// still exists, or becomes the leader if it does not.
	/// </summary>
	private void troop1Gone () {

		if (gameObject.name == "Troop 2") {
			gameObject.name = "Troop 1";
			troop1 = gameObject;
			troop1Script = (Troop)troop1.GetComponent(typeof(Troop));
		}

		if (gameObject.name == "Troop 3") {

			if (troop2) {
				troop1 = troop2;
				troop1Script = (Troop)troop1.GetComponent(typeof(Troop));
				gameObject.name = "Troop 2";
				troop2 = gameObject;
				troop2Script = (Troop)troop2.GetComponent(typeof(Troop));
			}

			else {
				gameObject.name = "Troop 1";
				troop1 = gameObject;
				troop1Script = (Troop)troop1.GetComponent(typeof(Troop));
			}
		}
	}

	/// <summary>
	/// Troop 3 fills the Troop 2 slot.
	/// </summary>
	private void troop2Gone () {
		if (gameObject.name == "Troop 3") {
			gameObject.name = "Troop 2";
			troop2 = gameObject;
			troop2Script = (Troop)troop2.GetComponent(typeof(Troop));
		}
	}

	/// <summary>
	/// Only a troop still facing its team's forward direction can reverse, so a second call does
	/// nothing.
	/// </summary>
	public virtual void ReverseDirection () {

		if (team == 1 && direction == 1
		|| team == 2 && direction == -1) {}
		else return;

		direction *= -1;
		Vector3 scale = transform.localScale;
		scale.x *= -1;
		transform.localScale = scale;

		// Only the leader swaps places with the rearmost member still present (Troop 3, else Troop
		// 2), which puts it at the front of the reversed formation.
		if (gameObject.name != "Troop 1") return;

		Vector3 temp;

		if (troop3) {
			temp = troop3.transform.position;
			troop3.transform.position = transform.position;
			transform.position = temp;
		}

		else if (troop2) {
			temp = troop2.transform.position;
			troop2.transform.position = transform.position;
			transform.position = temp;
		}
	}

	public virtual int GetDirection () { return direction; }

	/// <summary>
	/// The peer-side path for a relayed hit. It skips the game-over and server checks and applies
	/// the same health, death and score rules as damage.
	/// </summary>
	public virtual void NetworkDamage (string valueStr) {

		if (dead) return;

		float value = float.Parse(valueStr);
		health -= value;

		if (health <= 0) health = 0;
		else return;

		dead = true;
		gameObject.name = "Troop 0";
		sfxDie.audio.Play();

		int teamId = 1;
		if (team == 1) teamId = 2;
		sectionScript.ModifyScore(teamId, 100);
	}
}
