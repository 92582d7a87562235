/*
 * Plays the level 4 lunch scene. Enter seeds DoneMap = 3, walks to the map, opens lv4 and clicks
 * through four dialogue lines. The tests then drag tools onto their colliders, play each mini
 * game, and pick options through Pick. Results are read from sprite texture names and from the
 * RightSpr tick under each tool. Paid juicers and fruits are checked locked by default and
 * unlocked after Store.MarkBought. Other tests close a mini game midway to show it can be started
 * again.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LunchTimeTests
{
    static void Enter()
    {
        // DoneMap = 3 marks three levels done. MapTests shows this is what leaves lv4 open to tap.
        Play.Start(("DoneMap", 3));
        Play.ToMap();
        // Four showBtn clicks, with the waits between them, step through the opening dialogue.
        // After the final 3.5 seconds the first test expects showBtn to be gone.
        Play.Do("wait 1", "tap lv4", "wait 6",
            "click showBtn", "wait 1.5", "click showBtn", "wait 1", "click showBtn", "wait 1", "click showBtn", "wait 3.5");
    }

    /// <summary>
    /// Looks up the tick by the path tool/RightSpr under the tools object. A tool name not found
    /// there throws instead of returning false.
    /// </summary>
    static bool Ticked(string tool) { return Play.Seen("tools").transform.Find(tool + "/RightSpr").gameObject.activeSelf; }

    /// <summary>
    /// Returns the texture name of the object's sprite, such as Lv4/Plate/plate_03.png, so picks
    /// can be compared as plain strings.
    /// </summary>
    static string Picture(string name) { return Play.Seen(name).GetComponent<SpriteRenderer>().sprite.texture.name; }

    /// <summary>
    /// Drags the tool onto its collider, waits for the choices, clicks one icon and confirms with
    /// btnRight. The waits give each panel time to open and close.
    /// </summary>
    static void Pick(string tool, string target, string icon)
    {
        Play.Do("drag " + tool + " " + target, "wait 3", "click " + icon, "wait 1", "click btnRight", "wait 2");
    }

    [Fact]
    public void LunchIsMadeAndEatenThenMapOpensLevelFive()
    {
        Enter();
        Assert.True(Play.Heard("sound: VO/Story/Amanda/lv4/1 - I’m so hungry, I can’t wait for lunch"));
        Assert.True(Play.Heard("sound: VO/Story/Alex/lv4/1 - It’s totally the same every day"));
        Assert.True(Play.Heard("sound: VO/Story/Amanda/lv4/2 - That’s not true. I heard we need to make some of the food by ourselves today"));
        Assert.True(Play.Heard("sound: VO/Story/Alex/lv4/2 - No way.."));
        Assert.False(Play.Seen("showBtn"));

        Play.Do("drag cake cakeCollider", "wait 2.5");
        Assert.True(Play.Seen("CakeGame"));
        for (int i = 1; i <= 6; i++) Play.Do("drag tcake" + i + " cakePartCollider", "wait 2.5");
        Play.Do("wait 2.5", "click item_3", "wait 1", "click btnRight", "wait 2");
        // The choice lines up with the picture: item_3 gives cupcake_3 here, item_3 gives plate_03
        // below, and item_2 gives tablecloth_02.
        Assert.Equal("Lv4/CupCake/cupcake_3.png", Picture("cakeSpr"));

        Play.Do("drag burger burgerCollider", "wait 2.5");
        // Burger parts go in the order 4, 5, 6, 1, 2, 3. The restart test shows burgerTool4 is
        // offered before burgerTool1.
        foreach (int i in new[] { 4, 5, 6, 1, 2, 3 }) Play.Do("drag burgerTool" + i + " burgerPartCollider", "wait 2.5");
        Play.Do("wait 1.5");

        // Juicer run: open machine6SPr, load appleUse, drag machineDrag on, switch with trunOnOff,
        // tap haveOn, then pour machine7SPr onto huBc2d. The Mixer sound shows the machine ran.
        Play.Do("drag juicer juicerCollider", "wait 3", "tap machine6SPr", "wait 3", "drag appleUse machineBc2d", "wait 2.5",
            "drag machineDrag machineBc2d", "wait 2.5", "tap trunOnOff", "wait 4", "tap haveOn", "wait 4.5",
            "drag machine7SPr huBc2d", "wait 8.5");
        Assert.True(Play.Heard("sound: Tools/Mixer"));

        Pick("FruitSpr", "fruitCollider", "item_2");
        Pick("plate", "plateCollider", "item_3");
        Assert.Equal("Lv4/Plate/plate_03.png", Picture("plateSpr"));
        // With the tablecloth still to do, buttonFinish stays disabled. It is enabled once all six
        // tools below are ticked.
        Assert.False(Play.Seen("buttonFinish").GetComponent<Button>().enabled);
        Pick("tablecloth", "tableCollider", "item_2");
        Assert.Equal("Lv4/TableCloth/tablecloth_02.png", Picture("tableSpr"));
        foreach (var tool in new[] { "CakeTool", "BurgerTool", "JuicerTool", "FruitTool", "PlateTool", "TabelTool" }) Assert.True(Ticked(tool));

        Play.Do("wait 1");
        Assert.True(Play.Seen("buttonFinish").GetComponent<Button>().enabled);
        Play.Do("click buttonFinish", "wait 3");
        Assert.True(Play.Heard("sound: VO/Story/Miss Smith/lv4/1 - Don’t waste any of the food! I’m watching you!"));
        // Feeding: the burger and cake go to AlexCollider, the drink and fruit1_2 to
        // AmadaCollider. Afterwards the eaten burger and fruit are no longer found.
        Play.Do("click showBtn", "wait 1.5", "drag burgerObj AlexCollider", "wait 3", "drag drinkObj AmadaCollider", "wait 3",
            "drag cakeSpr AlexCollider", "wait 3", "drag fruit1_2 AmadaCollider", "wait 5");
        Assert.True(Play.Heard("sound: VO/Tools/lv4/alexEat") && Play.Heard("sound: VO/Tools/lv4/amandaEat"));
        Assert.False(Play.Seen("burgerObj") || Play.Seen("fruit1_2"));
        // The scene stays LunchTime after eating. A second buttonFinish click is what moves on to
        // the map.
        Assert.Equal("LunchTime", EngineHost.CurrentScene);

        Play.Do("click buttonFinish", "wait 6");
        Assert.Equal("Map", EngineHost.CurrentScene);
        // Finishing level 4 saves GetMap and DoneMap as 4 and rateUs as 1. The map then lets lv5
        // start.
        Assert.Equal(4, PlayerPrefs.GetInt("GetMap"));
        Assert.Equal(4, PlayerPrefs.GetInt("DoneMap"));
        Assert.Equal(1, PlayerPrefs.GetInt("rateUs"));
        Play.Do("tap lv5", "wait 1");
        Assert.True(Play.Heard("sound: VO/Map/map - Color Ball Game"));
    }

    [Fact]
    public void PaidJuicersAndFruitsStayLockedAndOpenTheShop()
    {
        Enter();
        Play.Do("drag juicer juicerCollider", "wait 3", "tap machine6SPr", "wait 3");
        var banana = Play.Seen("bananaUse");
        // Locked items are tinted Color.gray. Dragging the banana opens the shop and leaves it
        // under sjuicer4, whereas a bought banana ends under sSaveObj.
        Assert.Equal(Color.gray, banana.GetComponent<SpriteRenderer>().color);
        Play.Do("drag bananaUse machineBc2d", "wait 2");
        Assert.True(Play.Seen("IapPopUp(Clone)"));
        Assert.Equal("sjuicer4", banana.transform.parent.name);

        Play.Do("tap CloseBtn", "wait 2", "drag FruitSpr fruitCollider", "wait 3", "click item_5", "wait 1");
        Assert.Equal(Color.gray, Play.Seen("item_5").GetComponent<Image>().color);
        // Clicking locked item_5 leaves fruit1_1 on fruit2_01 and the icon gray.
        Assert.Equal("Lv4/BigFruit/fruit2_01.png", Picture("fruit1_1"));
        var canvas = Play.Seen("Canvas").transform;
        // The last two Canvas children are both shop popups, so each locked pick added its own
        // popup and neither replaced the other.
        Assert.Equal("IapPopUp(Clone)", canvas.GetChild(canvas.childCount - 1).name);
        Assert.Equal("IapPopUp(Clone)", canvas.GetChild(canvas.childCount - 2).name);
    }

    [Fact]
    public void BoughtContentsUnlockTheFruitsAndJuicers()
    {
        Enter();
        // Marking Store.Contents bought while the scene is already loaded unlocks item_5 and the
        // banana without a reload.
        Store.MarkBought(Store.Contents);
        Play.Do("drag FruitSpr fruitCollider", "wait 3", "click item_5", "wait 1");
        Assert.Equal("Lv4/BigFruit/fruit2_05.png", Picture("fruit1_5"));
        Play.Do("click btnRight", "wait 2", "drag juicer juicerCollider", "wait 3", "tap machine6SPr", "wait 3", "drag bananaUse machineBc2d", "wait 1");
        Assert.False(Play.Seen("IapPopUp(Clone)"));
        Assert.Equal("sSaveObj", Play.Seen("bananaUse").transform.parent.name);
    }

    [Fact]
    public void AToolDroppedOffItsPlaceFliesBackAndTheOthersStayUsable()
    {
        Enter();
        // A cake dropped on the plate's collider starts nothing: no cake voice, and it returns to
        // local zero under CakeTool.
        Play.Do("drag cake plateCollider", "wait 1");
        Assert.False(Play.Heard("sound: VO/Tools/lv4/cake"));
        Assert.Equal("CakeTool", Play.Seen("cake").transform.parent.name);
        Assert.Equal(Vector3.zero, Play.Seen("cake").transform.localPosition);
        Play.Do("drag burger burgerCollider", "wait 2.5");
        Assert.True(Play.Seen("BurgerGame"));
    }

    [Fact]
    public void AJuicerClosedWhileItRunsStopsAndRunsAgain()
    {
        Enter();
        string[] juice = { "drag juicer juicerCollider", "wait 3", "tap machine6SPr", "wait 3", "drag appleUse machineBc2d", "wait 2.5",
            "drag machineDrag machineBc2d", "wait 2.5", "tap trunOnOff", "wait 1.5" };
        Play.Do(juice);
        Play.Do("tap CloseBtn", "wait 2");
        // Closing the juicer while it runs must log no errors. Repeating the same steps must print
        // the Mixer sound a second time.
        Assert.Empty(EngineHost.Errors);
        Play.Do(juice);
        Assert.Equal(2, EngineHost.Printed.FindAll(l => l == "sound: Tools/Mixer").Count);
    }

    [Fact]
    public void AClosedBurgerGameStartsAgainFromTheBottomBun()
    {
        Enter();
        // Closing after the first part, burgerTool4, puts burger back under BurgerTool.
        Play.Do("drag burger burgerCollider", "wait 2.5", "drag burgerTool4 burgerPartCollider", "wait 2.5", "tap CloseBtn", "wait 2");
        Assert.False(Play.Seen("BurgerGame"));
        Assert.Equal("BurgerTool", Play.Seen("burger").transform.parent.name);
        Play.Do("drag burger burgerCollider", "wait 2.5");
        // Reopening starts over: burgerTool4 and burgerTool6 are offered again, and burgerTool1 is
        // not shown yet.
        Assert.True(Play.Seen("burgerTool4") && Play.Seen("burgerTool6"));
        Assert.False(Play.Seen("burgerTool1"));
        foreach (int i in new[] { 4, 5, 6, 1, 2, 3 }) Play.Do("drag burgerTool" + i + " burgerPartCollider", "wait 2.5");
        Play.Do("wait 1.5");
        Assert.True(Ticked("BurgerTool"));
    }
}
