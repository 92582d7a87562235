using UnityEngine;
using Xunit;

public class CabinetTests
{
    /// <summary>
    /// One script per stage, run in order from a new game. Each test expects the state that stages
    /// 0 to n leave, so retiming a step shifts later assertions.
    /// </summary>
    static readonly string[][] Stages =
    {
        new[] { "wait 6", "tap btnSpr", "wait 9", "click SkipBtn", "wait 4", "tap lv1", "wait 3.5" },
        new[] { "click showBtn", "wait 1.5", "click showBtn", "wait 1", "click showBtn", "wait 1", "click showBtn", "wait 1", "click showBtn",
            "wait 1.5", "tap cabinetBc2d", "wait 2.5" },
        new[] { "drag dustbin dustbinCollider", "wait 1.5", "drag garbage1 garbageCollider", "wait 3", "drag garbage2 garbageCollider", "wait 3",
            "drag garbage3 garbageCollider", "wait 3", "drag garbage4 garbageCollider", "wait 4",
            "drag towel dirt1", "wait 1", "drag towel dirt2", "wait 1", "drag towel dirt1", "wait 1", "drag towel dirt2", "wait 2" },
        new[] { "drag cloth clothCollider", "wait 1.5", "drag ball ballCollider", "wait 1.5", "drag shoes shoesCollider", "wait 1.5",
            "drag book bookCollider", "wait 2" },
        new[] { "drag bk1 sgBookCollider", "wait 2", "drag bk2 sgBookCollider", "wait 2", "drag bk3 sgBookCollider", "wait 2",
            "drag bk4 sgBookCollider", "wait 3", "drag schedule scheduleCollider", "wait 2" },
        new[] { "drag tag1 sgc1", "wait 2", "drag tag2 sgc2", "wait 2", "drag tag3 sgc3", "wait 2", "drag tag4 sgc4", "wait 2",
            "drag tag5 sgc5", "wait 3", "drag sticker scheduleCollider", "wait 2.5" },
        new[] { "click RightBtn", "wait 4" },
    };

    /// <summary>
    /// Reach(0) stops on arrival in the Cabinet scene. Reach(1) stops with the cabinet open and no
    /// tool used yet.
    /// </summary>
    static void Reach(int stage)
    {
        Play.Start();
        for (int i = 0; i <= stage; i++) Play.Do(Stages[i]);
    }

    /// <summary>
    /// A slot counts as done when its RightSpr child is active. A slot no longer seen throws a
    /// NullReferenceException here rather than returning false.
    /// </summary>
    static bool Ticked(string slot) { return Play.Seen(slot).transform.Find("RightSpr").gameObject.activeSelf; }

    /// <summary>
    /// One child per sticker placed on the schedule.
    /// </summary>
    static int Stickers() { return Play.Seen("stickers").transform.childCount; }

    /// <summary>
    /// A hidden part gives null, so it never matches a texture name.
    /// </summary>
    static string Worn(SpriteRenderer part) { return part.gameObject.activeSelf ? part.sprite.texture.name : null; }

    [Fact]
    public void TidyTheLockerAndDressAlexFromTheMapBackToTheMap()
    {
        Reach(0);
        Assert.Equal("Cabinet", EngineHost.CurrentScene);
        Assert.Equal("Morning, Amanda.", Play.Seen("Alex").transform.Find("Dialog/Txt").GetComponent<TextMesh>().text);
        Play.Do(Stages[1]);
        Assert.True(Play.Heard("sound: VO/Story/Alex/lv1/3 - Oh, no... where is the right one"));
        Assert.NotNull(Play.Seen("cabinet"));
        // Compared to two decimal places, so any x that rounds to 0.68 passes.
        Assert.Equal(0.68f, Play.Seen("tools").transform.localPosition.x, 2);

        Play.Do(Stages[2]);
        Assert.Null(Play.Seen("garbage4"));
        Assert.True(Ticked("DustbinTool") && Ticked("TowelTool"));
        Play.Do(Stages[3]);
        Assert.NotNull(Play.Seen("trueCloth"));
        Assert.Equal("saveParent", Play.Seen("shoes").transform.parent.name);
        Assert.NotNull(Play.Seen("Game1"));
        Play.Do(Stages[4]);
        Assert.True(Ticked("DragTool"));
        Assert.NotNull(Play.Seen("newBook"));
        Assert.NotNull(Play.Seen("Game2"));
        Play.Do(Stages[5]);
        Assert.True(Ticked("ScheduleTool"));
        Assert.NotNull(Play.Seen("stickerIcons"));
        Assert.Equal(1, Stickers());
        // Picking item_2 and dropping another sticker adds a second child, so stickers stack.
        Play.Do("click item_2", "wait 0.5", "drag MySticker scheduleCollider", "wait 0.5");
        Assert.Equal(2, Stickers());

        Play.Do(Stages[6]);
        Assert.True(Ticked("StickerTool"));
        Play.Do("drag ClothSpr cclothCollider", "wait 2", "click item_2", "wait 1");
        var alex = Play.Seen("BodyPart").GetComponent<BodyPart>();
        Assert.Equal("Lv1/cloth/clothes_2_body.png", Worn(alex.body));
        Assert.False(alex.oldBody.activeSelf);
        Play.Do("click RightBtn", "wait 2", "drag PantsSpr cpantsCollider", "wait 2", "click item_2", "wait 1");
        Assert.Equal("Lv1/Pant/pants_2_hop.png", Worn(alex.phip));
        Play.Do("click RightBtn", "wait 3", "click buttonFinish", "wait 1");
        Assert.Equal(1, PlayerPrefs.GetInt("GetMap"));
        Assert.Equal(1, PlayerPrefs.GetInt("DoneMap"));
        Assert.Equal(1, PlayerPrefs.GetInt("rateUs"));

        Play.Do("wait 9");
        Assert.True(Play.Heard("sound: VO/Story/Miss Smith/lv1/1 - Why are you still here! Alex! You'll be late for class"));
        Assert.True(Play.Heard("sound: VO/Story/Alex/lv1/4 - Real quick! I'm on the way!!"));
        Assert.Equal("Map", EngineHost.CurrentScene);
        // The dressed body reaches the Map scene on savedBoy. The true argument also searches
        // inactive children.
        var saved = GameManager.Instance.savedBoy.GetComponentInChildren<BodyPart>(true);
        Assert.Equal("Lv1/Pant/pants_2_hop.png", Worn(saved.phip));
        Play.Do("wait 3", "tap lv2");
        Assert.True(Play.Heard("sound: VO/Map/map - On the Road Game"));
    }

    [Fact]
    public void ToolsWaitForTheirStepAndAWrongDropFliesBack()
    {
        Reach(1);
        // Every drag here is out of turn or off target: cloth and garbage come before the dustbin,
        // and the dustbin is dropped at bare coordinates.
        Play.Do("drag cloth clothCollider", "drag garbage1 garbageCollider", "drag dustbin 3 3", "wait 1.5");
        Assert.Null(Play.Seen("trueCloth"));
        Assert.Equal("DragTool", Play.Seen("cloth").transform.parent.name);
        Assert.Equal("cabinet", Play.Seen("garbage1").transform.parent.name);
        Assert.Equal(Vector3.zero, Play.Seen("dustbin").transform.localPosition);
        Assert.False(Play.Heard("sound: Tools/garbage"));
        // Garbage counts only once the dustbin is placed. One piece of four does not tick the
        // tool.
        Play.Do("drag dustbin dustbinCollider", "wait 1.5", "drag garbage1 garbageCollider", "wait 3");
        Assert.True(Play.Heard("sound: Tools/garbage"));
        Assert.False(Ticked("DustbinTool"));
    }

    [Fact]
    public void TheTowelIsDoneOnlyWhenEverySpotIsWiped()
    {
        Reach(1);
        // The first drag misses both spots. Wiping dirt1 alone leaves the tool unticked, and the
        // towel returns to its slot after each drag.
        Play.Do("drag towel 3 -3", "wait 1", "drag towel dirt1", "wait 1", "drag towel dirt1", "wait 2");
        Assert.True(Play.Heard("sound: Tools/swab"));
        Assert.False(Ticked("TowelTool"));
        Assert.Equal("TowelTool", Play.Seen("towel").transform.parent.name);
        Play.Do("drag towel dirt2", "wait 1", "drag towel dirt2", "wait 2");
        Assert.True(Ticked("TowelTool"));
        Assert.Null(Play.Seen("Progress"));
    }

    [Fact]
    public void TheCloseButtonResetsAMiniGame()
    {
        Reach(3);
        // Closing Game1 partway resets it. The book goes back to DragTool, and bk1 is at its start
        // position when the game reopens.
        Play.Do("drag bk1 sgBookCollider", "wait 2", "tap CloseBtn", "wait 1.5");
        Assert.Null(Play.Seen("Game1"));
        Assert.Equal("DragTool", Play.Seen("book").transform.parent.name);
        Play.Do("drag book bookCollider", "wait 2");
        Assert.Equal(new Vector3(-1.41f, -2.17f, 0), Play.Seen("bk1").transform.localPosition);
        // Three books are not enough. DragTool ticks only after the fourth book and the schedule.
        Play.Do("drag bk1 sgBookCollider", "wait 2", "drag bk2 sgBookCollider", "wait 2", "drag bk3 sgBookCollider", "wait 3");
        Assert.False(Ticked("DragTool"));
        Play.Do("drag bk4 sgBookCollider", "wait 3", "drag schedule scheduleCollider", "wait 2");
        Assert.True(Ticked("DragTool"));
        Play.Do("drag tag1 sgc1", "wait 2", "tap CloseBtn", "wait 1.5");
        Assert.Null(Play.Seen("Game2"));
        Play.Do("drag schedule scheduleCollider", "wait 2");
        Assert.Equal(new Vector3(1.89f, -0.34f, 0), Play.Seen("tag1").transform.localPosition);
    }

    [Fact]
    public void StickersStayOnlyOnTheScheduleAndPaidOnesOpenTheShop()
    {
        Reach(5);
        Play.Do("tap ClothSpr", "tap ballCollider", "wait 0.5");
        Assert.NotNull(Play.Seen("ClothSpr"));
        Assert.NotNull(Play.Seen("ballCollider"));
        // A sticker dropped off the schedule is removed.
        Play.Do("drag MySticker -3 -3", "wait 0.5");
        Assert.Equal(0, Stickers());
        Play.Do("click item_3", "wait 0.5");
        Assert.NotNull(Play.Seen("IapPopUp(Clone)"));
        Assert.Equal(Color.gray, Play.Seen("item_3").GetComponent<UnityEngine.UI.Image>().color);
        Assert.Equal(0, Stickers());
        // Store keeps purchases in static state, and they stay until Store.Forget clears them.
        Store.MarkBought(Store.Contents);
        Play.Do("click item_3", "wait 0.5");
        Assert.Equal(1, Stickers());
        Assert.Equal("Lv1/Sticker/sticker_3.png", Play.Seen("MySticker").GetComponent<SpriteRenderer>().sprite.texture.name);
    }
}
