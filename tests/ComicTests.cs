/*
 * Drives the opening comic through scripted commands and checks the printed sound lines, panel
 * positions and current scene as simulated time passes. Each test starts a fresh session and taps
 * btnSpr on the home page to reach the Comic scene.
 */
using UnityEngine;
using Xunit;

public class ComicTests
{
    /// <summary>
    /// Shared lead-in for the first two tests. The third test repeats these steps with a shorter
    /// wait so it can watch the loading overlay.
    /// </summary>
    static void ToComic()
    {
        Play.Start();
        Play.Do("wait 6", "tap btnSpr", "wait 2.1");
    }

    [Fact]
    public void PanelsAndAlexLinePlayThenLoadingGoesToMap()
    {
        ToComic();
        Play.Do("wait 18");
        Assert.True(Play.Heard("sound: VO/Comic 1/comic 1-3"));
        Assert.True(Play.Heard("sound: VO/Comic 1/comic 1-5"));
        // Checked to two decimal places, so the third panel must have come to rest near y = -2.92.
        Assert.Equal(-2.92f, Play.Seen("comic3").transform.localPosition.y, 2);
        Assert.Equal("Comic", EngineHost.CurrentScene);
        Play.Do("wait 3");
        Assert.Equal("Map", EngineHost.CurrentScene);
    }

    [Fact]
    public void SkipGoesToMapAndCancelsTheRestOfTheStory()
    {
        ToComic();
        // A SkipBtn click at 3 seconds still leaves the scene on Comic. Only the second click, 3.5
        // seconds later, reaches Map.
        Play.Do("wait 3", "click SkipBtn", "wait 2");
        Assert.Equal("Comic", EngineHost.CurrentScene);
        Play.Do("wait 1.5", "click SkipBtn", "wait 2");
        Assert.Equal("Map", EngineHost.CurrentScene);
        Play.Do("wait 15");
        Assert.False(Play.Heard("sound: VO/Comic 1/comic 1-3"));
        Assert.False(Play.Heard("sound: VO/Comic 1/comic 1-5"));
        // Exactly one Map load may be printed after a skip.
        Assert.Single(EngineHost.Printed.FindAll(l => l == "scene loaded: Map"));
    }

    [Fact]
    public void LoadingCoversTheChangeAndTheNewPageStartsAfterItPlaysOut()
    {
        Play.Start();
        Play.Do("wait 6", "tap btnSpr", "wait 1");
        var wheel = Play.Seen("LoadingAout").transform;
        float angle = wheel.localEulerAngles.z;
        while (EngineHost.CurrentScene != "Comic") EngineHost.Step();
        Play.Do("wait 0.1");
        Assert.NotEqual(angle, wheel.localEulerAngles.z);
        Assert.True(Play.Seen("Loading(Clone)"));
        Assert.False(Play.Heard("sound: VO/Comic 1/comic 1-1"));
        // The overlay and the first voice line do not overlap: comic 1-1 is heard only after
        // Loading(Clone) has gone.
        Play.Do("wait 0.6");
        Assert.False(Play.Seen("Loading(Clone)"));
        Assert.True(Play.Heard("sound: VO/Comic 1/comic 1-1"));
    }
}
