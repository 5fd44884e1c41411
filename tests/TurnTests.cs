/*
 * xUnit tests that play the game through the Game harness: each opens a Game in a using block,
 * feeds it scripted input commands (tap, drag, wait, Until), then checks components found with
 * Game.Find, the text from Screen(), PlayerPrefs, ObjectiveC.requests and Host.Errors. The helpers
 * build missile scripts and read back bases and score rows. Tests that depend on random outcomes
 * fix UnityEngine.Random.seed before reaching Home, and the pass-and-play tests first mark the
 * full version as purchased. The last test calls Global.CheckScore directly to pin down how the
 * per-level top-ten list is ranked, shifted and trimmed.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Defenses, pause and quit, hints, the end of a game and the local top ten.</summary>
public class TurnTests
{
    /// <summary>Full-power missiles, one a turn, each dragged at the given angle (degrees).</summary>
    static string[] Missiles(params int[] angles)
    {
        // Each angle becomes three commands, and the drag offset is a 360-long vector at that
        // angle, rounded. For example, 50° gives cos 0.643 × 360 = 231.4 → 231 and sin 0.766 × 360
        // = 275.8 → 276, so the command is "drag BtnPlaceMissle 231 276".
        return angles.SelectMany(a => new[] { "tap BtnMissle",
            "drag BtnPlaceMissle " + Math.Round(360 * Math.Cos(a * Math.PI / 180)) + " " + Math.Round(360 * Math.Sin(a * Math.PI / 180)), "wait 5" }).ToArray();
    }

    /// <summary>
    /// Bases are spawned copies, so they are looked up by Unity's "(Clone)" suffixed name, e.g.
    /// "Base Sylvania(Clone)".
    /// </summary>
    static Base Base(string side) { return Game.Find<Base>("Base " + side + "(Clone)"); }

    /// <summary>
    /// Score rows hold five '|'-separated fields with the points last, so "TESTER|0||0|5000" gives
    /// 5000. An empty or shorter row throws instead of giving zero.
    /// </summary>
    static int Points(string row) { return int.Parse(row.Split('|')[4]); }

    [Fact]
    public void DamagedBaseEarnsADefenseUsedOnItsTurnAndSkipIsOffered()
    {
        using (Game game = new Game())
        {
            // A fixed seed makes the random outcomes asserted below repeat from run to run.
            UnityEngine.Random.seed = 5;
            ObjectiveC.SetPurchasedForTest("fullversion", true);
            game.Home().Run("tap BtnPassAndPlay", "wait 3");
            Gameplay gameplay = Game.Find<Gameplay>("Gameplay");

            // Each pass-and-play turn opens on the defense choice; the skip button passes it.
            Assert.False(gameplay.GetChoseDefense());
            game.Run("tap BtnSkip");
            Assert.True(gameplay.GetChoseDefense());

            // Freedonia's 50° shot damages Sylvania's base, and the damage fills Sylvania's first
            // defense slot with a jammer.
            game.Run(Missiles(50));
            DefensesMenu sylvania = Game.Find<DefensesMenu>("DefensesSylvania");
            Assert.Equal("jammer", sylvania.GetDefense(1));

            // Sylvania's turn: its slot jams Freedonia and empties, and its attacks come in.
            Assert.Equal("Sylvania", gameplay.GetSide());
            // Using a slot counts as the turn's defense choice, just as skipping does.
            game.Run("tap DefensesSylvania/BtnDefense1");
            Assert.Equal("none", sylvania.GetDefense(1));
            Assert.True(gameplay.GetChoseDefense());
            Assert.Equal(1, gameplay.GetJammerFreedoniaCount());
            Assert.Contains("Jammer Player 1: JAMMED", game.Screen());

            // Sylvania fires away off the field; Freedonia's next shot uses up the jam.
            game.Run("tap BtnMissle", "drag BtnPlaceMissle 360 0", "wait 1", "tap BtnSkip");
            // This is Freedonia's turn again after its defense choice was skipped, and firing here
            // brings the jammer count from 1 down to 0.
            game.Run(Missiles(50));
            Assert.Equal(0, gameplay.GetJammerFreedoniaCount());
            Assert.DoesNotContain("JAMMED", game.Screen());
            Assert.Empty(Host.Errors);
        }
    }

    [Fact]
    public void PauseStopsTheTurnResumeGoesOnAndQuitConfirmsToHome()
    {
        using (Game game = new Game())
        {
            game.Home().VsComputer();
            Transform timer = GameObject.Find("Timer").transform;

            // The 12 seconds pass with timeScale at 0, so the turn has not moved on and it is
            // still Freedonia's.
            game.Run("tap BtnPause", "wait 12");
            float paused = timer.localScale.x;
            Assert.Contains("popup: PopupPause", game.Screen());
            Assert.Equal(0, Time.timeScale);
            Assert.Equal("Freedonia", Game.Find<Gameplay>("Gameplay").GetSide());

            game.Run("tap BtnResume", "wait 1");
            Assert.Contains("popup: none", game.Screen());
            // The timer's x scale grows again once time runs, which shows the turn clock resumed.
            Assert.True(timer.localScale.x > paused);

            // Quit asks first: cancel goes back to the game, okay goes Home.
            game.Run("tap BtnPause", "tap BtnQuit");
            Assert.Contains("popup: PopupConfirmQuit", game.Screen());
            game.Run("tap BtnCancel", "wait 1");
            Assert.Contains("popup: none", game.Screen());
            Assert.Equal("Gameplay", game.Section);

            // Pause answers through the HUD's camera behind the field's, level with it, or both fractional.
            Camera field = GameObject.Find("Gameplay Camera").camera, hud = GameObject.Find("HUD Camera").camera;
            foreach (float[] depths in new[] { new[] { 0f, -1f }, new[] { 0f, 0f }, new[] { 0.25f, 0.5f } })
            {
                field.depth = depths[0];
                hud.depth = depths[1];
                // SetCameras is called again after the depths change, so the touch handler picks
                // up each new camera order before the pause tap.
                Game.Find<SingleTouch>("Gameplay").SetCameras();
                game.Run("tap BtnPause");
                Assert.Contains("popup: PopupPause", game.Screen());
                game.Run("tap BtnResume", "wait 1");
            }
            game.Run("tap BtnPause", "tap BtnQuit", "tap BtnOkay", "wait 2");
            Assert.Equal("Home", game.Section);
            // Quitting to Home puts timeScale back to 1 after the pause set it to 0.
            Assert.Equal(1, Time.timeScale);
            Assert.Empty(Host.Errors);
        }
    }

    [Fact]
    public void HintsShowUntilDontShowAgainIsChosen()
    {
        using (Game game = new Game())
        {
            game.Home().VsComputer();

            game.Run("tap BtnMissle", "wait 3.5");
            Assert.Contains("popup: PopupHintMissle", game.Screen());
            game.Run("tap BtnDontShow");
            // Don't-show is stored per hint as 1 in PlayerPrefs.
            Assert.Equal(1, PlayerPrefs.GetInt("dontShowHintMissle"));

            game.Run("tap BtnBarricade", "wait 3.5");
            Assert.Contains("popup: PopupHintBarricade", game.Screen());
            game.Run("tap BtnOk");
            Assert.Contains("popup: none", game.Screen());
            // OK only closes the popup. The key stays unset, so GetInt returns its default of 0
            // and the hint comes back.
            Assert.Equal(0, PlayerPrefs.GetInt("dontShowHintBarricade"));

            // The turn runs out, the computer plays, and on the next turn only the barricade hint is back.
            game.Run("wait 6");
            Assert.Equal("Freedonia", Game.Find<Gameplay>("Gameplay").GetSide());
            // With the missile hint turned off, no popup follows the missile tap.
            game.Run("tap BtnMissle", "wait 3.2");
            Assert.Contains("popup: none", game.Screen());
            game.Run("tap BtnBarricade", "wait 3.5");
            Assert.Contains("popup: PopupHintBarricade", game.Screen());
            Assert.Empty(Host.Errors);
        }
    }

    [Fact]
    public void OneSquadAtTheBaseIsNotEnoughTwoForceSurrenderEndingPassAndPlayWithBonusesAndGameOverScreen()
    {
        using (Game game = new Game())
        {
            UnityEngine.Random.seed = 1;
            ObjectiveC.SetPurchasedForTest("fullversion", true);
            game.Home().Run("tap BtnPassAndPlay", "wait 3");

            // Two squads of Freedonia walk to the enemy base while Sylvania lets its turns run out.
            game.Run("tap BtnSkip", "tap BtnTroops", "tap BtnSkip", "wait 20", "tap BtnSkip", "tap BtnTroops");
            Gameplay gameplay = Game.Find<Gameplay>("Gameplay");
            // Two squads of three troops each give six.
            Assert.Equal(6, gameplay.GetTroopsFreedonia().Length);
            // The bare `t` check drops destroyed troops, since a destroyed Unity object tests
            // false.
            Func<int> atBase = () => gameplay.GetTroopsFreedonia().Count(t => t && t.GetComponent<Troop>().getAtEnemyBase());

            // The first squad stops 152 short of the base and shoots at it (harmlessly): three are not enough.
            game.Until(() => atBase() > 0);
            game.Run("wait 1");
            Assert.Equal(3, atBase());
            // Ordering by negative x picks the troop furthest along +x, the one nearest the base.
            Troop leader = gameplay.GetTroopsFreedonia().Select(t => t.GetComponent<Troop>()).OrderBy(t => -t.transform.position.x).First();
            // 1262 - 152 = 1110, and the check allows 1 unit either way.
            Assert.Equal(1262 - 152, leader.transform.position.x, 1f);
            Assert.Equal("shooting", leader.getState());
            Assert.False(gameplay.GetGameOver());
            // The base is still at 500 after being shot, so the squad's fire does no damage.
            Assert.Equal(500, Base("Sylvania").GetHealth());

            // In this minute the second squad arrives, six troops stand at the base, and the base
            // gives up.
            game.Run("wait 60");
            Assert.True(gameplay.GetGameOver());
            Assert.Equal("Freedonia", gameplay.GetWinner());
            Assert.True(Base("Sylvania").GetDead());

            // Squatter 2500 and collateral damage 5 x 500; then the popup names the winner.
            string screen = game.Screen();
            // 2500 + 5 × 500 = 5000.
            Assert.Contains("TextScore1: 5000", screen);
            Assert.Contains("popup: PopupGameOver", screen);
            Assert.Contains("TxtMessage: Freedonia wins!", screen);
            Assert.Equal(1, PlayerPrefs.GetInt("wins"));
            Assert.Equal(0, PlayerPrefs.GetInt("losses"));
            // The row is stored in list 1 at rank 1, with fields name|0||0|points.
            Assert.Equal("TESTER|0||0|5000", PlayerPrefs.GetString("score_1_1"));

            game.Run("tap BtnOk", "wait 2");
            Assert.Equal("GameOver", game.Section);
            screen = game.Screen();
            Assert.Contains("PlayerName: TESTER", screen);
            Assert.Contains("Score: 5000", screen);
            Assert.Contains("PlayerName: PLAYER 2", screen);
            game.Run("tap BtnHome", "wait 2");
            Assert.Equal("Home", game.Section);
            Assert.Empty(Host.Errors);
        }
    }

    [Fact]
    public void DestroyedBaseEndsSinglePlayerWithAccoladesTopTenPlayAgainAndTopScores()
    {
        using (Game game = new Game())
        {
            // Seed 123 fixes the random outcomes this single-player game relies on.
            UnityEngine.Random.seed = 123;
            game.Home().VsComputer();

            // Five hits in a row, each worth 1000 and a streak bonus, destroy the computer's base.
            game.Run(Missiles(50, 45, 55, 40, 50));
            Assert.Equal(0, Base("Sylvania").GetHealth());
            Assert.Equal("Freedonia", Game.Find<Gameplay>("Gameplay").GetWinner());
            game.Run("wait 7");
            Assert.Contains("popup: PopupGameOver", game.Screen());
            // Achievements are sent as request strings with a percent of progress.
            Assert.Contains("achievement Surgeon 100%", ObjectiveC.requests);
            Assert.Contains("achievement InTheBag 2%", ObjectiveC.requests);
            Assert.Contains("achievement SoVeryLonely 1%", ObjectiveC.requests);
            Assert.Equal(1, PlayerPrefs.GetInt("accolade_SurgicalStrike"));
            string first = PlayerPrefs.GetString("score_0_1");
            Assert.StartsWith("TESTER|100||0|", first);
            // At least the surgical strike and the five hits, and the last blast's streak bonus with
            // them: the score kept is the one the screen shows.
            Assert.True(Points(first) >= 25000 + 5000);
            // The stored row's points must equal scoreFreedonia, the score the screen shows.
            Assert.Equal(PlayerPrefs.GetInt("scoreFreedonia"), Points(first));

            game.Run("tap BtnOk", "wait 2");
            Assert.Contains("Score: " + PlayerPrefs.GetInt("scoreFreedonia"), game.Screen());
            Assert.Contains("PlayerName: HAL", game.Screen());

            // Play again: a fresh game that shows the won game in the player's record.
            game.Run("tap BtnPlayAgain", "wait 3");
            Assert.Equal("Gameplay", game.Section);
            string screen = game.Screen();
            Assert.Contains("TextScore1: 0", screen);
            // The new game carries over the first game's record: one win, no losses, all hits.
            Assert.Contains("TextWinLoss1: 1/0", screen);
            Assert.Contains("TextAccuracy1: 100%", screen);

            game.Run(Missiles(55, 55, 55, 55, 55));
            game.Run("wait 7", "tap BtnOk", "wait 2");
            Assert.Equal(2, PlayerPrefs.GetInt("wins"));
            string best = PlayerPrefs.GetString("score_0_1"), second = PlayerPrefs.GetString("score_0_2");
            // The two games land at ranks 1 and 2 with the best strictly higher, and the first
            // game's row is unchanged in one of them.
            Assert.True(Points(best) > Points(second));
            Assert.Contains(first, new[] { best, second });

            game.Run("tap BtnTopScores", "wait 2");
            Assert.Equal("TopScores", game.Section);
            screen = game.Screen();
            Assert.Contains("Rank: 2", screen);
            // On the TopScores screen the best score is listed above the second.
            Assert.True(screen.IndexOf("Score: " + Points(best)) < screen.IndexOf("Score: " + Points(second)));
            Assert.Empty(Host.Errors);
        }
    }

    [Fact]
    public void CheckScoreRanksShiftsAndKeepsTenPerLevel()
    {
        using (Game game = new Game())
        {
            Global global = Game.Find<Global>("Global");
            // Arguments map into the row as name|second|third|fourth|points, and the list is
            // chosen by the sixth argument. Scores are inserted out of order and kept in
            // descending order: 300, 200, 100.
            global.CheckScore("B", "50", "", 200, 1, 0, true);
            global.CheckScore("C", "40", "", 100, 1, 0, true);
            global.CheckScore("A", "60", "3/1", 300, 2, 0, true);
            Assert.Equal("A|60|3/1|2|300", PlayerPrefs.GetString("score_0_1"));
            Assert.Equal("B|50||1|200", PlayerPrefs.GetString("score_0_2"));
            Assert.Equal("C|40||1|100", PlayerPrefs.GetString("score_0_3"));

            // An equal score goes below the one already kept; lower ranks shift down.
            global.CheckScore("D", "0", "", 200, 0, 0, true);
            Assert.Equal("B|50||1|200", PlayerPrefs.GetString("score_0_2"));
            Assert.Equal("D|0||0|200", PlayerPrefs.GetString("score_0_3"));
            Assert.Equal("C|40||1|100", PlayerPrefs.GetString("score_0_4"));

            // Six scores of 150 go after A, B and D and ahead of C, which leaves exactly ten
            // entries with C at rank 10.
            for (int i = 0; i < 6; i++) global.CheckScore("E" + i, "0", "", 150, 0, 0, true);
            Assert.Equal("C|40||1|100", PlayerPrefs.GetString("score_0_10"));
            // A score of 50 is below all ten entries, so it is not kept at all.
            global.CheckScore("LOW", "0", "", 50, 0, 0, true);
            // F at 120 beats C's 100, takes rank 10 and pushes C out. Nothing is written at rank
            // 11, and GetString returns "" for a missing key.
            global.CheckScore("F", "0", "", 120, 0, 0, true);
            Assert.Equal("F|0||0|120", PlayerPrefs.GetString("score_0_10"));
            Assert.Equal("", PlayerPrefs.GetString("score_0_11"));
            Assert.DoesNotContain(Enumerable.Range(1, 10), r => PlayerPrefs.GetString("score_0_" + r).StartsWith("LOW") || PlayerPrefs.GetString("score_0_" + r).StartsWith("C|"));

            // Each level keeps its own list.
            global.CheckScore("P", "10", "", 10, 0, 1, true);
            Assert.Equal("P|10||0|10", PlayerPrefs.GetString("score_1_1"));
            Assert.Equal("", PlayerPrefs.GetString("score_1_2"));
            Assert.Equal("A|60|3/1|2|300", PlayerPrefs.GetString("score_0_1"));
        }
    }
}
