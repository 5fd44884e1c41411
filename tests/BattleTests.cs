/*
 * Plays whole battles against the computer through the Game harness. Each test boots a fresh game
 * and reaches Gameplay through Home and VsComputer. It then taps, drags and waits by command, and
 * checks scene objects, saved PlayerPrefs and what Gameplay, Base, AttacksMenu and DefensesMenu
 * report. Several tests set UnityEngine.Random's seed first so the computer's random choices
 * repeat from run to run. Turns alternate between Freedonia, the player's side, and Sylvania, the
 * computer's, so many steps wait for that switch with Game.Until. Each test ends by requiring that
 * the engine logged no errors.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The single-player battle against the computer and the rules they
/// rest on: the computer's difficulty and the base's damage stages.</summary>
public class BattleTests
{
    /// <summary>
    /// Counts scene objects by exact name, so the "(Clone)" suffix must be part of the name; used
    /// to see how many tanks or missiles a side has spawned.
    /// </summary>
    static int Count(string name) { return Host.SceneObjects.Count(go => go.name == name); }

    /// <summary>
    /// Finds the camera by name on every read, so each use sees its current x rather than a value
    /// taken earlier.
    /// </summary>
    static float CameraX { get { return GameObject.Find("Gameplay Camera").transform.position.x; } }

    [Fact]
    public void SinglePlayerAgainstHalAtTheOptionsDifficulty()
    {
        using (Game game = new Game())
        {
            // A fixed seed makes the random draws repeat each run, so the computer's choice of
            // attack below comes out the same every time.
            UnityEngine.Random.seed = 4;
            // Sets medium difficulty on the Options screen before the battle; it is saved as 1,
            // between easy 0 and hard 2.
            game.Home().Run("tap BtnOptions", "wait 1", "tap BtnMedium", "tap BtnBack", "wait 1");
            game.VsComputer();
            Gameplay gameplay = Game.Find<Gameplay>("Gameplay");
            Assert.Equal("Gameplay", game.Section);
            // Mode 0 is the single-player game against the computer; in the other tests pass and
            // play saves 1, online reports 2 and horde saves 3.
            Assert.Equal(0, gameplay.GetGameMode());
            Assert.Equal(1, PlayerPrefs.GetInt("difficulty"));
            Assert.Contains("TextPlayer2: HAL", game.Screen());
            Assert.Equal(10, GameObject.FindGameObjectsWithTag("Tile").Count(t => t.name != "Tile Dirt(Clone)"));
            // These base x positions, -374 and 1262, are the points the barricade and camera tests
            // measure from.
            Assert.Equal(-374, Game.Find<Base>("Base Freedonia(Clone)").transform.position.x);
            Assert.Equal(1262, Game.Find<Base>("Base Sylvania(Clone)").transform.position.x);
            // Freedonia, the player's side, has the first turn.
            Assert.Equal("Freedonia", gameplay.GetSide());

            // The player's 10 s run out, the turn passes; medium attacks after 3 s.
            game.Until(() => gameplay.GetSide() == "Sylvania");
            Assert.Equal("Sylvania", gameplay.GetSide());
            // At 2.8 s into Sylvania's turn it has not attacked yet, and 0.4 s later, at 3.2 s,
            // the turn is back with the player, which brackets the 3 s delay.
            game.Run("wait 2.8");
            Assert.Equal("Sylvania", gameplay.GetSide());
            game.Run("wait 0.4");
            Assert.Equal("Freedonia", gameplay.GetSide());
            // With seed 4 the computer's attack is a single tank.
            Assert.Equal(1, Count("Tank Sylvania(Clone)"));
            game.Run("wait 1");
            // A second later the player's attack menu shows its missile button again.
            Assert.Contains("BtnMissle: MISSILE", game.Screen());
            Assert.Empty(Host.Errors);
        }
    }

    [Fact]
    public void MissileAimedByDragHitsTheEnemyBase()
    {
        using (Game game = new Game())
        {
            // Seed 2 keeps this battle's random draws the same each run, so the flight and hit
            // asserted below repeat.
            UnityEngine.Random.seed = 2;
            game.Home().VsComputer().Run("tap AttacksFreedonia/BtnMissle");
            Gameplay gameplay = Game.Find<Gameplay>("Gameplay");
            // Choosing the missile shows the placing button that the drag starts from.
            Assert.True(GameObject.Find("BtnPlaceMissle"));

            // 100 x 250 pixels are 120 x 300 units of the HUD: 68.2 degrees, 323 of 386 units of power.
            game.Run("drag BtnPlaceMissle 100 250");
            Transform arrow = gameplay.GetDragArrow().transform;
            // The rotation is atan(300 / 120) = 68.2 degrees. The x scale is the drag length over
            // the full length: sqrt(120*120 + 300*300) ≈ 323.1, and 323.1 / 386 ≈ 0.837.
            Assert.Equal(68.2f, arrow.localEulerAngles.z, 0.1f);
            Assert.Equal(0.837f, arrow.localScale.x, 0.005f);
            // Releasing the drag fires at once: the missile exists and the turn has already gone
            // to Sylvania.
            GameObject missle = GameObject.Find("Missle Freedonia(Clone)");
            Assert.True(missle);
            Assert.Equal("Sylvania", gameplay.GetSide());
            float x = missle.transform.position.x;
            game.Run("wait 1");
            // In its first second the missile travels more than 250 units.
            Assert.True(missle.transform.position.x > x + 250);

            game.Run("wait 4");
            // A destroyed Unity object converts to false, so this checks that the missile is gone
            // once its flight has ended.
            Assert.False(missle);
            // The base starts at 500, as the stage test shows, so this hit cost 100, crossed one
            // stage and was worth 1000 points.
            Assert.Equal(400, Game.Find<Base>("Base Sylvania(Clone)").GetHealth());
            Assert.Contains("TextScore1: 1000", game.Screen());
            // Accuracy comes back as text: one shot and one hit give "100".
            Assert.Equal("100", Game.Find<AttacksMenu>("AttacksFreedonia").GetAccuracy());
            Assert.Equal(1, PlayerPrefs.GetInt("misslesShot"));
            Assert.Equal(1, PlayerPrefs.GetInt("misslesHit"));
            Assert.Empty(Host.Errors);
        }
    }

    [Fact]
    public void BarricadeGoesWhereTouchedButNotNearerThan150ToABase()
    {
        using (Game game = new Game())
        {
            // Seed 6 makes the computer's random choices repeat each run.
            UnityEngine.Random.seed = 6;
            game.Home().VsComputer().Run("tap AttacksFreedonia/BtnBarricade");
            Gameplay gameplay = Game.Find<Gameplay>("Gameplay");
            Assert.True(GameObject.Find("BtnPlaceBarricade"));
            game.Run("tap BtnPlaceBarricade");
            GameObject first = GameObject.Find("Barricade Freedonia(Clone)");
            // A tap on the placing button itself puts the barricade at the camera's x, to within 1
            // unit.
            Assert.Equal(CameraX, first.transform.position.x, 1f);
            Assert.Equal("Sylvania", gameplay.GetSide());

            // Touching the field on the base itself: the barricade is pushed out to 150 from it.
            game.Until(() => gameplay.GetSide() == "Freedonia");
            // Tapping the player's own base, at x -374, asks for a spot nearer than 150.
            game.Run("tap AttacksFreedonia/BtnBarricade", "tap Base Freedonia(Clone)");
            Assert.Equal(2, gameplay.GetBarricadesFreedonia().Length);
            // The newest barricade is the last object of that name in scene order.
            GameObject near = Host.SceneObjects.Last(go => go.name == "Barricade Freedonia(Clone)");
            // It lands at -374 + 150 = -224.
            Assert.Equal(-374 + 150, near.transform.position.x, 1f);
            Assert.Equal("Sylvania", gameplay.GetSide());
            Assert.Empty(Host.Errors);
        }
    }

    [Fact]
    public void TankDrivesAtTheEnemyAndStopsToFire()
    {
        using (Game game = new Game())
        {
            // Seed 3 makes the computer's choices, its squad among them, repeat each run.
            UnityEngine.Random.seed = 3;
            game.Home().VsComputer().Run("tap AttacksFreedonia/BtnTank");
            Gameplay gameplay = Game.Find<Gameplay>("Gameplay");
            Tank tank = Game.Find<Tank>("Tank Freedonia(Clone)");
            Assert.Equal("Sylvania", gameplay.GetSide());
            float start = tank.transform.position.x;
            game.Run("wait 2");
            // The tank drives about 20 units a second, so it covers 40 in 2 s, to within 2.
            Assert.Equal(start + 40, tank.transform.position.x, 2f);

            // The computer's squad comes the other way; the tank stops within range and shoots it.
            game.Until(() => tank.getTargetToShoot());
            GameObject troop = tank.getTargetToShoot();
            Assert.True(troop);
            // The target is a troop that sits under the computer's squad object.
            Assert.Equal("Squad Sylvania(Clone)", troop.transform.parent.name);
            float x = tank.transform.position.x;
            // By this point it has driven more than 400 units from where it started.
            Assert.True(x > start + 400);
            game.Run("wait 3");
            // Three seconds later it has moved less than 0.5 units, so it has stopped to fire.
            Assert.Equal(x, tank.transform.position.x, 0.5f);
            game.Until(() => troop.GetComponent<Troop>().getDead());
            Assert.True(troop.GetComponent<Troop>().getDead());
            // Killing the troop earns 100 points.
            Assert.Equal(100, Game.Find<AttacksMenu>("AttacksFreedonia").GetScore());
            Assert.Empty(Host.Errors);
        }
    }

    [Fact]
    public void CameraDragsAcrossTheFieldAndPansBackToTheActiveSide()
    {
        using (Game game = new Game())
        {
            // This first drag only sets the x that the following drags are measured from.
            game.Home().VsComputer().Run("drag BtnDragCamera -200 0");
            float x = CameraX;

            // The world follows the finger (1.2 units a pixel), up to 470 in front of Sylvania's base.
            game.Run("drag BtnDragCamera -200 0");
            // Dragging left by 200 pixels moves the camera right by 200 * 1.2 = 240.
            Assert.Equal(x + 240, CameraX, 1f);
            game.Run("drag BtnDragCamera -450 0");
            // Another 450 pixels would be 540 units, but the camera stops at 1262 - 470 = 792.
            Assert.Equal(1262 - 470, CameraX, 1f);
            game.Run("wait 1");
            // A second later it is still there, so it does not drift back by itself.
            Assert.Equal(1262 - 470, CameraX, 1f);

            // Choosing an attack pans back to the side whose turn it is: 470 in front of its base.
            game.Run("tap AttacksFreedonia/BtnMissle", "wait 1");
            // Freedonia has the turn, so the camera goes to -374 + 470 = 96 within the second.
            Assert.Equal(-374 + 470, CameraX, 1f);
            Assert.Empty(Host.Errors);
        }
    }

    [Fact]
    public void HardComputerHidesWindAimsTighterAndAnswersTanksWithATank()
    {
        using (Game game = new Game())
        {
            // Hard needs the full version; without it BtnHard opens the buy popup and the
            // difficulty stays where it was.
            ObjectiveC.SetPurchasedForTest("fullversion", true);
            UnityEngine.Random.seed = 1;
            game.Home().Run("tap BtnOptions", "wait 1", "tap BtnHard", "tap BtnBack", "wait 1");
            game.VsComputer();
            Gameplay gameplay = Game.Find<Gameplay>("Gameplay");
            Assert.Equal(2, PlayerPrefs.GetInt("difficulty"));
            // On hard the wind shows as ?? instead of a value.
            Assert.Contains("TextWind: ??", game.Screen());
            DefensesMenu defenses = Host.SceneObjects.First(go => go.name == "DefensesSylvania").GetComponent<DefensesMenu>();
            // Gives the computer three defenses, in slots 1 to 3, before its turn.
            foreach (string defense in new[] { "jammer", "emp", "emp" }) defenses.AddDefense(defense);

            game.Run("tap AttacksFreedonia/BtnTank");
            game.Until(() => gameplay.GetSide() == "Freedonia");

            // A second into the player's turn it picks by the player's army: a jammer, not its last slot.
            game.Run("wait 1.5");
            // Only slot 1, the jammer, was used; both emps are still there.
            Assert.Equal(new[] { "none", "emp", "emp" }, new[] { defenses.GetDefense(1), defenses.GetDefense(2), defenses.GetDefense(3) });
            Assert.Equal(1, gameplay.GetJammerFreedoniaCount());

            // Its missile: 125 degrees and 0.94 power, jittered by at most 9 degrees and 0.05 (easy: 49 and 0.25).
            Assert.Equal(1, Count("Missle Sylvania(Clone)"));
            Transform arrow = gameplay.GetDragArrow().transform;
            // The angle is checked within 125 to 134 degrees and the power within 0.94 plus or
            // minus 0.05.
            Assert.InRange(arrow.localEulerAngles.z, 125f, 134f);
            Assert.InRange(arrow.localScale.x, 0.89f, 0.99f);

            // Two tanks of the player's on the field: the computer answers with a tank.
            game.Run("tap AttacksFreedonia/BtnTank");
            // The first tank is still on the field next to the new one.
            Assert.Equal(2, gameplay.GetTanksFreedonia().Length);
            game.Until(() => gameplay.GetSide() == "Freedonia");
            Assert.Equal(1, Count("Tank Sylvania(Clone)"));
            Assert.Empty(Host.Errors);
        }
    }

    [Fact]
    public void BaseCrumblesByStagesEarnsDefensesAndFallsAtZero()
    {
        using (Game game = new Game())
        {
            game.Home().VsComputer();
            Gameplay gameplay = Game.Find<Gameplay>("Gameplay");
            GameObject sylvania = GameObject.Find("Base Sylvania(Clone)");
            Base script = sylvania.GetComponent<Base>();
            DefensesMenu defenses = Host.SceneObjects.First(go => go.name == "DefensesSylvania").GetComponent<DefensesMenu>();
            // The name of the current animation on the base's Fg sprite sheet is its crumble
            // stage.
            Func<string> state = () => sylvania.transform.Find("Fg").GetComponent<SpriteSheet>().GetCurrentAnimationName();
            // A smoke counts as shown when its child object is active.
            Func<string, bool> smoking = n => sylvania.transform.Find(n).gameObject.activeSelf;
            AttacksMenu freedonia = Game.Find<AttacksMenu>("AttacksFreedonia");
            Assert.Equal("State1", state());
            Assert.False(smoking("Smoke1"));

            // Each 100 lost is a stage: a crumble state, a smoke, 1000 to the attacker, a defense to the owner.
            sylvania.SendMessage("damage", "100");
            Assert.Equal(400, script.GetHealth());
            // Stage = 1 + (500 - health) / 100, rounded down, so 400 gives State2.
            Assert.Equal("State2", state());
            Assert.True(smoking("Smoke1"));
            Assert.Equal(1000, freedonia.GetScore());
            Assert.Contains(defenses.GetDefense(1), new[] { "confuse", "emp", "jammer" });

            // Within a stage nothing more is earned.
            sylvania.SendMessage("damage", "50");
            // At 350 health, 1 + 150 / 100 still rounds down to State2.
            Assert.Equal("State2", state());
            Assert.Equal(1000, freedonia.GetScore());
            Assert.Equal("none", defenses.GetDefense(2));

            // One hit across two stages shows the lower one and counts once.
            sylvania.SendMessage("damage", "150");
            // 350 - 150 = 200 gives State4, passing both 300 and 200 in one hit.
            Assert.Equal("State4", state());
            // Only the smoke of the stage now shown is active.
            Assert.True(smoking("Smoke3"));
            Assert.False(smoking("Smoke2"));
            // Two stages were crossed, but only 1000 more was scored.
            Assert.Equal(2000, freedonia.GetScore());
            Assert.NotEqual("none", defenses.GetDefense(2));

            // At 0 the base is destroyed: points but no defense, the flag, and the game ends.
            sylvania.SendMessage("damage", "250");
            // 200 - 250 would be -50, but health stops at 0.
            Assert.Equal(0, script.GetHealth());
            // State6 is the last stage, 1 + 500 / 100.
            Assert.Equal("State6", state());
            Assert.True(script.GetDead());
            Assert.True(sylvania.transform.Find("Flag").renderer.enabled);
            Assert.Equal(3000, freedonia.GetScore());
            Assert.Equal("none", defenses.GetDefense(3));
            Assert.True(gameplay.GetGameOver());
            Assert.Empty(Host.Errors);
        }
    }

    [Fact]
    public void JammedComputerLosesOneChargePerShot()
    {
        using (Game game = new Game())
        {
            UnityEngine.Random.seed = 1;
            game.Home().VsComputer();
            Gameplay gameplay = Game.Find<Gameplay>("Gameplay");
            // Puts two jammer charges on Sylvania, the computer's side.
            gameplay.UseDefense("jammer", "Sylvania");
            gameplay.UseDefense("jammer", "Sylvania");

            // The player's barricade ends the turn; the computer fires one jammed missile.
            game.Run("tap BtnBarricade", "tap BtnPlaceBarricade");
            bool fired = false;
            // The missile may be gone before the turn comes back, so fired latches true on any
            // frame where the missile was found; |= keeps it true once set.
            game.Until(() => (fired |= GameObject.Find("Missle Sylvania(Clone)")) && gameplay.GetSide() == "Freedonia");
            Assert.True(fired);
            // Two charges less the one spent on the shot leave 1.
            Assert.Equal(1, gameplay.GetJammerSylvaniaCount());
            Assert.Empty(Host.Errors);
        }
    }
}
