/*
 * Plays level 6, a soccer mini game where tapping alexBall scores, followed by a treat-and-dress
 * stage and the closing EndComic. The helpers chain together: OpenLevel reaches the level with
 * DoneMap = 5, StartGame clicks through the intro and countdown, Score taps the ball, and Win
 * scores 20 and declines a rematch. Treat and Dress then use the care and clothing tools, and
 * Finish clicks buttonFinish. Later tests start from these helpers so each one checks a single
 * stage. Paid tools stay locked unless Store.Levels is marked bought.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SoccerTests
{
    static void OpenLevel(bool paid = false)
    {
        Play.Start(("DoneMap", 5));
        if (paid) Store.MarkBought(Store.Levels);
        Play.ToMap();
        Play.Do("tap lv6", "wait 4");
    }

    static void StartGame()
    {
        // Two showBtn clicks end Alex's lines, and btnYes accepts the "Tap the soccer" message.
        // The 6.5 seconds cover the 3, 2, 1, Ready, GO countdown.
        Play.Do("wait 1", "click showBtn", "wait 1", "click showBtn", "wait 1.5", "click btnYes", "wait 6.5");
    }

    static void Score(int goals)
    {
        // One goal is a tap and 0.93 seconds, so 20 goals take 18.6 seconds. That fits the
        // 30-second timer shown after a restart.
        for (int i = 0; i < goals; i++) Play.Do("tap alexBall", "wait 0.93");
    }

    /// <summary>
    /// Defaults to paid so Treat can use the spirit bulb. After a win, btnNo moves on to the
    /// treatment stage; after a loss, it returns to the map.
    /// </summary>
    static void Win(bool paid = true)
    {
        OpenLevel(paid);
        StartGame();
        Score(20);
        Play.Do("wait 12", "click btnNo", "wait 6");
    }

    /// <summary>
    /// Drags the tool onto the spot the given number of times, half a second apart.
    /// </summary>
    static void Rub(string tool, string spot, int strokes)
    {
        for (int i = 0; i < strokes; i++) Play.Do("drag " + tool + " " + spot, "wait 0.5");
    }

    static void Treat()
    {
        // These are the counts the tests show are enough to tick each tool: 2 rubs per dirt spot,
        // 22 for the comb and 36 per hurt.
        foreach (var spot in new[] { "dirty1", "dirty2", "dirty3" }) Rub("TowerSpr", spot, 2);
        Rub("CombSpr", "combBc2d", 22);
        foreach (var hurt in new[] { "hurt1", "hurt2", "hurt3" }) Rub("SpiritbulbSpr", hurt, 36);
        // the bin flies in while the tweezers carry the grass: drop where it is at the end of the drag
        foreach (var grass in new[] { "grass1", "grass2", "grass3" })
            Play.Do("drag TweezersSpr " + grass, "wait 2", "drag TweezersSpr 3.8 -2.2", "wait 3");
        // One IceBagSpr drag onto big1, plus 5 seconds, ends the treatment.
        Play.Do("drag IceBagSpr big1", "wait 5");
    }

    static void Dress()
    {
        // Picks item_2 for both clothes and pants and confirms each with RightBtn. Pants item_3 is
        // paid and would open the shop instead.
        Play.Do("drag ClothSpr clothBc2d", "wait 2", "click item_2", "wait 1", "click RightBtn", "wait 2",
            "drag PantsSpr pantsBc2d", "wait 2", "click item_2", "wait 1", "click RightBtn", "wait 3");
    }

    static void Finish()
    {
        Win();
        Treat();
        Dress();
        Play.Do("click buttonFinish", "wait 1");
    }

    static string Shown(string name) { return Play.Seen(name).GetComponent<Text>().text; }

    static bool Ticked(string slot) { return Play.Seen(slot).transform.Find("RightSpr").gameObject.activeSelf; }

    /// <summary>
    /// Returns null for a hidden part, so a hidden part never counts as wearing its last sprite.
    /// </summary>
    static string Worn(SpriteRenderer part) { return part.gameObject.activeSelf ? part.sprite.texture.name : null; }

    [Fact]
    public void AlexTalksThenEveryTappedBallScoresUntilTheTimeIsOut()
    {
        OpenLevel();
        Assert.Equal("SoccerTraining", EngineHost.CurrentScene);
        Assert.True(Play.Heard("sound: VO/Story/Alex/lv6/1 - Great, the best time everyday!"));
        Play.Do("wait 1", "click showBtn");
        Assert.True(Play.Heard("sound: VO/Story/Alex/lv6/2 - Come to watch my soccer training"));
        Play.Do("wait 1", "click showBtn", "wait 1.5");
        Assert.Equal("Tap the soccer to shoot!", Shown("message"));
        Assert.Null(Play.Seen("alexBall"));
        Play.Do("click btnYes", "wait 6.5");
        // Each countdown step prints its own sound: 3, 2, 1, Ready and GO.
        foreach (var count in new[] { "3", "2", "1", "Ready", "GO" }) Assert.True(Play.Heard("sound: Tools/" + count));
        Play.Do("tap alexBall", "wait 1");
        Assert.True(Play.Heard("sound: Tools/Blanket2"));
        // One tap scores 1. After 21 more taps the total reads 22 and the timer ends at 0.
        Assert.Equal("1", Shown("scoreText"));
        Score(21);
        Play.Do("wait 10");
        Assert.Equal("0", Shown("timeText"));
        Assert.Equal("22", Shown("scoreText"));
        Assert.Equal("Congratulations! You win! Wanna play again?", Shown("message"));
        // btnYes on the win message resets the score to 0 and the time to 30, and shows the tap
        // message again.
        Play.Do("click btnYes", "wait 1");
        Assert.Equal("0", Shown("scoreText"));
        Assert.Equal("30", Shown("timeText"));
        Assert.Equal("Tap the soccer to shoot!", Shown("message"));
    }

    [Fact]
    public void TwentyGoalsWinNineteenAskToTryAgainAndNoGoesBackToTheMap()
    {
        OpenLevel();
        StartGame();
        Score(20);
        Play.Do("wait 12");
        Assert.Equal("20", Shown("scoreText"));
        Assert.Equal("Congratulations! You win! Wanna play again?", Shown("message"));
        // The first btnYes starts the rematch, the second accepts the tap message, then the
        // countdown runs.
        Play.Do("click btnYes", "wait 1", "click btnYes", "wait 6.5");
        Score(19);
        Play.Do("wait 13");
        Assert.Equal("19", Shown("scoreText"));
        // 19 goals is one short, so the message asks to try again. btnNo returns to Map and leaves
        // DoneMap at 5.
        Assert.Equal("Time is out! Try again?", Shown("message"));
        Play.Do("click btnNo", "wait 2");
        Assert.Equal("Map", EngineHost.CurrentScene);
        Assert.Equal(5, PlayerPrefs.GetInt("DoneMap"));
    }

    [Fact]
    public void PausingStopsTheGameAndPlayResumesItAfterACountdown()
    {
        OpenLevel();
        // Pausing before the game starts shows no play button.
        Play.Do("pause");
        Assert.Null(Play.Seen("play"));
        StartGame();
        Score(3);
        Play.Do("pause", "wait 2");
        Assert.NotNull(Play.Seen("play"));
        string left = Shown("timeText");
        Play.Do("wait 5");
        // While paused, timeText does not change and no alexBall is found.
        Assert.Equal(left, Shown("timeText"));
        Assert.Null(Play.Seen("alexBall"));
        Play.Do("click play", "wait 5");
        Assert.Null(Play.Seen("play"));
        Assert.True(Play.Heard("sound: Tools/GO"));
        // After play, a countdown with GO runs while the time stays still. Two seconds later balls
        // are back and the time is below the paused value.
        Assert.Equal(left, Shown("timeText"));
        Play.Do("wait 2");
        Assert.NotNull(Play.Seen("alexBall"));
        Assert.True(int.Parse(Shown("timeText")) < int.Parse(left));
        Score(2);
        Assert.Equal("5", Shown("scoreText"));
        // Quick pause and play toggles, including a pause during the resume countdown, must still
        // end with 1 to 4 children under balls.
        Play.Do("pause", "click play", "wait 1.5", "pause", "wait 6", "click play", "wait 8");
        Assert.InRange(Play.Seen("balls").transform.childCount, 1, 4);
    }

    [Fact]
    public void AfterTheWinAlexIsTreatedDressedAndSavedThenTheEndComicFollows()
    {
        Win();
        Assert.Null(Play.Seen("bg1"));
        Assert.NotNull(Play.Seen("bg2"));
        // For the treatment stage the tools panel sits at local x 0.68.
        Assert.Equal(0.68f, Play.Seen("tools").transform.localPosition.x, 2);
        Treat();
        foreach (var tool in new[] { "TowerTool", "CombTool", "SpiritbulbTool", "TweezersTool", "IceBagTool" }) Assert.True(Ticked(tool));
        Assert.True(Play.Heard("sound: VO/Tools/lv6/tweezers"));
        Assert.Null(Play.Seen("grass3"));
        Play.Do("drag ClothSpr clothBc2d", "wait 2");
        Assert.NotNull(Play.Seen("clothIcons"));
        Play.Do("click item_2", "wait 1");
        // Choosing item_2 puts clothes_2 on BodyPart.body and hides oldBody.
        var alex = Play.Seen("AlexBoy").GetComponentInChildren<BodyPart>();
        Assert.Equal("Lv1/cloth/clothes_2_body.png", Worn(alex.body));
        Assert.False(alex.oldBody.activeSelf);
        Play.Do("click RightBtn", "wait 2", "drag PantsSpr pantsBc2d", "wait 2", "click item_3", "wait 1");
        // Locked item_3 opens the shop and the pants stay pants_1. item_2 then puts on pants_2.
        Assert.NotNull(Play.Seen("IapPopUp(Clone)"));
        Assert.Equal("Lv1/Pant/pants_1_hop.png", Worn(alex.phip));
        Play.Do("click item_2", "wait 1");
        Assert.Equal("Lv1/Pant/pants_2_hop.png", Worn(alex.phip));
        Play.Do("click RightBtn", "wait 3");
        Assert.True(Ticked("ClothTool"));
        // savedBoy's BodyPart, found with inactive children included, must also show pants_2.
        var saved = GameManager.Instance.savedBoy.GetComponentInChildren<BodyPart>(true);
        Assert.Equal("Lv1/Pant/pants_2_hop.png", Worn(saved.phip));
        Play.Do("click buttonFinish", "wait 1");
        // Finishing saves GetMap and DoneMap as 6 and rateUs as 1, and opens EndComic.
        Assert.Equal(6, PlayerPrefs.GetInt("GetMap"));
        Assert.Equal(6, PlayerPrefs.GetInt("DoneMap"));
        Assert.Equal(1, PlayerPrefs.GetInt("rateUs"));
        Assert.Equal("EndComic", EngineHost.CurrentScene);
    }

    [Fact]
    public void ToolsWaitForTheirStepAndAWrongDropFliesBack()
    {
        Win();
        Play.Do("drag ClothSpr clothBc2d", "wait 2");
        // Clothes used before their step open no icons and ClothSpr returns to local zero.
        // IceBagSpr dropped at 3 3 also returns and stays unticked.
        Assert.Null(Play.Seen("clothIcons"));
        Assert.Equal(Vector3.zero, Play.Seen("ClothSpr").transform.localPosition);
        Play.Do("drag IceBagSpr 3 3", "wait 1");
        Assert.Equal(Vector3.zero, Play.Seen("IceBagSpr").transform.localPosition);
        Assert.False(Ticked("IceBagTool"));
        // Grass dropped away from the bin stays under middleObj. A drop at 3.8 -2.2 plays the
        // garbage sound and removes grass1, but with two grasses left the tweezers stay unticked.
        Play.Do("drag TweezersSpr grass1", "wait 2", "drag TweezersSpr -3 -3", "wait 2");
        Assert.Equal("middleObj", Play.Seen("grass1").transform.parent.name);
        Play.Do("drag TweezersSpr 3.8 -2.2", "wait 3");
        Assert.True(Play.Heard("sound: Tools/garbage"));
        Assert.Null(Play.Seen("grass1"));
        Assert.False(Ticked("TweezersTool"));
        Rub("TowerSpr", "dirty1", 2);
        // Two rubs on one dirt spot do not tick TowerTool. Treat rubs all three spots.
        Assert.False(Ticked("TowerTool"));
    }

    [Fact]
    public void TheLockedSpiritBulbOpensTheShopAndStaysUnusableUntilBought()
    {
        Win(paid: false);
        var bulb = Play.Seen("SpiritbulbSpr");
        var heal = Play.Seen("heal1").GetComponent<SpriteRenderer>();
        Assert.Equal(Color.gray, bulb.GetComponent<SpriteRenderer>().color);
        // Rubbing the gray bulb opens the shop, leaves the bulb at local zero and keeps heal1
        // transparent. After MarkBought the same bulb turns white and rubbing makes heal1 visible.
        Rub("SpiritbulbSpr", "hurt1", 3);
        Assert.NotNull(Play.Seen("IapPopUp(Clone)"));
        Assert.Equal(Vector3.zero, bulb.transform.localPosition);
        Assert.Equal(0, heal.color.a);
        Store.MarkBought(Store.Levels);
        Assert.Equal(Color.white, bulb.GetComponent<SpriteRenderer>().color);
        Rub("SpiritbulbSpr", "hurt1", 3);
        Assert.True(heal.color.a > 0);
    }

    [Fact]
    public void TheEndComicPlaysItsThreePanelsThenGoesToTheMap()
    {
        Finish();
        Assert.Equal("EndComic", EngineHost.CurrentScene);
        Play.Do("wait 1");
        Assert.True(Play.Heard("sound: VO/Comic 2/comic 2-1"));
        // At one second the first panel is at y 2.32. Six seconds later the other two panels are
        // in place, with comic3 at z -0.1.
        Assert.Equal(new Vector3(0, 2.32f, 0), Play.Seen("comic1").transform.localPosition);
        Play.Do("wait 6");
        Assert.Equal(new Vector3(0, -0.38f, 0), Play.Seen("comic2").transform.localPosition);
        Assert.Equal(new Vector3(0, -3.05f, -0.1f), Play.Seen("comic3").transform.localPosition);
        Assert.True(Play.Heard("sound: VO/Comic 2/comic 2-3"));
        Assert.True(Play.Heard("sound: VO/Comic 2/comic 2-4"));
        Assert.Equal("EndComic", EngineHost.CurrentScene);
        // Three more seconds, ten in all, lead to Map.
        Play.Do("wait 3");
        Assert.Equal("Map", EngineHost.CurrentScene);
    }

    [Fact]
    public void SkipLeavesTheEndComicSooner()
    {
        Finish();
        // A skip at 3 seconds reaches Map within one second, before the fourth voice line is
        // heard.
        Play.Do("wait 3", "click SkipBtn", "wait 1");
        Assert.Equal("Map", EngineHost.CurrentScene);
        Assert.False(Play.Heard("sound: VO/Comic 2/comic 2-4"));
    }
}
