/*
 * Plays level 5. Open seeds DoneMap = 4, optionally marks Store.Levels bought, and opens lv5 from
 * the map, where an explosion and a dialogue come first. The cleanup tools are applied by repeated
 * drags through Stroke. Later steps use the bottle, powder, beaker and match. Results are read
 * from sounds, alpha values, removed objects and each slot's RightSpr tick. Other tests cover the
 * locked soap, tools used before their turn, and restarting the bottle game.
 */
using UnityEngine;
using Xunit;

public class ScienceClassTests
{
    static void Open(bool paid = false)
    {
        Play.Start(("DoneMap", 4));
        // Marking levels bought before the map is reached makes the soap usable. Without it the
        // soap is gray and opens the shop.
        if (paid) Store.MarkBought(Store.Levels);
        Play.ToMap();
        Play.Do("tap lv5", "wait 9");
    }

    /// <summary>
    /// Three showBtn clicks close the dialogue so the tools can be used.
    /// </summary>
    static void SkipDialogue() { Play.Do("click showBtn", "wait 1", "click showBtn", "wait 1", "click showBtn", "wait 2"); }

    /// <summary>
    /// Drags the tool onto the target the given number of times, half a second apart, then waits
    /// one more second. The target may be an object name or an "x y" point.
    /// </summary>
    static void Stroke(string tool, string target, int times)
    {
        for (int i = 0; i < times; i++) Play.Do("drag " + tool + " " + target, "wait 0.5");
        Play.Do("wait 1");
    }

    /// <summary>
    /// Runs the four cleanup steps with the counts the full test shows are enough: 7 TowerSpr
    /// strokes, 15 CombSpr, 4 SoapSpr and 1 SprinklerSpr.
    /// </summary>
    static void CleanUp()
    {
        Stroke("TowerSpr", "1.4 1.4", 7);
        Stroke("CombSpr", "2 3.9", 15);
        Stroke("SoapSpr", "1.7 1.5", 4);
        Stroke("SprinklerSpr", "1.7 1.5", 1);
        Play.Do("wait 1");
    }

    static bool Ticked(string slot) { return Play.Seen(slot).transform.Find("RightSpr").gameObject.activeSelf; }

    [Fact]
    public void ExplosionDialogueCleanUpAndExperimentLeadBackToMapWithLevel6Open()
    {
        Open(true);
        Assert.True(Play.Heard("sound: Tools/baozha"));
        // The Animator must be in the explosion state, and no fire exists yet. Fire appears after
        // the match near the end.
        Assert.Equal("explosion", Play.Seen("bang").GetComponent<Animator>().currentState);
        Assert.Null(Play.Seen("fire"));
        Assert.True(Play.Heard("sound: VO/Story/Miss Smith/lv5/1 - What! You again Alex!! Look what you did"));
        Play.Do("click showBtn", "wait 1");
        Assert.True(Play.Heard("sound: VO/Story/Alex/lv5/1 - Pretty funny, isn’t it"));
        Play.Do("click showBtn", "wait 1", "click showBtn", "wait 2");
        // Tools start parked at y = -4, checked to two decimal places.
        Assert.Equal(-4, Play.Seen("TowerSpr").transform.position.y, 2);

        Stroke("TowerSpr", "1.4 1.4", 7);
        // Seven strokes fade d3Spr to alpha 0 and tick TowerTool.
        Assert.Equal(0f, Play.Seen("d3Spr").GetComponent<SpriteRenderer>().color.a);
        Assert.True(Ticked("TowerTool"));
        Stroke("CombSpr", "2 3.9", 15);
        Assert.Null(Play.Seen("hair3"));
        Assert.True(Ticked("CombTool"));
        Stroke("SoapSpr", "1.7 1.5", 4);
        // Soap leaves a bubble behind. The single sprinkler stroke plus one second removes it and
        // ticks SoapTool.
        Assert.NotNull(Play.Seen("bubble"));
        Stroke("SprinklerSpr", "1.7 1.5", 1);
        Play.Do("wait 1");
        Assert.Null(Play.Seen("bubble"));
        Assert.True(Ticked("SoapTool"));

        Play.Do("drag BottleSpr BottleCollider", "wait 2.5");
        // The four bottle parts are dropped on bottole in order, 2.2 seconds apart.
        for (int i = 1; i <= 4; i++) Play.Do("drag bottleSpr" + i + " bottole", "wait 2.2");
        Play.Do("wait 3");
        Assert.True(Ticked("BottleTool"));
        Assert.NotNull(Play.Seen("cup2"));
        // Powder and beaker both go to powerCollider. The drink_use sound and PowderTool's tick
        // show the mix happened.
        Play.Do("drag PowderSpr powerCollider", "wait 7", "drag BeakerSpr powerCollider", "wait 7.5");
        Assert.True(Play.Heard("sound: Tools/drink_use"));
        Assert.True(Ticked("PowderTool"));
        Play.Do("drag MatchSpr matchCollider", "wait 4");
        Assert.NotNull(Play.Seen("fire"));
        Assert.True(Ticked("MatchTool"));

        Play.Do("click buttonFinish", "wait 1");
        // One second after finish, GetMap and DoneMap are 5 and rateUs is 1. The move to Map
        // follows within 14 seconds, with lv6 shown white.
        Assert.Equal(5, PlayerPrefs.GetInt("GetMap"));
        Assert.Equal(5, PlayerPrefs.GetInt("DoneMap"));
        Assert.Equal(1, PlayerPrefs.GetInt("rateUs"));
        Play.Do("wait 14");
        Assert.True(Play.Heard("sound: VO/Story/Alex/lv5/4 - I’ll take it as a compliment"));
        Assert.Equal("Map", EngineHost.CurrentScene);
        Assert.Equal(Color.white, Play.Seen("lv6").transform.Find("bottom").GetComponent<SpriteRenderer>().color);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void LockedSoapStaysPutAndOpensTheShopThatClosesAgain()
    {
        Open();
        SkipDialogue();
        var soap = Play.Seen("SoapSpr");
        Assert.Equal(Color.gray, soap.GetComponent<SpriteRenderer>().color);
        // Dragging the gray soap opens the shop under Canvas, makes no bubble and leaves the soap
        // at y = -4.
        Play.Do("drag SoapSpr 1.7 1.5", "wait 1");
        Assert.NotNull(Play.Seen("IapPopUp(Clone)"));
        Assert.Equal("Canvas", Play.Seen("IapPopUp(Clone)").transform.parent.name);
        Assert.Null(Play.Seen("bubble"));
        Assert.Equal(-4, soap.transform.position.y, 2);

        // btnClose removes the popup, and the other tools keep working.
        Play.Do("click btnClose", "wait 1");
        Assert.Null(Play.Seen("IapPopUp(Clone)"));
        Stroke("TowerSpr", "1.4 1.4", 7);
        Assert.True(Ticked("TowerTool"));
    }

    [Fact]
    public void LaterToolsAndFinishWaitTheirStepAndAMissedWipeFliesBack()
    {
        Open();
        SkipDialogue();
        Play.Do("tap CloseBtn", "wait 1");
        // Before cleanup, BottleSpr's SpriteDrag is disabled. The bottle, match and finish inputs
        // below give no voice, no fire, and leave DoneMap at 4.
        Assert.False(Play.Seen("BottleSpr").GetComponent<SpriteDrag>().enabled);
        Play.Do("drag BottleSpr BottleCollider", "wait 1", "drag MatchSpr matchCollider", "wait 1", "click buttonFinish", "wait 1");
        Assert.False(Play.Heard("sound: VO/Tools/lv5/bottle"));
        Assert.Null(Play.Seen("fire"));
        Assert.Equal(4, PlayerPrefs.GetInt("DoneMap"));
        // A drag to -5 3 misses the target, so TowerSpr returns to (-3.82, -4, 0) and d3Spr keeps
        // alpha 1.
        Play.Do("drag TowerSpr -5 3", "wait 1");
        Assert.True(Play.Seen("TowerSpr").transform.position == new Vector3(-3.82f, -4, 0));
        Assert.Equal(1f, Play.Seen("d3Spr").GetComponent<SpriteRenderer>().color.a);
    }

    [Fact]
    public void ClosingTheBottleGameLetsTheBottleBeUsedAgain()
    {
        Open(true);
        SkipDialogue();
        CleanUp();
        Play.Do("drag BottleSpr BottleCollider", "wait 2.5", "drag bottleSpr1 bottole", "wait 2.2", "tap CloseBtn", "wait 2");
        // Closing after the first part scales sg to zero. Starting the bottle game again scales it
        // back to one.
        Assert.Equal(Vector3.zero, Play.Seen("sg").transform.localScale);
        Play.Do("drag BottleSpr BottleCollider", "wait 2.5");
        Assert.Equal(Vector3.one, Play.Seen("sg").transform.localScale);
    }
}
