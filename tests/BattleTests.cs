using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Single player against the computer: the turn cycle, missiles, barricades, tanks,
/// squads and the camera.</summary>
public class BattleTests
{
    static readonly string[] SinglePlayer = { "tap BtnSinglePlayer", "wait 1", "tap BtnSinglePlayerMenu", "wait 3" };

    static int Count(string name) { return Host.SceneObjects.Count(go => go.name == name); }

    /// <summary>Runs the game until the condition holds, at most the given seconds.</summary>
    static bool Until(Game game, float seconds, Func<bool> condition)
    {
        for (float t = 0; t < seconds; t += 0.1f)
        {
            if (condition()) return true;
            game.Run("wait 0.1");
        }
        return condition();
    }

    [Fact]
    public void SinglePlayerBuildsTheFieldAndTheComputerTakesItsTurn()
    {
        using (Game game = new Game())
        {
            UnityEngine.Random.seed = 3;
            game.Home().Run(SinglePlayer);
            Gameplay gameplay = Game.Find<Gameplay>("Gameplay");
            Assert.Equal(0, gameplay.GetGameMode());
            Assert.Contains("TextPlayer2: HAL", game.Screen());
            Assert.NotEmpty(GameObject.FindGameObjectsWithTag("Tile"));
            Assert.True(GameObject.Find("Base Freedonia(Clone)") && GameObject.Find("Base Sylvania(Clone)"));
            Assert.Equal("Freedonia", gameplay.GetSide());

            // The player's barricade ends the turn; the computer attacks and hands the turn back.
            game.Run("tap BtnBarricade", "tap BtnPlaceBarricade");
            Assert.Equal("Sylvania", gameplay.GetSide());
            bool attacked = false;
            Assert.True(Until(game, 30, () =>
            {
                attacked |= Host.SceneObjects.Any(go => go.name.EndsWith("Sylvania(Clone)") && !go.name.StartsWith("Base"));
                return gameplay.GetSide() == "Freedonia";
            }));
            Assert.True(attacked);
            Assert.Empty(Host.Errors);
        }
    }

    [Fact]
    public void MissileIsAimedByTheArrowFliesAndBlasts()
    {
        using (Game game = new Game())
        {
            game.Home().Run(SinglePlayer);
            AttacksMenu attacks = Game.Find<AttacksMenu>("AttacksFreedonia");
            game.Run("tap BtnMissle");
            Assert.True(GameObject.Find("BtnPlaceMissle"));

            game.Run("drag BtnPlaceMissle 231 276");
            GameObject missile = GameObject.Find("Missle Freedonia(Clone)");
            Assert.True(missile);
            float start = missile.transform.position.x;
            game.Run("wait 0.3");
            Assert.True(!missile || missile.transform.position.x > start);

            bool blasted = false;
            Assert.True(Until(game, 10, () => (blasted |= Count("Nuke Blast(Clone)") > 0) && !GameObject.Find("Missle Freedonia(Clone)")));
            Assert.True(blasted);
            Assert.NotEqual("n/a", attacks.GetAccuracy());
            Assert.Empty(Host.Errors);
        }
    }

    [Fact]
    public void BarricadeStandsOnTheFieldClearOfTheBase()
    {
        using (Game game = new Game())
        {
            game.Home().Run(SinglePlayer);
            Gameplay gameplay = Game.Find<Gameplay>("Gameplay");
            game.Run("tap BtnBarricade", "tap BtnPlaceBarricade");
            GameObject barricade = gameplay.GetBarricadesFreedonia().Single();
            Assert.True(barricade.transform.position.x >= GameObject.Find("Base Freedonia(Clone)").transform.position.x + 150);
            Assert.Empty(Host.Errors);
        }
    }

    [Fact]
    public void TankDrivesTowardTheEnemy()
    {
        using (Game game = new Game())
        {
            game.Home().Run(SinglePlayer);
            Gameplay gameplay = Game.Find<Gameplay>("Gameplay");
            game.Run("tap BtnTank");
            GameObject tank = gameplay.GetTanksFreedonia().Single();
            float start = tank.transform.position.x;
            game.Run("wait 3");
            Assert.True(tank.transform.position.x > start);
            Assert.Equal(1, tank.GetComponent<Tank>().GetDirection());
            Assert.Empty(Host.Errors);
        }
    }

    [Fact]
    public void SquadOfThreeAdvances()
    {
        using (Game game = new Game())
        {
            game.Home().Run(SinglePlayer);
            Gameplay gameplay = Game.Find<Gameplay>("Gameplay");
            game.Run("tap BtnTroops");
            GameObject[] troops = gameplay.GetTroopsFreedonia();
            Assert.Equal(3, troops.Length);
            float start = troops[0].transform.position.x;
            game.Run("wait 3");
            Assert.True(troops[0].transform.position.x > start);
            Assert.Empty(Host.Errors);
        }
    }

    [Fact]
    public void CameraDragsAcrossTheField()
    {
        using (Game game = new Game())
        {
            game.Home().Run(SinglePlayer);
            Transform camera = GameObject.Find("Gameplay Camera").transform;
            float home = camera.position.x;
            game.Run("drag BtnDragCamera -300 0");
            float dragged = camera.position.x;
            Assert.True(dragged > home + 100);

            Assert.Empty(Host.Errors);
        }
    }
}
