/*
 * Covers the home page: the title intro and its button slide-in, the sound toggle and its saved
 * audio pref, the privacy, shop and rate-us buttons, and how bad command arguments are reported.
 * Each test starts its own session through Play.Start. Prefs passed to Start stand for what an
 * earlier run saved.
 */
using UnityEngine;
using Xunit;

public class HomeTests
{
    [Fact]
    public void TitlePlaysThenPlayGoesThroughLoadingToComic()
    {
        Play.Start();
        Play.Do("wait 1");
        var shop = Play.Seen("btnShop").GetComponent<RectTransform>();
        // At one second the shop button still sits at x = -640. After the intro it must match -440
        // to one decimal place.
        Assert.Equal(-640, shop.anchoredPosition.x);
        Assert.False(Play.Seen("btnSpr"));
        Play.Do("wait 6");
        Assert.True(Play.Heard("sound: VO/title"));
        Assert.True(Play.Seen("title").GetComponent<SpriteMask>().maskSize.x > -3);
        Assert.True(Play.Seen("btnSpr"));
        Assert.Equal(-440, shop.anchoredPosition.x, 1);
        Play.Do("tap btnSpr", "wait 1");
        Assert.True(Play.Seen("Loading(Clone)"));
        Assert.Equal("HomePage", EngineHost.CurrentScene);
        Play.Do("wait 2");
        Assert.Equal("Comic", EngineHost.CurrentScene);
    }

    [Fact]
    public void SoundToggleMutesAndIsRemembered()
    {
        Play.Start();
        Play.Do("wait 6", "click btnSound");
        // Muting sets the listener volume to 0 and saves audio = 0. The default of 1 in GetInt
        // makes the check fail if the key was never written.
        Assert.Equal(0, AudioListener.volume);
        Assert.Equal(0, PlayerPrefs.GetInt("audio", 1));
        Play.Do("tap LogoObj");
        Assert.False(Play.Heard("sound: UI/show"));

        // A second session seeded with audio = 0 acts as a restart. The toggle must come up on,
        // with the volume muted, before any click.
        Play.Start(("audio", 0));
        Play.Do("wait 1");
        Assert.Equal(0, AudioListener.volume);
        Assert.True(Play.Seen("btnSound").GetComponent<UnityEngine.UI.Toggle>().isOn);
        Play.Do("click btnSound");
        Assert.Equal(1, AudioListener.volume);
        Assert.Equal(1, PlayerPrefs.GetInt("audio", 0));
    }

    [Fact]
    public void PrivacyShopAndRateUsOpenTheirPages()
    {
        Play.Start();
        Play.Do("wait 6", "click btnPrivacy", "click btnShop", "click btnRateus");
        // The privacy click is checked through the printed open line. Shop and rate-us are checked
        // through their popups being parented to Canvas.
        Assert.Contains(EngineHost.Printed, l => l.StartsWith("open: http"));
        Assert.Equal("Canvas", Play.Seen("IapPopUp(Clone)").transform.parent.name);
        Assert.Equal("Canvas", Play.Seen("RateUsPopUp(Clone)").transform.parent.name);
        Play.Do("click btnRate", "wait 0.1");
        Assert.False(Play.Seen("RateUsPopUp(Clone)"));
        // Rating closes the popup and stores rateUsOk = 1. MapTests relies on that key to keep the
        // automatic rate-us prompt shut.
        Assert.Equal(1, PlayerPrefs.GetInt("rateUsOk"));
    }

    [Fact]
    public void AMissingOrWrongNumberIsReportedAndTheSessionGoesOn()
    {
        Play.Start();
        // A wait with no number prints the usage line. The three non-numeric arguments each print
        // "not a number: x", which is why the count below is 3.
        Play.Do("wait", "wait x", "wait 6", "hold btnSpr x", "drag btnSpr 1 x");
        Assert.True(Play.Heard("usage: wait SECONDS"));
        Assert.Equal(3, EngineHost.Printed.FindAll(l => l == "not a number: x").Count);
        // The failed hold must leave no mouse button pressed, and the later tap and scene change
        // show the session keeps running.
        Assert.False(UnityEngine.Input.GetMouseButton(0));
        Play.Do("tap btnSpr", "wait 3");
        Assert.Equal("Comic", EngineHost.CurrentScene);
    }
}
