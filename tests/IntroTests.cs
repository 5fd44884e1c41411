/*
 * Boots the game with the intro left to run, then checks that 5.5 s take it through Plow to Title
 * with the title music playing.
 */
using UnityEngine;
using Xunit;

public class IntroTests
{
    [Fact]
    public void IntroPlaysThroughToTitle()
    {
        using (Game game = new Game(intro: true))
        {
            string output = game.Run("wait 5.5");
            Assert.Contains("level: Plow", output);
            Assert.Contains("level: Title", output);
            Assert.Equal("Title", Application.loadedLevelName);
            Assert.True(GameObject.Find("MusicTitle").audio.isPlaying);
            Assert.Empty(Host.Errors);
        }
    }
}
