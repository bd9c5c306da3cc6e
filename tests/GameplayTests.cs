/*
 * Plays SampleScene through the same command lines the console uses, and checks the game by
 * reading positions, components and printed output. The areas checked are the broom's scraping
 * sound, the stone's glide and stop, sweeping, fouls, the result panel, restart, the camera,
 * crumbs and the sweeper character. Playing's constructor starts each test afresh at MainMenu, and
 * this class's constructor then clicks PlayGame. Mouse pixels map to world points as x = camera x
 * + (px - 960) / 108 and y = (py - 540) / 108. X uses GameObject.Find, so only active objects can
 * be measured.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// In SampleScene the stone stands at pixel (420, 540); "mouse 420 540" then "frames 2" pushes it,
/// and from then on the camera follows, so a fixed pixel keeps the broom at a fixed distance.
/// </summary>
public class GameplayTests : Playing
{
    /// <summary>
    /// Player.Frames loads a pending scene only at the end of a frame, so one frame follows the
    /// click before the tests touch SampleScene objects.
    /// </summary>
    public GameplayTests() => Play("click PlayGame", "frames 1");

    static CrumbSpawner Spawner => GameObject.Find("CrumbSpawner").GetComponent<CrumbSpawner>();

    /// <summary>
    /// Clones the template directly, bypassing the spawner's own timing; Instantiate adds the clone
    /// to the scene and runs its Awake.
    /// </summary>
    static void DropCrumb(float x, float y) => GameObject.Instantiate(Spawner.crumbPrefab, new Vector3(x, y, 0), Quaternion.identity);

    /// <summary>
    /// Splitting on the text gives one more piece than there are occurrences; for example, two
    /// matches give three pieces.
    /// </summary>
    int Count(string text) => Output.Split(text).Length - 1;

    [Fact]
    public void BroomFollowsTheMouseAndScrapesWithSwipes()
    {
        AudioSource scrape = GameObject.Find("Broom").GetComponent<AudioSource>();
        Play("frames 1");
        Assert.True(scrape.isPlaying);
        Assert.Equal(0f, scrape.volume);
        // The mouse alternates between pixel x 100 and 140 each frame, about 0.37 world units back
        // and forth.
        for (int i = 0; i < 20; i++) Play($"mouse {100 + i % 2 * 40} 100", "frames 1");
        Assert.InRange(scrape.volume, 0.5f, 1f);
        Play("frames 60");
        Assert.InRange(scrape.volume, 0f, 0.05f);
        Play("mouse 420 540", "frames 2", "mouse 744 540", "frames 30");
        Assert.InRange(X("Main Camera"), 6f, 10f);
        Assert.Equal(X("Main Camera") - 2, X("Broom"), 3);
    }

    [Fact]
    public void PushedStoneGlidesUntilFrictionStopsIt()
    {
        // In the first frame, Update moves the broom onto the stone at (0, 0); Physics runs before
        // Update, so the overlap is only seen in the second frame.
        Play("mouse 420 540", "frames 2");
        Assert.Equal(0f, X("Stone"));
        Play("mouse 420 100", "frames 1");
        // This expects one 1/60 s frame of movement at 10 units per second.
        Assert.Equal(10f / 60, X("Stone"), 4);
        Play("frames 600");
        float stop = X("Stone");
        Assert.InRange(stop, 16.6f, 16.9f);
        Play("frames 60", "mouse 420 540", "frames 60");
        // A second push after the stone has stopped is expected to leave it where it is.
        Assert.Equal(stop, X("Stone"));
    }

    [Fact]
    public void SweepingAheadCarriesTheStoneFurther()
    {
        Play("mouse 420 540", "frames 2", "mouse 744 540", "frames 60", "mouse 744 1000", "frames 900");
        Assert.InRange(X("Stone"), 24f, 26f);
    }

    [Fact]
    public void TouchingTheMovingStoneAfterTheGraceIsAFoul()
    {
        // Twenty-two frames of touching are expected to stay inside the grace period, with no
        // "Faul!" printed.
        Play("mouse 420 540", "frames 22");
        Assert.DoesNotContain("Faul!", Output);
        Play("mouse 420 100", "frames 20");
        float a = X("Stone");
        Play("mouse 420 540", "frames 1");
        float b = X("Stone");
        Play("mouse 420 100", "frames 1");
        float c = X("Stone");
        Play("frames 1");
        float d = X("Stone");
        Assert.Equal(1, Count("Faul!"));
        // The steps a to b, b to c and c to d bracket the single touching frame; the test expects
        // the speed to drop after the touch, giving exactly one foul.
        Assert.InRange((b - a) - (c - b), 0.49f, 0.51f);
        Assert.InRange((b - a) - (d - c), 0.08f, 0.09f);
    }

    [Theory]
    [InlineData(120, true, "strom", "win")]
    [InlineData(120, false, "skala", "lose")]
    [InlineData(0, true, "skala", "lose")]
    public void ResultNeedsTheZoneAndATrip(int sweepFrames, bool trip, string sprite, string sound)
    {
        // The test relies on a zero limit, so that the only crumb in play is the one it drops
        // itself.
        Spawner.maxCrumbs = 0;
        // The crumb lands on the character's start point (10, 1), inside its trigger (0.25 + 0.5),
        // which counts as the trip.
        if (trip) DropCrumb(10, 1);
        Play("mouse 420 540", "frames 2", "mouse 744 540", $"frames {sweepFrames}", "mouse 744 1000", "frames 900");
        Assert.Equal(sweepFrames > 0, X("Stone") >= 30 && X("Stone") <= 35);
        Image image = GameObject.Find("GameOverPanel").GetComponent<Image>();
        Assert.Equal(sprite, image.sprite.name);
        // Expects the image to be sized to its sprite, for example 600x800 for strom.
        Assert.Equal((image.sprite.width, image.sprite.height), (image.width, image.height));
        Assert.Contains("♪ " + sound, Output);
        Assert.False(GameObject.Find("BackgroundMusic").GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void RestartResetsTheLevel()
    {
        Spawner.maxCrumbs = 0;
        DropCrumb(10, 1);
        Play("mouse 420 540", "frames 2", "mouse 420 100", "frames 900", "click RestartLevel", "frames 1");
        Assert.Equal(0f, X("Stone"));
        Assert.False(Player.Objects.Single(o => o.name == "GameOverPanel").activeSelf);
        Spawner.maxCrumbs = 0;
        DropCrumb(10, 1);
        Play("frames 2");
        // Expects the count message twice in all, once before and once after the restart, each
        // time at 1; "Celkem: 2" must never appear.
        Assert.Equal(2, Count("Zásah zaznamenán! Celkem: 1"));
        Assert.DoesNotContain("Celkem: 2", Output);
    }

    [Fact]
    public void CameraFollowsThePushedStoneUntilItsStop()
    {
        Spawner.maxCrumbs = 0;
        Play("frames 30");
        Assert.Equal(5f, X("Main Camera"));
        Play("mouse 420 540", "frames 2", "mouse 744 540", "frames 60");
        Assert.InRange(X("Main Camera") - X("Stone"), 4.8f, 5f);
        Play("frames 900");
        Assert.InRange(X("Stone"), 30f, 35f);
        Assert.Equal(35f, X("Main Camera"));
    }

    [Fact]
    public void CrumbsAppearAheadOfThePushedStone()
    {
        GameObject[] Crumbs() => Player.Objects.Where(o => o.CompareTag("Crumb")).ToArray();
        Play("frames 200");
        Assert.Empty(Crumbs());
        Play("mouse 420 540", "frames 2", "mouse 420 100", "frames 115");
        Assert.Empty(Crumbs());
        for (int i = 0; i < 10 && Crumbs().Length == 0; i++) Play("frames 1");
        // Expects the first crumb 12 units ahead of the stone.
        Assert.Equal(X("Stone") + 12, Assert.Single(Crumbs()).transform.position.x, 3);
        Play("frames 115");
        Assert.Single(Crumbs());
        Play("frames 10");
        Assert.Equal(2, Crumbs().Length);
        Play("frames 1200");
        Assert.Equal(5, Crumbs().Length);
        Assert.All(Crumbs(), crumb => Assert.InRange(crumb.transform.position.y, -3f, 3f));
    }

    [Fact]
    public void CrumbSoundsWhenHitHard()
    {
        DropCrumb(3, -3);
        // At camera x 5, pixel 684 is x 2.444 and 216 is y -3; the crumb is at (3, -3), so the gap
        // is 0.556, then 0.551, then 0.546. Only the last is under 0.3 + 0.25, so the contact is
        // slow and expected to stay silent.
        Play("mouse 684 216", "frames 2", "mouse 684.5 216", "frames 1", "mouse 685 216", "frames 2");
        Assert.DoesNotContain("♪ crumb", Output);
        // The broom leaves to y 3.33, then jumps back onto the crumb within two frames; this fast
        // contact is expected to sound once.
        Play("mouse 744 900", "frames 2", "mouse 744 216", "frames 2");
        Assert.Equal(1, Count("♪ crumb"));
    }

    [Fact]
    public void SweeperWakesNearTheStoneAndKeepsAhead()
    {
        Spawner.maxCrumbs = 0;
        Play("mouse 420 540", "frames 2", "mouse 420 100");
        int woke = -1, moved = -1;
        for (int frame = 0; frame < 120 && moved < 0; frame++)
        {
            Play("frames 1");
            // woke marks the frame the stone comes within 3 units of the character; moved marks
            // the first frame the character leaves x 10.
            if (woke < 0 && X("Character") - X("Stone") <= 3) woke = frame;
            if (X("Character") != 10) moved = frame;
        }
        Assert.InRange(moved - woke, 18, 19);
        Play("frames 900");
        Assert.Equal(X("Stone") + 1.2f, X("Character"), 2);
    }

    [Fact]
    public void CrumbTripsTheStandingSweeper()
    {
        Spawner.maxCrumbs = 0;
        SpriteRenderer look = GameObject.Find("Character").GetComponent<SpriteRenderer>();
        // Pixel (1500, 648) is world (10, 1), the character's own spot, so the broom overlaps it;
        // the character is expected to keep standing.
        Play("mouse 1500 648", "frames 2");
        Assert.Equal("standing", look.sprite.name);
        DropCrumb(10, 1);
        Play("frames 1");
        Assert.Equal("fallen", look.sprite.name);
        // Records the Plus offset after the fall, to show that a second crumb hit moves it.
        Vector3 shaken = GameObject.Find("Plus").transform.localPosition;
        DropCrumb(10, 1.2f);
        Play("mouse 420 540", "frames 2", "mouse 420 100", "frames 1");
        Assert.NotEqual(shaken, GameObject.Find("Plus").transform.localPosition);
        Play("frames 150");
        Assert.Equal(10f, X("Character"));
        Play("frames 40");
        Assert.Equal("standing", look.sprite.name);
        // Find gives null once Plus is inactive, again or still.
        Assert.Null(GameObject.Find("Plus"));
        Play("frames 900");
        Assert.Equal(X("Stone") + 1.2f, X("Character"), 2);
        Assert.Equal(1, Count("♪ fall"));
        Assert.Equal(1, Count("Zásah zaznamenán! Celkem: 1"));
    }
}
