using UnityEngine;
using System.Collections;

/// <summary>
/// Tank AI that drives along tiles, matches pace with an allied tank, stops to fire at enemy tanks,
/// troops or the base, and slows near barricades.
/// </summary>
[System.Serializable]
public class Tank : MonoBehaviour {
	//  Information.
	private Gameplay sectionScript;
	private NetworkEngine networkEngine;
	private AudioManager audioManager;
	private SpriteSheet spriteSheet;
	private GameObject sprite;
	private GameObject box;
	
	private int team;			//  What side is the troop on?
	/// <summary>
	/// Either 1 or -1. Team 1 moves toward +x and team 2 toward -x; movement, facing and slope
	/// friction are multiplied by it.
	/// </summary>
	private int direction;	//  What direction is the troop?
	private float health = 100;
	private float speed = 20;
	private float gravity = 10;
	private Vector2 velocity = new Vector2(0, 0);	//  How quickly are they moving?
	/// <summary>
	/// Extra speed from the current slope, set by physics. Positive when going downhill in the
	/// direction of travel.
	/// </summary>
	private float friction;		//  What direction are they slipping in?
	private float rotation;		//  What direction is the slope?
	/// <summary>
	/// 1 means full speed, 0 means stopped and shooting. 0.33 and 0.66 are set near barricades.
	/// </summary>
	private float movementPercentage = 1;	//  What percent can they move?
	private float power = 20;
	
	private string state = "moving";
	private bool dead;
	private bool exit;
	
	private GameObject[] tiles;
	private GameObject baseFreedonia;
	private GameObject baseSylvania;
	private GameObject targetToShoot;
	private bool atEnemyBase;
	
	private GameObject sfxShoot;
	private GameObject sfxDie;
	
	//  Multiplayer.
	private float prevX;
	private bool synced;

	/**
	 * Runs once at the beginning.
	 */
	public void Awake () {
		//  Setup.
		sectionScript = GameObject.FindWithTag("Section").GetComponent<Gameplay>();
		if (sectionScript.GetGameMode() == GameMode.Multiplayer)
			networkEngine = GameObject.Find("NetworkEngine").GetComponent<NetworkEngine>();
		audioManager = sectionScript.gameObject.GetComponent<AudioManager>();
		foreach (Transform child in transform) {
			switch (child.gameObject.name) {
				case "Sprite":
					sprite = child.gameObject;
					break;
				case "Box":
					box = child.gameObject;
					break;
				case "SfxShoot":
					sfxShoot = child.gameObject;
					break;
				case "SfxDie":
					sfxDie = child.gameObject;
					break;
			}
		}
		
		//  Add the sounds to the audio manager.
		audioManager.UpdateVolumeOnSfx(sfxShoot);
		audioManager.UpdateVolumeOnSfx(sfxDie);

		//  Find bases.
		baseFreedonia = GameObject.Find("Base Freedonia(Clone)");
		baseSylvania = GameObject.Find("Base Sylvania(Clone)");

		//  Assume team 1.
		direction = 1;
		team = 1;
		// Team is worked out from the object's name, so a renamed Sylvania prefab would act as
		// team 1.
		if (gameObject.name == "Tank Sylvania" || gameObject.name == "Tank Sylvania(Clone)") {
			//  If it was wrong, change it.
			direction = -1;
			team = 2;
		}

		//  Set yourself based on team.
		Vector3 scale = transform.localScale;
		// A negative x scale mirrors the sprite so Sylvania tanks face left.
		scale.x = scale.x * direction;
		transform.localScale = scale;
		
		//  Sprite.
		spriteSheet = gameObject.AddComponent<SpriteSheet>();
		spriteSheet.Init(1020, 1050, 10, sprite);
		if (team == 1) {
			spriteSheet.AddAnimation("Idle", 0, 0, 2, 15, 6, true);
			spriteSheet.AddAnimation("Move", 0, 4, 2, 15, 6, true);
			spriteSheet.AddAnimation("Shoot", 0, 1, 6, 15, 6, false);
			spriteSheet.AddAnimation("Die", 0, 2, 7, 15, 6, false);
		} else {
			spriteSheet.AddAnimation("Idle", 0, 5, 2, 15, 6, true);
			spriteSheet.AddAnimation("Move", 0, 9, 2, 15, 6, true);
			spriteSheet.AddAnimation("Shoot", 0, 6, 6, 15, 6, false);
			spriteSheet.AddAnimation("Die", 0, 7, 10, 15, 6, false);
		}
		spriteSheet.PlayAnimation("Move");

		prevX = transform.localPosition.x;
	}

	/**
	 * Runs once at the end of the Awakes.
	 */
	public void Start () {
		tiles = GameObject.FindGameObjectsWithTag("Tile");
	}

	/**
	 * Runs every frame.
	 */
	public void Update () {
		// While the game is paused, the tank keeps its state and skips animation as well.
		if (Time.timeScale == 0) return;
		//  Final checks before running the Update.
		if (!dead) {
			survey();
			act();
			physics();
		}
		//  Animation runs in both dying and not-dying.
		animate();
	}

	/**
	 * Determines if the tank stops.
	 */
	private void survey () {		
		//  Is the tank synced with its friend?
		synced = false;
		// The target is chosen again every frame. A target that has gone out of range is dropped
		// straight away.
		targetToShoot = null;
		
		//  Move at full speed by default.
		movementPercentage = 1;
		
		//  Never stop unless:
		//  Attacking the enemy base.
		if (team == 1) {
			//  If the troop is close enough to the base.
			if (transform.position.x >= baseSylvania.transform.position.x - 182) {
				movementPercentage = 0;
				targetToShoot = baseSylvania;
				atEnemyBase = true;
			}
		} else {
			//  If the troop is close enough to the base.
			if (transform.position.x <= baseFreedonia.transform.position.x + 182) {
				movementPercentage = 0;
				targetToShoot = baseFreedonia;
				atEnemyBase = true;
			}
		}
		
		int i;
		float dist;
		GameObject[] tanks;
		GameObject hit;
		Troop hitTroop;
		Tank hitTank;
		Barricade hitBarricade;
		GameObject targetBox;
		
		//  Friendly Tanks.
		if (!targetToShoot) {
			//  Are there close Freedonia tanks?
			if (team == 1 && direction == 1) {
				//  Find them.
				tanks = sectionScript.GetTanksFreedonia();
				for (i = 0; i < tanks.Length; i++) {
					hit = tanks[i];
					//  Checks if there is a tank there.
					if (hit) {
						//  Gets the script for it.
						hitTank = hit.GetComponent<Tank>();
						//  Not dead, on the same team, before them.
						if (!hitTank.getDead() && hitTank.GetDirection() == direction)
						//  Between 50 px ahead to 50 px behind.
						if (prevX < hit.transform.position.x - 50)
						if (transform.position.x > hit.transform.position.x - 50) {
							//  Sync.
							targetToShoot = hitTank.getTargetToShoot();
							// The tank copies the ally's target and speed only while the ally is
							// attacking. synced then keeps prevX frozen.
							if (targetToShoot) {
								movementPercentage = hitTank.getMovementPercentage();
								atEnemyBase = hitTank.getAtEnemyBase();
								synced = true;
							}
						}
					}
				}
			}
			if (team == 2 && direction == -1) {
				//  Find them.
				tanks = sectionScript.GetTanksSylvania();
				for (i = 0; i < tanks.Length; i++) {
					hit = tanks[i];
					//  Checks if there is a tank there.
					if (hit) {
						//  Gets the script for it.
						hitTank = hit.GetComponent<Tank>();
						//  Not dead, on the same team, before them.
						if (!hitTank.getDead() && hitTank.GetDirection() == direction)
						//  Between 50 px ahead to 50 px behind.
						if (prevX > hit.transform.position.x + 50)
						if (transform.position.x < hit.transform.position.x + 50) {
							//  Sync.
							targetToShoot = hitTank.getTargetToShoot();
							if (targetToShoot) {
								movementPercentage = hitTank.getMovementPercentage();
								atEnemyBase = hitTank.getAtEnemyBase();
								synced = true;
							}
						}
					}
				}
			}

			//  Is there a close enemy then?
			if (team == 1 && direction == 1) {
				//  Find closest enemy and shoot it.
				tanks = sectionScript.GetTanksSylvania();
				for (i = 0; i < tanks.Length; i++) {
					hit = tanks[i];
					//  Checks if there is a tank there.
					if (hit) {
						//  Gets the script for it.
						hitTank = hit.GetComponent<Tank>();
						//  Checks if friendly first.
						if (!hitTank.getDead() && hitTank.GetDirection() != direction) {
							//  Gets the target box.
							targetBox = hitTank.getBox();
							//  Value will be measured by pixels.
							dist = Vector2.Distance(
								new Vector2(box.transform.position.x, box.transform.position.y), 
								new Vector2(targetBox.collider.bounds.center.x, targetBox.collider.bounds.center.y)
							);
							//  If the tank is in range.
							if (dist < 120) {
								//  If the enemy is ahead, stop.
								if (hit.transform.position.x > transform.position.x) {
									targetToShoot = hit;
									break;
								}
							}
						}
					}
				}
				
				//  Else if nothing is, try the troops.
				if (!targetToShoot) {
					//  Find closest enemy and shoot it.
					tanks = sectionScript.GetTroopsSylvania();
					for (i = 0; i < tanks.Length; i++) {
						hit = tanks[i];
						//  Checks if there is a tank there.
						if (hit) {
							//  Gets the script for it.
							hitTroop = hit.GetComponent<Troop>();
							//  Checks if friendly first.
							if (!hitTroop.getDead() && hitTroop.GetDirection() != direction) {
								//  Gets the target box.
								targetBox = hitTroop.getBox();
								//  Value will be measured by pixels.
								dist = Vector2.Distance(
									new Vector2(box.transform.position.x, box.transform.position.y), 
									new Vector2(targetBox.collider.bounds.center.x, targetBox.collider.bounds.center.y)
								);
								//  If the troop is in range.
								if (dist < 100) {
									//  If the enemy is ahead.
									if (hit.transform.position.x > transform.position.x) {
										targetToShoot = hit;
										break;
									}
								}
							}
						}
					}
				}
			} else if (team == 2 && direction == -1) {
				//  Find closest enemy and shoot it.
				tanks = sectionScript.GetTanksFreedonia();
				for (i = 0; i < tanks.Length; i++) {
					hit = tanks[i];
					//  Checks if there is a tank there.
					if (hit) {
						//  Gets the script for it.
						hitTank = hit.GetComponent<Tank>();
						//  Checks if friendly first.
						if (!hitTank.getDead() && hitTank.GetDirection() != direction) {
							//  Gets the target box.
							targetBox = hitTank.getBox();
							//  Value will be measured by pixels.
							dist = Vector2.Distance(
								new Vector2(box.transform.position.x, box.transform.position.y), 
								new Vector2(targetBox.collider.bounds.center.x, targetBox.collider.bounds.center.y)
							);
							//  If the tank is in range.
							if (dist < 120) {
								//  If the enemy is ahead.
								if (hit.transform.position.x < transform.position.x) {
									targetToShoot = hit;
									break;
								}
							}
						}
					}
				}
				
				//  Else if nothing is, try the troops.
				if (!targetToShoot) {
					//  Find closest enemy and shoot it.
					tanks = sectionScript.GetTroopsFreedonia();
					for (i = 0; i < tanks.Length; i++) {
						hit = tanks[i];
						//  Checks if there is a tank there.
						if (hit) {
							//  Gets the script for it.
							hitTroop = hit.GetComponent<Troop>();
							//  Checks if friendly first.
							if (!hitTroop.getDead() && hitTroop.GetDirection() != direction) {
								//  Gets the target box.
								targetBox = hitTroop.getBox();
								//  Value will be measured by pixels.
								dist = Vector2.Distance(
									new Vector2(box.transform.position.x, box.transform.position.y), 
									new Vector2(targetBox.collider.bounds.center.x, targetBox.collider.bounds.center.y)
								);
								//  If the troop is in range.
								if (dist < 100) {
									//  If the enemy is ahead.
									if (hit.transform.position.x < transform.position.x) {
										targetToShoot = hit;
										break;
									}
								}
							}
						}
					}
				}
			}

			//  Find barricade.
			if (direction == 1) {
				if (!targetToShoot) {
					//  Find closest enemy and shoot it.
					tanks = sectionScript.GetBarricadesSylvania();
					for (i = 0; i < tanks.Length; i++) {
						hit = tanks[i];
						//  Checks if there is a barricade there.
						if (hit) {
							//  Gets the script for it.
							hitBarricade = hit.GetComponent<Barricade>();
							//  Not dead.
							if (!hitBarricade.getDead()) {
								//  Uses radius instead of raycast to find them.
								dist = Vector2.Distance(
									new Vector2(box.transform.position.x, box.transform.position.y), 
									new Vector2(hit.collider.bounds.center.x, hit.collider.bounds.center.y)
								);
								// A barricade within 50 px slows the tank rather than stopping it.
								if (dist < 50) {
									movementPercentage = 0.33f;
									break;
								}
							}
						}
					}
				}
				// This also runs when the previous loop matched, because targetToShoot is still
				// null. If both kinds of barricade are close, 0.66 overwrites 0.33.
				if (!targetToShoot) {
					//  Find closest enemy and shoot it.
					tanks = sectionScript.GetBarricadesFreedonia();
					for (i = 0; i < tanks.Length; i++) {
						hit = tanks[i];
						//  Checks if there is a barricade there.
						if (hit) {
							//  Gets the script for it.
							hitBarricade = hit.GetComponent<Barricade>();
							//  Not dead.
							if (!hitBarricade.getDead()) {
								//  Uses radius instead of raycast to find them.
								dist = Vector2.Distance(
									new Vector2(box.transform.position.x, box.transform.position.y), 
									new Vector2(hit.collider.bounds.center.x, hit.collider.bounds.center.y)
								);
								if (dist < 50) {
									movementPercentage = 0.66f;
									break;
								}
							}
						}
					}
				}
			} else if (direction == -1) {
				if (!targetToShoot) {
					//  Find closest enemy and shoot it.
					tanks = sectionScript.GetBarricadesFreedonia();
					for (i = 0; i < tanks.Length; i++) {
						hit = tanks[i];
						//  Checks if there is a barricade there.
						if (hit) {
							//  Gets the script for it.
							hitBarricade = hit.GetComponent<Barricade>();
							//  Not dead.
							if (!hitBarricade.getDead()) {
								//  Uses radius instead of raycast to find them.
								dist = Vector2.Distance(
									new Vector2(box.transform.position.x, box.transform.position.y), 
									new Vector2(hit.collider.bounds.center.x, hit.collider.bounds.center.y)
								);
								if (dist < 50) {
									movementPercentage = 0.33f;
									break;
								}
							}
						}
					}
				}
				if (!targetToShoot) {
					//  Find closest enemy and shoot it.
					tanks = sectionScript.GetBarricadesSylvania();
					for (i = 0; i < tanks.Length; i++) {
						hit = tanks[i];
						//  Checks if there is a barricade there.
						if (hit) {
							//  Gets the script for it.
							hitBarricade = hit.GetComponent<Barricade>();
							//  Not dead.
							if (!hitBarricade.getDead()) {
								//  Uses radius instead of raycast to find them.
								dist = Vector2.Distance(
									new Vector2(box.transform.position.x, box.transform.position.y), 
									new Vector2(hit.collider.bounds.center.x, hit.collider.bounds.center.y)
								);
								if (dist < 50) {
									movementPercentage = 0.66f;
									break;
								}
							}
						}
					}
				}
			}
		}
		
		//  Override movement if they must target something.
		if (targetToShoot)
		movementPercentage = 0;
		
		//  If set to zero, they attack, otherwise they will walk.
		if (movementPercentage == 0)
			state = "shooting";
		else
			state = "moving";
	}

	/**
	 * Actions the tank executes, like deciding to walk or shoot.
	 */
	private void act () {
		//  Walking.
		velocity.x = (speed * direction + friction * direction) * movementPercentage * Time.deltaTime;
		velocity.y += -gravity * Time.deltaTime;
		// Falling speed is capped at 5 × gravity, which is 50 per frame.
		if (velocity.y < -gravity * 5)
			velocity.y = -gravity * 5;
	}

	/**
	 * Physics of the tank, where they collide and move.
	 */
	private void physics () {
		// Slope values are cleared first. They stay 0 unless a tile under the box sets them later
		// in this method.
		friction = 0;
		rotation = 0;
		
		//  Blocks.
		int i;
		GameObject tile;
		Vector2 tileY;
		float tileFriction;
		float tileRotation;
		Vector3 position;
		
		//  Move.
		position = transform.position;
		// Vertical movement is applied before the ground check, so the tank can be snapped back on
		// top of a tile in the same frame.
		position.y = position.y + velocity.y;
		transform.position = position;

		//  Checks if the collider is on a piece of ground.
		for (i = 0; i < tiles.Length; i++) {
			tile = tiles[i];
			
			//  If in the same x, calculate.
			if (box.transform.position.x >= tile.transform.position.x - tile.transform.localScale.x/2 &&
				box.transform.position.x <= tile.transform.position.x + tile.transform.localScale.x/2 &&
				tile.name != "Tile Dirt(Clone)") {
				//  Running info.
				tileY = new Vector2(0, 0);
				tileFriction = 0;
				tileRotation = 0;
				
				//  Ramp Down 1 Tile (45).
				if (tile.name == "Tile Ramp Down 1(Clone)") {
					if (box.transform.position.x >= tile.transform.position.x) {
						// On a 45° down ramp, only the half past the centre slopes down. The 1.09
						// factor maps x offset to height.
						tileY.y = (tile.transform.position.x - box.transform.position.x) * 1.09f;
						tileFriction = speed/3;
						tileRotation = 45;
					}
					tileY.y += tile.transform.localScale.y/4;
				}
				//  Ramp Down 2 Tile (50).
				if (tile.name == "Tile Ramp Down 2(Clone)") {
					// Height falls linearly from the tile's left edge. Dividing by 0.92 gives the
					// steeper 50° slope, and 1.85 gives the 30° one.
					tileY.y = tile.transform.position.x - tile.transform.localScale.x/2 - box.transform.position.x;
					tileY.y /= 0.92f;
					tileY.y += (tile.transform.localScale.y)/3;
					tileFriction = speed/2;
					tileRotation = 50;
				}
				//  Ramp Down 3 Tile (30).
				if (tile.name == "Tile Ramp Down 3(Clone)") {
					tileY.y = tile.transform.position.x - tile.transform.localScale.x/2 - box.transform.position.x;
					tileY.y /= 1.85f;
					tileY.y += tile.transform.localScale.y/4;
					tileFriction = speed/4;
					tileRotation = 30;
				}

				//  Ramp Up 1 Tile (45).
				if (tile.name == "Tile Ramp Up 1(Clone)") {
					if (box.transform.position.x <= tile.transform.position.x) {
						tileY.y = (box.transform.position.x - tile.transform.position.x) * 1.09f;
						// Uphill friction is negative, so the tank slows going up: by 20/3, 10 or
						// 5 for the three ramps.
						tileFriction = speed/3 * -1;
						tileRotation = -45;
					}
					tileY.y += tile.transform.localScale.y/4;
				}
				//  Ramp Up 2 Tile (50).
				if (tile.name == "Tile Ramp Up 2(Clone)") {
					tileY.y = box.transform.position.x - tile.transform.position.x - tile.transform.localScale.x/2;
					tileY.y /= 0.92f;
					tileY.y += tile.transform.localScale.y/3;
					tileFriction = speed/2 * -1;
					tileRotation = -50;
				}
				//  Ramp Up 3 Tile (30).
				if (tile.name == "Tile Ramp Up 3(Clone)") {
					tileY.y = box.transform.position.x - tile.transform.position.x - tile.transform.localScale.x/2;
					tileY.y /= 1.85f;
					tileY.y += tile.transform.localScale.y/4;
					tileFriction = speed/4 * -1;
					tileRotation = -30;
				}

				// 52 lifts the tank from the tile surface to the tank's resting height.
				tileY.y += 52;

				//  If the tank is at or below the ground, place it on top.
				if (transform.position.y <= tile.transform.position.y + tileY.y) {
					position = transform.position;
					position.y = tile.transform.position.y + tileY.y;
					transform.position = position;
					//  Here we can eliminate the gravity to stop flying sprites.
					velocity.y = -gravity;
					//  Apply slopes.
					friction = tileFriction * direction;
					rotation = tileRotation;
				}
			}
		}

		//  Begin syncing.
		if (!synced)
			prevX = transform.position.x;
		
		//  Build movement.
		position = transform.position;
		// Horizontal movement is applied after the ground snap, using the velocity computed in
		// act.
		position.x = position.x + velocity.x;
		transform.position = position;
		Vector3 angles = transform.localEulerAngles;
		// The tank turns toward the slope angle at up to 200 degrees per second, negated to match
		// Unity's z rotation.
		angles.z = Mathf.MoveTowardsAngle(transform.localEulerAngles.z, -rotation, 200 * Time.deltaTime);
		transform.localEulerAngles = angles;
		
		//  Auto kill system.
		if (transform.localPosition.y < -384) {
			Destroy(gameObject);
		}
	}
	
	/**
	 * Animations for the tank.
	 */
	private void animate () {
		if (exit) {
			Color color = sprite.renderer.material.color;
			// Alpha drops by 1 per second, so a fully opaque sprite fades out in about 1 second
			// before the tank is destroyed.
			color.a = Mathf.MoveTowards(sprite.renderer.material.color.a, 0, Time.deltaTime);
			sprite.renderer.material.color = color;
			if (sprite.renderer.material.color.a == 0)
				Destroy(gameObject);
		} else if (dead) {
			//  Play a death animation.
			spriteSheet.PlayAnimation("Die");
		} else {
			//  Animations of survival, walking and shooting.
			if (state == "shooting") {
				// A shot starts only from Move. Once in the Idle/Shoot cycle, repeat fire is
				// driven by OnAnimationComplete.
				if (spriteSheet.GetCurrentAnimationName() != "Idle" && spriteSheet.GetCurrentAnimationName() != "Shoot") {
					spriteSheet.PlayAnimation("Shoot");
					StartCoroutine(Shoot());
				}
			} else if (state == "moving") {
				// A Shoot animation already playing finishes before the tank goes back to Move.
				if (spriteSheet.GetCurrentAnimationName() != "Shoot")
					spriteSheet.PlayAnimation("Move");
			}
		}
		
		//  Plays spritesheet updates.
		spriteSheet.Animate();
	}

	/**
	 * Finishers.
	 */
	public IEnumerator OnAnimationComplete (string n) {
		switch (n) {
			case "Die":
				exit = true;
				break;
			case "Shoot":
				if (state == "shooting") {
					spriteSheet.PlayAnimation("Idle");
					//  Idle before you shoot again.
					yield return new WaitForSeconds(1);
					// State is checked again after the pause, because the target may have gone
					// during that second; a Shoot that animate started meanwhile carries on alone.
					if (state == "shooting" && spriteSheet.GetCurrentAnimationName() == "Idle") {
						spriteSheet.PlayAnimation("Shoot");
						StartCoroutine(Shoot());
					}
				} else {
					spriteSheet.PlayAnimation("Move");
				}
				break;
		}
	}

	/**
	 * Shoots.
	 */
	public IEnumerator Shoot () {
		//  Wait a bit until we shoot.
		yield return new WaitForSeconds(0.1f);
		//  Play sound.
		sfxShoot.audio.Play();
		//  Don't damage anything once the game is over.
		if (sectionScript.GetGameOver()) yield break;
		//  Damage the target.
		GameObject target = targetToShoot;
		if (target)
		target.SendMessage("damage", power.ToString(), SendMessageOptions.DontRequireReceiver);
	}

	/**
	 * Damages the tank.
	 */
	public void damage (string valueStr) {
		//  If the section has ended.
		if (sectionScript.GetGameOver())
		return;
		//  If dead, no more damage.
		if (dead)
		return;
		
		// In multiplayer only the server applies damage, and it relays it to the others. Clients
		// ignore local hits and wait for NetworkDamage.
		if (sectionScript.GetGameMode() == GameMode.Multiplayer) {
			//  This RPC call only triggers if it's the server.
			if (Network.isServer) {
				//  Find your ID.
				GameObject[] networkTanks = sectionScript.GetNetworkTanks();
				int i;
				// The tank's index in the network tank list identifies it to the other players. If
				// the tank is not found, i ends equal to Length.
				for (i = 0; i < networkTanks.Length; i++) {
					GameObject networkTank = networkTanks[i];
					if (networkTank == gameObject) {
						break;
					}
				}
				
				//  Write the message.
				// The message takes the form "index,damage", for example "3,20".
				string msg = i + "," + valueStr;
				networkEngine.networkView.RPC("NetworkDamageTank", RPCMode.Others, msg);
			} else {
				return;
			}
		}
		
		float value = float.Parse(valueStr);
		health -= value;
		// With 100 health and 20 power, five hits kill the tank. Health is clamped at 0.
		if (health <= 0) {
			health = 0;
		} else {
			return;
		}
		dead = true;
		
		//  Play the die sound.
		sfxDie.audio.Play();
		
		//  Add points.
		int scoreTeam = 1;
		if (team == 1)
			scoreTeam = 2;
		// The kill gives 200 points to the opposing team.
		sectionScript.ModifyScore(scoreTeam, 200);
	}

	//  Getters
	public GameObject getTargetToShoot () {
		return targetToShoot;
	}
	
	public float getMovementPercentage () {
		return movementPercentage;
	}
	
	public bool getAtEnemyBase () {
		return atEnemyBase;
	}
	
	public GameObject getBox () {
		return box;
	}
	
	public bool getDead () {
		return dead;
	}
	
	public int GetDirection () {
		return direction;
	}

	/// <summary>
	/// Applies damage relayed from the server. It is the same as damage but without the game-over
	/// and network checks.
	/// </summary>
	public void NetworkDamage (string valueStr) {
		if (dead) return;
		float value = float.Parse(valueStr);
		health -= value;
		if (health <= 0) {
			health = 0;
		} else {
			return;
		}
		dead = true;
		
		//  Play the die sound.
		sfxDie.audio.Play();
		
		//  Add points.
		int scoreTeam = 1;
		if (team == 1)
			scoreTeam = 2;
		sectionScript.ModifyScore(scoreTeam, 200);
	}
}
