/*
 * Checks the level map: how DoneMap decides which level buttons open; the menu's music, shop,
 * rate-us, home and reset buttons; and the rate-us popup that opens by itself. Sessions are seeded
 * with prefs through Play.Start and reach the map with Play.ToMap.
 */
using UnityEngine;
using Xunit;

public class MapTests
{
    [Fact]
    public void OnlyOpenLevelsStartAndTheNextIsMarked()
    {
        // With DoneMap = 2 the next level, lv3, has a white bottom and lv4 a gray one.
        Play.Start(("DoneMap", 2));
        Play.ToMap();
        Assert.Equal(Vector3.one, Play.Seen("lv6").transform.localScale);
        Assert.Equal(Color.white, Play.Seen("lv3").transform.Find("bottom").GetComponent<SpriteRenderer>().color);
        Assert.Equal(Color.gray, Play.Seen("lv4").transform.Find("bottom").GetComponent<SpriteRenderer>().color);
        var lv3 = Play.Seen("lv3").transform;
        // Assert.Same compares references, so lv3's num must reuse the very sprite set on
        // bottom/bb.
        Assert.Same(lv3.Find("bottom/bb").GetComponent<SpriteRenderer>().sprite, lv3.Find("num").GetComponent<SpriteRenderer>().sprite);

        // Tapping the gray lv4 starts no loading overlay, even after 2 seconds.
        Play.Do("tap lv4", "wait 2");
        Assert.False(Play.Seen("Loading(Clone)"));
        Play.Do("tap lv3", "wait 0.5");
        // Tapping lv3 plays its lightObj particles and map voice at once. Three seconds later
        // ClassTime is loaded and SelectMap = 3 is saved.
        Assert.True(lv3.Find("lightObj").GetComponent<ParticleSystem>().isPlaying);
        Assert.True(Play.Heard("sound: VO/Map/map - Max Clean Up"));
        Play.Do("wait 3");
        Assert.Equal("ClassTime", EngineHost.CurrentScene);
        Assert.Equal(3, PlayerPrefs.GetInt("SelectMap"));
    }

    [Fact]
    public void TouchOnEmptyMapDoesNothing()
    {
        Play.Start();
        Play.ToMap();
        // Press and release at a screen point with no level under it. The tap on lv1 afterwards
        // must still work, saving SelectMap = 1 with no errors logged.
        EngineHost.Press(new Vector3(900, 700, 0));
        EngineHost.Step();
        EngineHost.Release(new Vector3(900, 700, 0));
        Play.Do("wait 1", "tap lv1", "wait 2");
        Assert.Empty(EngineHost.Errors);
        Assert.Equal(1, PlayerPrefs.GetInt("SelectMap"));
    }

    [Fact]
    public void MenuShowsAndHidesMusicIsRememberedShopAndRateUsOpen()
    {
        Play.Start();
        Play.ToMap();
        Play.Do("click btnMenu", "wait 1", "click btnMusic");
        // btnMusic mutes the game, saves audio = 0 and swaps itself for btnMusicOff. btnMusicOff
        // then sets the volume back to 1.
        Assert.Equal(0, PlayerPrefs.GetInt("audio", 1));
        Assert.Equal(0, AudioListener.volume);
        Assert.True(Play.Seen("btnMusicOff"));
        Assert.False(Play.Seen("btnMusic"));
        Play.Do("click btnMusicOff", "click btnShop", "click btnRateus");
        Assert.Equal(1, AudioListener.volume);
        Assert.True(Play.Seen("IapPopUp(Clone)"));
        Assert.True(Play.Seen("RateUsPopUp(Clone)"));
        // A second btnMenu click hides the menu, after which btnShop and btnReset are no longer
        // found.
        Play.Do("click btnMenu", "wait 1");
        Assert.False(Play.Seen("btnShop"));
        Assert.False(Play.Seen("btnReset"));
    }

    [Fact]
    public void HidingTheMenuMidwayKeepsItsButtonsShut()
    {
        Play.Start();
        Play.ToMap();
        // The hide is clicked 0.1 seconds into the show. 0.45 seconds later btnShop must not open
        // the shop, so a half-shown menu leaves its buttons shut.
        Play.Do("click btnMenu", "wait 0.1", "click btnMenu", "wait 0.45", "click btnShop");
        Assert.Null(Play.Seen("IapPopUp(Clone)"));
    }

    [Fact]
    public void HomeAsksFirstAndResetClearsProgress()
    {
        Play.Start(("DoneMap", 3), ("GetMap", 3));
        Play.ToMap();
        Play.Do("click btnMenu", "wait 1", "click btnHome");
        // btnHome and btnReset both ask first with a message. btnNo keeps the map and leaves
        // DoneMap at 3.
        Assert.Equal("Back to the home page?", Play.Seen("message").GetComponent<UnityEngine.UI.Text>().text);
        Play.Do("click btnNo", "wait 3");
        Assert.Equal("Map", EngineHost.CurrentScene);
        Play.Do("click btnReset", "click btnNo", "wait 3");
        Assert.Equal(3, PlayerPrefs.GetInt("DoneMap"));
        Play.Do("click btnReset");
        Assert.Equal("Are you sure you want to reset this game?", Play.Seen("message").GetComponent<UnityEngine.UI.Text>().text);
        // btnYes on reset goes to HomePage and clears DoneMap and GetMap to 0.
        Play.Do("click btnYes", "wait 3");
        Assert.Equal("HomePage", EngineHost.CurrentScene);
        Assert.Equal(0, PlayerPrefs.GetInt("DoneMap"));
        Assert.Equal(0, PlayerPrefs.GetInt("GetMap"));

        // A fresh session checks that btnYes after btnHome also reaches HomePage.
        Play.Start();
        Play.ToMap();
        Play.Do("click btnMenu", "wait 1", "click btnHome", "click btnYes", "wait 3");
        Assert.Equal("HomePage", EngineHost.CurrentScene);
    }

    [Fact]
    public void RateUsOpensByItselfAfterSixLevelsUntilRated()
    {
        // rateUs = 6 opens the popup on reaching the map and sets the counter back to 0. Once
        // rateUsOk = 1 is saved, the popup stays closed.
        Play.Start(("rateUs", 6));
        Play.ToMap();
        Assert.True(Play.Seen("RateUsPopUp(Clone)"));
        Assert.Equal(0, PlayerPrefs.GetInt("rateUs"));

        Play.Start(("rateUs", 6), ("rateUsOk", 1));
        Play.ToMap();
        Assert.False(Play.Seen("RateUsPopUp(Clone)"));
    }
}
