/*
 * Checks the menu through console commands. PlayGame is expected to load SampleScene. Escape or
 * QuitGame in the menu should set Player.HasQuit and print the quit line, while Escape in the game
 * should return to MainMenu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : Playing
{
    [Fact]
    public void PlayLoadsTheGame()
    {
        Play("frames 1", "click PlayGame", "frames 1");
        Assert.Equal("SampleScene", SceneManager.GetActiveScene().name);
        Assert.NotNull(GameObject.Find("Stone"));
    }

    [Theory]
    [InlineData("key Escape")]
    [InlineData("click QuitGame")]
    public void QuitEndsTheGame(string input)
    {
        Play("frames 1", input, "frames 1");
        Assert.True(Player.HasQuit);
        Assert.Contains("Hra se vypíná!", Output);
    }

    [Fact]
    public void EscapeInTheGameReturnsToTheMenu()
    {
        Play("click PlayGame", "frames 1", "key Escape", "frames 1");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Play("frames 5");
        Assert.False(Player.HasQuit);
    }

    [Fact]
    public void MusicGoesOnAcrossScenesOnce()
    {
        GameObject music = GameObject.Find("BackgroundMusic");
        Play("frames 1", "click PlayGame", "frames 2", "key Escape", "frames 2");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        // Same and Single together check that the music object found first is still the only one,
        // even after MainMenu has been built again.
        Assert.Same(music, Assert.Single(Player.Objects, o => o.name == "BackgroundMusic"));
        Assert.True(music.GetComponent<AudioSource>().isPlaying);
    }
}
