using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ClassTimeTests
{
    const string Win = "Congratulations! You win! Wanna play again?";

    static void Reach()
    {
        // DoneMap 2 is what finishing level 2 stores, so lv3 is open on the map.
        Play.Start(("DoneMap", 2));
        Play.ToMap();
        Play.Do("tap lv3", "wait 4");
    }

    static void StartChat()
    {
        Reach();
        // GO sounds 5.75 s after btnYes, so chats can start right after this.
        Play.Do("wait 4", "click btnYes", "wait 5.75");
    }

    static string Text(string name) { return Play.Seen(name).GetComponent<Text>().text; }

    /// <summary>
    /// Width grows 38 per full chat. A 1.4 s hold gives 38, and a 4.5 s hold gives 114.
    /// </summary>
    static float TopBar() { return Play.Seen("AnchorTop").transform.Find("Progress/Bar").GetComponent<RectTransform>().sizeDelta.x; }

    /// <summary>
    /// Scale is 1 while a heart is kept and 0 once lost. hp3 goes first and hp1 last.
    /// </summary>
    static float Heart(int n) { return Play.Seen("hp" + n).transform.localScale.x; }

    static int Count(string line) { return EngineHost.Printed.FindAll(l => l == line).Count; }

    [Fact]
    public void ChattingUnseenFillsTheTopBarToAWinThenPlayAgainOrBackToMap()
    {
        Reach();
        Assert.True(Play.Heard("sound: VO/Story/Miss Smith/lv3/1 - No speaking at my class"));
        Play.Do("wait 4");
        Assert.Equal("Chat with your classmates and be careful not be caught by your teacher.", Text("message"));
        Play.Do("click btnYes", "wait 5.75");
        Assert.True(Play.Heard("sound: Tools/GO"));
        Play.Do("hold talkCollider 4.5");
        Assert.Equal(114, TopBar(), 0);
        Play.Do("wait 4.15", "hold talkCollider 5.15", "wait 3.7", "hold talkCollider 4");
        Assert.Equal(Win, Text("message"));

        Play.Do("click btnYes", "wait 5");
        Assert.Equal("30", Text("resetTime"));
        Assert.Equal(0, TopBar());
        Play.Do("hold talkCollider 4.5", "wait 4.3", "hold talkCollider 5.2", "wait 4", "hold talkCollider 4");
        Assert.Equal(Win, Text("message"));
        Play.Do("click btnNo", "wait 9");
        Assert.True(Play.Heard("sound: VO/Story/Miss Smith/lv3/3 - Let’s say we had a great time!"));
        Assert.Equal("Map", EngineHost.CurrentScene);
        Assert.Equal(3, PlayerPrefs.GetInt("GetMap"));
        Assert.Equal(3, PlayerPrefs.GetInt("DoneMap"));
        Assert.Equal(1, PlayerPrefs.GetInt("rateUs"));
    }

    [Fact]
    public void CaughtThreeTimesOrOutOfTimeAsksToRetryOrGoesBackToMap()
    {
        StartChat();
        // Each hold falls while the teacher looks. The third catch ends the game.
        Play.Do("wait 5.5", "hold talkCollider 1");
        Assert.True(Play.Heard("sound: Tools/found"));
        Assert.Equal(0, Heart(3), 2);
        Play.Do("wait 7.8", "hold talkCollider 1", "wait 8.1", "hold talkCollider 1");
        Assert.Equal("Woops! You're catched by your teacher! Wanna play again?", Text("message"));
        Assert.Equal(0, Heart(1), 2);

        Play.Do("click btnYes", "wait 5");
        Assert.Equal(new float[] { 1, 1, 1 }, new[] { Heart(1), Heart(2), Heart(3) });
        Assert.Equal("30", Text("resetTime"));
        Play.Do("wait 30");
        Assert.Equal("Time is out! Try again?", Text("message"));
        Play.Do("click btnNo", "wait 9");
        Assert.True(Play.Heard("sound: VO/Story/Miss Smith/lv3/2 - Alex!!! You’re both going to stay at school after class"));
        Assert.Equal("Map", EngineHost.CurrentScene);
        Assert.Equal(3, PlayerPrefs.GetInt("DoneMap"));
    }

    [Fact]
    public void PauseStopsTheTimerAndPlayCountsDownBackToTheSameGame()
    {
        StartChat();
        // The 30 s timer reads 28 after these 2 s and stays there through the 3 s pause.
        Play.Do("hold talkCollider 1.4", "wait 0.6");
        Assert.Equal(38, TopBar(), 0);
        Play.Do("pause", "wait 3");
        Assert.NotNull(Play.Seen("play"));
        Assert.Equal("28", Text("resetTime"));
        Play.Do("click play", "wait 0.6");
        Assert.Null(Play.Seen("play"));
        Assert.Equal("3", Text("countDown"));
        // Of the next 7 s, only 2 come off the timer.
        Play.Do("wait 5", "hold talkCollider 1.4");
        Assert.Equal("26", Text("resetTime"));
        Assert.Equal(76, TopBar(), 0);
    }

    [Fact]
    public void TapSkipsSmithsLine()
    {
        Reach();
        Play.Do("click showBtn", "wait 1.2");
        Assert.Null(Play.Seen("showBtn"));
        Assert.NotNull(Play.Seen("ConfirmPopUpByYes(Clone)"));
    }

    [Fact]
    public void OnlyAFullChatAfterGoCounts()
    {
        Reach();
        // This hold ends before GO. The later 1 s hold starts a chat but is too short to count.
        Play.Do("wait 4", "click btnYes", "wait 2", "hold talkCollider 1.5", "wait 2.3");
        Assert.False(EngineHost.Printed.Exists(l => l.StartsWith("sound: chant/")));
        Play.Do("hold talkCollider 1");
        Assert.True(EngineHost.Printed.Exists(l => l.StartsWith("sound: chant/")));
        Assert.Null(Play.Seen("chatProgress"));
        Assert.Equal(0, TopBar());
        Play.Do("hold talkCollider 1.4");
        Assert.Equal(38, TopBar(), 0);
    }

    [Fact]
    public void HoldingThroughALookCostsOneHeartAndNoChat()
    {
        StartChat();
        // One hold spanning a look costs exactly one heart and earns no chat width.
        Play.Do("wait 4", "hold talkCollider 4");
        Assert.Equal(1, Count("sound: Tools/heart"));
        Assert.Equal(new float[] { 1, 1, 0 }, new[] { Heart(1), Heart(2), Heart(3) });
        Assert.Equal(0, TopBar());
    }
}
