/*
 * Drives the menus through the Game harness: launching into Home, the name popup and its input
 * rules, the purchase gates on pass and play, horde and hard difficulty, the Options sliders, and
 * the paging of the instructions. Purchases are switched on partway through a test with
 * ObjectiveC.SetPurchasedForTest. Each gate is checked while unpaid, and then a later tap is
 * expected to pass once the store reports a purchase. Each test ends by requiring that the engine
 * logged no errors.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Reads the alpha of the button's "Btn" child; a locked horde button shows 0.33 and an
    /// unlocked one 1.
    /// </summary>
    static float Alpha(string button) { return GameObject.Find(button + "/Btn").renderer.material.color.a; }

    static void AssertPagesAtRest(Game game)
    {
        // Records Page1's x, then requires four further steps of 0.034 s to leave it exactly
        // unchanged, so any leftover slide fails the test.
        float x = GameObject.Find("Page1").transform.position.x;
        for (int frame = 0; frame < 4; frame++)
        {
            game.Run("wait 0.034");
            Assert.Equal(x, GameObject.Find("Page1").transform.position.x);
        }
    }

    [Fact]
    public void LaunchGoesToHomeThroughTheLoadingScreen()
    {
        using (Game game = new Game())
        {
            string output = game.Run("tap BtnLaunch");
            // The tap alone does not load Home; only the loading screen is up, and no
            // Section-tagged object exists yet.
            Assert.DoesNotContain("level: Home", output);
            Assert.True(GameObject.Find("LoadingScreen"));
            Assert.Null(GameObject.FindWithTag("Section"));

            // The load finishes within the next second and takes the loading screen away.
            output = game.Run("wait 1");
            Assert.Contains("level: Home", output);
            Assert.Equal("Home", game.Section);
            Assert.True(Game.Find<Home>("Home"));
            Assert.Null(GameObject.Find("LoadingScreen"));
            Assert.Empty(Host.Errors);
        }
    }

    [Fact]
    public void FirstHomeVisitAsksTheNameAndOptionsChangesIt()
    {
        using (Game game = new Game())
        {
            game.Run("tap BtnLaunch", "wait 2");
            Assert.Contains("popup: PopupEnterNameHome", game.Screen());
            // Cut to 16 characters as typed, then , | _ stripped and upper-cased.
            game.Run("type ab,c|d_e fghijklmnopqrstu", "wait 1");
            // Worked through: the first 16 characters are "ab,c|d_e fghijkl", stripping gives
            // "abcde fghijkl", and upper-casing gives this.
            Assert.Equal("ABCDE FGHIJKL", PlayerPrefs.GetString("PlayerName"));
            Assert.Contains("popup: none", game.Screen());

            game.Run("tap BtnOptions", "wait 2");
            Assert.Contains("TextCurrentName: ABCDE FGHIJKL", game.Screen());
            game.Run("tap BtnResetAccount", "wait 1");
            Material button = GameObject.Find("BtnResetAccount").renderer.material;
            Assert.Contains("popup: PopupEnterNameOptions", game.Screen());
            // While its popup is open the button's texture is offset by half, and it goes back to
            // 0 afterwards.
            Assert.Equal(0.5f, button.mainTextureOffset.x);
            // The underscore is stripped and the rest upper-cased, which gives NEWNAME.
            game.Run("type new_name", "wait 1");
            Assert.Equal("NEWNAME", PlayerPrefs.GetString("PlayerName"));
            Assert.Contains("TextCurrentName: NEWNAME", game.Screen());
            Assert.Equal(0f, button.mainTextureOffset.x);

            // Later visits to Home do not ask again.
            game.Run("tap BtnBack", "wait 2");
            Assert.Equal("Home", game.Section);
            Assert.Contains("popup: none", game.Screen());
            Assert.Empty(Host.Errors);
        }
    }

    [Fact]
    public void PassAndPlayNeedsTheFullVersion()
    {
        // Home returns the same Game, so the using block still disposes it.
        using (Game game = new Game().Home())
        {
            game.Run("tap BtnPassAndPlay", "wait 1");
            Assert.Contains("popup: PopupBuyFullVersion", game.Screen());
            Assert.Equal("Home", game.Section);
            // A blocked tap saves no game mode at all.
            Assert.False(PlayerPrefs.HasKey("gameMode"));

            game.Run("tap BtnNoThanks", "wait 1");
            // The purchase is granted only after the popup has closed; the next tap checks again
            // and goes through.
            ObjectiveC.SetPurchasedForTest("fullversion", true);
            game.Run("tap BtnPassAndPlay", "wait 2");
            Assert.Equal("Gameplay", game.Section);
            Assert.Equal(1, PlayerPrefs.GetInt("gameMode"));
            Assert.Empty(Host.Errors);
        }
    }

    [Fact]
    public void HordeModeInTheSinglePlayerSubmenuIsUnlockedOnlyByAPurchaseFromTheBuyPopup()
    {
        using (Game game = new Game().Home())
        {
            Home home = Game.Find<Home>("Home");
            game.Run("tap BtnSinglePlayer", "wait 1");
            Assert.True(home.GetShowingMenuSinglePlayer());
            game.Run("tap BtnHoard", "wait 1");
            Assert.Contains("TxtPrice: N/A", game.Screen());
            Assert.Equal("Home", game.Section);
            Assert.Equal(0.33f, Alpha("BtnHoard"));

            game.Run("tap BtnBuyIt", "wait 1");
            // The buy request reaches the bridge, but the store still reports horde unpaid, so
            // nothing is saved and the popup stays open.
            Assert.Contains("purchase horde", ObjectiveC.requests);
            Assert.Equal(0, PlayerPrefs.GetInt("purchasedHordeMode"));
            Assert.Contains("popup: PopupBuyFullVersion", game.Screen());

            ObjectiveC.SetPurchasedForTest("horde", true);
            // The same tap now finds horde paid, saves the purchase and closes the popup.
            game.Run("tap BtnBuyIt", "wait 1");
            Assert.Equal(1, PlayerPrefs.GetInt("purchasedHordeMode"));
            Assert.Contains("popup: none", game.Screen());
            Assert.Equal(1f, Alpha("BtnHoard"));

            // The popup opened again (Pass and Play still needs the full version) shows PURCHASED
            // and no buy button.
            game.Run("tap BtnBack", "wait 1");
            Assert.False(home.GetShowingMenuSinglePlayer());
            game.Run("tap BtnPassAndPlay", "wait 1");
            string screen = game.Screen();
            Assert.Contains("TxtPrice: PURCHASED", screen);
            // With horde already owned, the popup offers no buy button.
            Assert.DoesNotContain("BtnBuyIt", screen);
            Assert.Empty(Host.Errors);

            game.Run("tap BtnNoThanks", "wait 1", "tap BtnSinglePlayer", "wait 1", "tap BtnHoard", "wait 2");
            Assert.Equal("Gameplay", game.Section);
            Assert.Equal(3, PlayerPrefs.GetInt("gameMode"));
            Assert.Empty(Host.Errors);
        }
    }

    [Fact]
    public void OptionsSetVolumesAndDifficulty()
    {
        using (Game game = new Game().Home())
        {
            game.Run("tap BtnOptions", "wait 2", "tap BtnEasy", "wait 0.5");
            Assert.Equal(0, PlayerPrefs.GetInt("difficulty"));
            game.Run("tap BtnMedium", "wait 0.5");
            Assert.Equal(1, PlayerPrefs.GetInt("difficulty"));
            // Hard without the full version opens the buy popup and leaves the difficulty at
            // medium.
            game.Run("tap BtnHard", "wait 1");
            Assert.Contains("popup: PopupBuyFullVersion", game.Screen());
            Assert.Equal(1, PlayerPrefs.GetInt("difficulty"));

            // Easy is picked and then Restore puts medium back, with both volumes at 50.
            game.Run("tap BtnNoThanks", "wait 1", "tap BtnEasy", "wait 0.5", "tap BtnRestore", "wait 0.5");
            Assert.Equal(1, PlayerPrefs.GetInt("difficulty"));
            Assert.Equal(50f, PlayerPrefs.GetFloat("volumeMusic"));
            Assert.Equal(50f, PlayerPrefs.GetFloat("volumeSFX"));

            // The sliders move about 0.3 of a point per pixel: 50 + 100 * 0.3 = 80 for music and
            // 50 - 50 * 0.3 = 35 for effects.
            game.Run("drag SliderMusic 100 0", "drag SliderSfx -50 0");
            float music = PlayerPrefs.GetFloat("volumeMusic"), sfx = PlayerPrefs.GetFloat("volumeSFX");
            Assert.InRange(music, 79f, 81f);
            Assert.InRange(sfx, 34f, 36f);
            // The music source plays at half of the setting as a fraction, so 80 gives 0.4,
            // checked to 3 places.
            Assert.Equal(0.5f * music / 100, GameObject.Find("MusicMenus").audio.volume, 3);

            game.Run("tap BtnBack", "wait 2");
            Assert.Equal("Home", game.Section);
            game.VsComputer();
            Assert.Equal("Gameplay", game.Section);
            // The saved music volume carries into the Gameplay music.
            Assert.Equal(0.5f * music / 100, GameObject.Find("MusicGameplay").audio.volume, 3);
            Assert.Empty(Host.Errors);
        }
    }

    [Fact]
    public void InstructionsTurnSixPagesAndScrollTheBonusList()
    {
        using (Game game = new Game().Home())
        {
            // A camera kept from the scene before, with no parent, is passed over by the bonus list.
            GameObject kept = new GameObject("Kept");
            kept.AddComponent<Camera>().depth = -1;
            kept.transform.position = new Vector3(50000, 0, -1000);
            // DontDestroyOnLoad keeps this camera alive through the load into Instructions.
            Object.DontDestroyOnLoad(kept);
            game.Run("tap BtnInstructions", "wait 2");
            Assert.Contains("Label: MISSILES", game.Screen());
            // A swipe too short to turn the page, then a longer one, each come to rest within a second.
            game.Run("drag Scroller -60 0", "wait 1");
            // After the short swipe the pages settle back on the same page.
            AssertPagesAtRest(game);
            Assert.Contains("Label: MISSILES", game.Screen());
            // A 400-pixel swipe left turns to the next page, and the swipe right below turns back.
            game.Run("drag Scroller -400 0", "wait 2");
            Assert.Contains("Label: BARRICADES", game.Screen());
            game.Run("drag Scroller 400 0", "wait 2");
            Assert.Contains("Label: MISSILES", game.Screen());
            // 200 pixels is already enough to turn the page.
            game.Run("drag Scroller -200 0", "wait 1");
            AssertPagesAtRest(game);
            Assert.Contains("Label: BARRICADES", game.Screen());

            // Four Next taps go from page 2 to page 6, and Back then shows page 5.
            for (int i = 0; i < 4; i++) game.Run("tap BtnNext", "wait 1.5");
            Assert.Contains("Label: BONUSES", game.Screen());
            game.Run("tap BtnBack", "wait 1.5");
            Assert.Contains("Label: DEFENSES", game.Screen());
            game.Run("tap BtnNext", "wait 1.5");

            float top = GameObject.Find("Pane").transform.position.y;
            game.Run("drag BonusList 0 200", "wait 1");
            // Dragging the bonus list up 200 pixels raises its pane by more than 100 units.
            Assert.True(GameObject.Find("Pane").transform.position.y > top + 100);
            Assert.Contains("Label: BONUSES", game.Screen());

            game.Run("tap BtnHome", "wait 2");
            Assert.Equal("Home", game.Section);
            Assert.Empty(Host.Errors);
        }
    }
}
