using UnityEngine;
using Xunit;

public class CleanClassTests
{
    /// <summary>
    /// Food goes in NRTC and drinks in RGC. The other bin sends a piece back.
    /// </summary>
    static readonly string[] Food = { "appleGarbage", "breadGarbage", "bananaGarbage", "pizzaGarbage" };
    static readonly string[] Drinks = { "drinkGarbage", "waterGarbage", "spitballGarbage", "milkGarbage" };

    static void OpenLevel(bool paid = false)
    {
        // DoneMap 1, which finishing level 1 stores, opens lv2. paid marks Levels bought before
        // the map is shown.
        Play.Start(("DoneMap", 1));
        if (paid) Store.MarkBought(Store.Levels);
        Play.ToMap();
        Play.Do("tap lv2", "wait 5");
    }

    static void ClearFloor()
    {
        Play.Do("wait 2");
        foreach (var piece in Food) Play.Do("drag " + piece + " NRTC", "wait 2.5");
        foreach (var piece in Drinks) Play.Do("drag " + piece + " RGC", "wait 2.5");
        Play.Do("wait 2");
    }

    static void Mop(int strokes)
    {
        // Six strokes leave the water alpha between 0.1 and 0.9. Fourteen strokes and a 1 s wait
        // bring it to 0.
        for (int i = 0; i < strokes; i++) Play.Do("wait 0.5", "drag mop waterSpr");
    }

    static void SetChairsUp()
    {
        // Three taps each bring Chair2Spr and Chair4Spr to a z angle of 0.
        foreach (var chair in new[] { "Chair2Spr", "Chair4Spr" })
            Play.Do("tap " + chair, "wait 0.3", "tap " + chair, "wait 0.3", "tap " + chair, "wait 0.3");
        Play.Do("wait 1");
    }

    static void Decorate(string tool, string icon)
    {
        Play.Do("tap " + tool, "wait 2", "click " + icon, "wait 0.5", "click btnRight", "wait 2");
    }

    static string Picture(string name) { return Play.Seen(name).GetComponent<SpriteRenderer>().sprite.texture.name; }

    static float WaterAlpha() { return Play.Seen("waterSpr").GetComponent<SpriteRenderer>().color.a; }

    [Fact]
    public void CleaningAndDecoratingTheClassroomOpensLevelThree()
    {
        OpenLevel(paid: true);
        Assert.True(Play.Heard("sound: VO/Story/Miss Smith/lv2/1 - oh no the classroom is in a mess"));
        var line = Play.Seen("Smith").transform.Find("Dialog");
        Assert.Contains("classroom", line.GetComponentInChildren<TextMesh>().text);
        Assert.NotEqual(Vector3.zero, line.localScale);
        Play.Do("click showBtn");
        // showBtn hides Smith's line by scaling the dialog to zero.
        Assert.Equal(Vector3.zero, line.localScale);

        ClearFloor();
        Assert.True(Play.Heard("sound: VO/Tools/lv2/garbage"));
        Assert.Null(Play.Seen("milkGarbage"));
        Assert.True(Play.Heard("sound: VO/Tools/lv2/water"));

        Mop(6);
        Assert.InRange(WaterAlpha(), 0.1f, 0.9f);
        Assert.True(Play.Seen("Bar").GetComponent<RectTransform>().sizeDelta.x > 0);
        Mop(8);
        Play.Do("wait 1");
        Assert.Equal(0, WaterAlpha());
        Assert.True(Play.Heard("sound: VO/Tools/lv2/chair"));

        SetChairsUp();
        Assert.Equal(0, Play.Seen("Chair2Spr").transform.localEulerAngles.z);
        Assert.Equal(0, Play.Seen("Chair4Spr").transform.localEulerAngles.z);

        Decorate("BlackBoardSpr", "item_2");
        Decorate("FlagSpr", "item_3");
        Decorate("ChairSpr", "item_1");
        Decorate("DeskSpr", "item_4");
        Assert.Equal("Lv2/Blackboard/blackboard_02.png", Picture("blackBoard"));
        Assert.Equal("Lv2/Flag/flag_03.png", Picture("flag"));
        Assert.Equal("Lv2/Chair/chair_01.png", Picture("Chair1Spr"));
        Assert.Equal("Lv2/Desk/desk_04.png", Picture("Desk3Spr"));
        foreach (var tool in new[] { "BlackBoardTool", "FlagTool", "ChairTool", "DeskTool" })
            Assert.True(Play.Seen(tool).transform.Find("RightSpr").gameObject.activeSelf);

        // Finishing level 2 stores 2 in GetMap and DoneMap, the value ClassTimeTests starts lv3
        // from.
        Play.Do("wait 1", "click buttonFinish", "wait 1");
        Assert.Equal(2, PlayerPrefs.GetInt("GetMap"));
        Assert.Equal(2, PlayerPrefs.GetInt("DoneMap"));
        Assert.Equal(1, PlayerPrefs.GetInt("rateUs"));
        Play.Do("wait 1");
        Assert.True(Play.Heard("sound: VO/Story/Miss Smith/lv2/2 - Now it’s time for class to begin!"));
        Play.Do("wait 8");
        Assert.Equal("Map", EngineHost.CurrentScene);
        Play.Do("tap lv3");
        Assert.True(Play.Heard("sound: VO/Map/map - Max Clean Up"));
    }

    [Fact]
    public void GarbageDroppedOnTheWrongBinFliesBack()
    {
        OpenLevel();
        Play.Do("click showBtn", "wait 2");
        Vector3 apple = Play.Seen("appleGarbage").transform.position, milk = Play.Seen("milkGarbage").transform.position;
        Play.Do("drag appleGarbage RGC", "wait 1", "drag milkGarbage NRTC", "wait 1");
        // A wrong bin puts the piece back at exactly its start position, with no garbage sound.
        Assert.Equal(apple, Play.Seen("appleGarbage").transform.position);
        Assert.Equal(milk, Play.Seen("milkGarbage").transform.position);
        Assert.False(Play.Heard("sound: Tools/garbage"));

        Play.Do("drag appleGarbage NRTC", "wait 2.5", "drag milkGarbage RGC", "wait 2.5");
        Assert.Null(Play.Seen("appleGarbage"));
        Assert.Null(Play.Seen("milkGarbage"));
        Assert.Equal(2, EngineHost.Printed.FindAll(l => l == "sound: Tools/garbage").Count);
    }

    [Fact]
    public void MoppingTheDryFloorLeavesTheWaterAndTheChairsWait()
    {
        OpenLevel();
        Play.Do("click showBtn");
        ClearFloor();
        // Strokes away from waterSpr neither fill the bar nor fade the water.
        Play.Do("drag mop 5 2");
        Assert.Equal(0, Play.Seen("Bar").GetComponent<RectTransform>().sizeDelta.x);
        Play.Do("wait 0.5", "drag mop -5 2", "wait 1");
        Assert.Equal(1, WaterAlpha());
        // Tapping a chair before the floor is dry leaves it at 90 degrees with no particles.
        Play.Do("tap Chair2Spr", "wait 0.5");
        Assert.Equal(90, Play.Seen("Chair2Spr").transform.localEulerAngles.z);
        Assert.False(Play.Seen("Chair2Spr").transform.Find("psps").GetComponent<ParticleSystem>().isPlaying);
    }

    [Fact]
    public void ToolsOfTheBarOutOfViewCannotBePressed()
    {
        OpenLevel(paid: true);
        Play.Do("click showBtn", "wait 2");
        // btnRight is pressed on each tool without an icon picked.
        foreach (var tool in new[] { "BlackBoardSpr", "FlagSpr", "DeskSpr", "ChairSpr" })
            Play.Do("tap " + tool, "wait 2", "click btnRight", "wait 2");
        Play.Do("click buttonFinish", "wait 1");
        // BlackBoardSpr is reported off the screen and not pressed. DoneMap staying 1 shows the
        // level did not finish.
        Assert.True(Play.Heard("off the screen: BlackBoardSpr"));
        Assert.Equal(1, PlayerPrefs.GetInt("DoneMap"));
    }

    [Fact]
    public void PaidChairToolAndIconsOpenTheShopUntilBought()
    {
        OpenLevel();
        Play.Do("click showBtn");
        ClearFloor();
        Mop(14);
        Play.Do("wait 1");
        SetChairsUp();
        // Grey marks the chair tool as locked until Store.Levels is bought.
        Assert.Equal(Color.gray, Play.Seen("ChairSpr").GetComponent<SpriteRenderer>().color);
        Play.Do("tap ChairSpr", "wait 2");
        var shop = Play.Seen("IapPopUp(Clone)");
        Assert.NotNull(shop);
        Assert.Null(Play.Seen("chairIcons"));
        Assert.False(Play.Heard("sound: VO/Tools/lv2/chairColor"));

        Play.Do("tap BlackBoardSpr", "wait 2", "click item_5", "wait 0.5");
        // A second paid item opens a new shop popup rather than reusing the first.
        Assert.NotSame(shop, Play.Seen("IapPopUp(Clone)"));
        Assert.NotEqual("Lv2/Blackboard/blackboard_05.png", Picture("blackBoard"));
        Store.MarkBought(Store.Contents);
        Play.Do("click item_5", "wait 0.5", "click btnRight", "wait 2");
        Assert.Equal("Lv2/Blackboard/blackboard_05.png", Picture("blackBoard"));

        Store.MarkBought(Store.Levels);
        // No step runs between MarkBought and this check, so the colour change comes from a
        // Store.Bought handler.
        Assert.Equal(Color.white, Play.Seen("ChairSpr").GetComponent<SpriteRenderer>().color);
        Play.Do("tap ChairSpr", "wait 2");
        Assert.True(Play.Heard("sound: VO/Tools/lv2/chairColor"));
        Assert.NotNull(Play.Seen("chairIcons"));
    }
}
