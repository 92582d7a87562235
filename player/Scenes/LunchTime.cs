/*
 * Builds the lunch level. A desk holds hidden spots for tablecloth, plate, fruit, cake, burger and
 * drink, each with a disabled drop collider at about the same point. Two seated characters are
 * placed above the view, and six draggable tools below it. A zero-scale mini-game root holds three
 * mini-games (cake, burger and juicer), each built and then hidden. The UI gets a hidden show
 * button, a disabled finish button, a confirm button and four icon panels wired to view handlers,
 * and everything goes to a new LunchTimeController. Local helpers build a draggable touchable
 * (Drag), a hidden item with particles (Shown) and a sized collider-only target (Target).
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class LunchTime
{
    public static void Build()
    {
        var view = Kit.View<LunchTimeView>("LunchTimeView");
        var root = view.transform;
        view.bgSpr = Kit.Sprite("bg", root, 0, 0, 13.66f, 10);
        view.deskSpr = Kit.Sprite("desk", root, 0, -2.5f, 8, 3);
        view.saveTrans = Kit.Obj("save", root).transform;
        view.maskObj = Kit.Sprite("mask", root, 0, 0, 13.66f, 10).gameObject;
        view.maskObj.SetActive(false);

        // Touchable sprite with a uniform scale; SpriteDrag is added in every case but enabled
        // only when on is true.
        Transform Drag(string name, Transform parent, float x, float y, float scale = 1, bool on = true)
        {
            var t = Kit.Touchable(name, parent, x, y).transform;
            t.localScale = Vector3.one * scale;
            t.gameObject.AddComponent<SpriteDrag>().enabled = on;
            return t;
        }
        // Food items are built as draggable touchables with dragging off, and other items as plain
        // sprites. Either way they get a particle child and start hidden.
        SpriteRenderer Shown(string name, Transform parent, float x, float y, bool food = false)
        {
            var sr = food ? Drag(name, parent, x, y, 1, false).GetComponent<SpriteRenderer>() : Kit.Sprite(name, parent, x, y);
            Kit.Obj("ps", sr.transform).AddComponent<ParticleSystem>();
            sr.gameObject.SetActive(false);
            return sr;
        }
        // Collider-only area of size w by h, disabled unless on is true.
        BoxCollider2D Target(string name, Transform parent, float x, float y, float w, float h, bool on = false)
        {
            var box = Kit.Obj(name, parent, x, y).AddComponent<BoxCollider2D>();
            box.size = new Vector2(w, h);
            box.enabled = on;
            return box;
        }

        view.tableSpr = Shown("tableSpr", root, 0.43f, -3.2f);
        view.plateSPr = Shown("plateSpr", root, 0.71f, -2.48f);
        view.fruitSpr = Shown("fruitSpr", root, -0.87f, -1.49f, true);
        // Six fruit variants, fruit1_1 to fruit1_6, sit hidden under the fruit spot.
        for (int i = 1; i <= 6; i++) Kit.Sprite("fruit1_" + i, view.fruitSpr.transform).gameObject.SetActive(false);
        view.cakeObj = Kit.Obj("cakeObj", root, 1.98f, -1.33f);
        Kit.Sprite("temp", view.cakeObj.transform);
        view.cakeSpr = Shown("cakeSpr", view.cakeObj.transform, 0, 0, true);
        view.cakeObj.SetActive(false);
        view.burgerObj = Drag("burgerObj", root, 0.755f, -2.16f, 1, false).gameObject;
        view.burgerObj.SetActive(false);
        view.juicerObj = Kit.Obj("juicerObj", root, -1.14f, -2.11f);
        var drink = Drag("drinkObj", view.juicerObj.transform, 0, 0, 1, false);
        view.drinkSr = Kit.Sprite("drinkSpr", drink);
        view.juicerObj.SetActive(false);
        // Four eatable items in this order: burger, drink, cake, fruit.
        view.eatTransList = new List<Transform> { view.burgerObj.transform, drink, view.cakeSpr.transform, view.fruitSpr.transform };

        // Each drop collider sits near its item's spot; for example, the cake collider is at (2,
        // -1.3) and cakeObj at (1.98, -1.33). All six start disabled.
        view.cakeBc2d = Target("cakeCollider", root, 2, -1.3f, 1.2f, 1.2f);
        view.burgerBc2d = Target("burgerCollider", root, 0.75f, -2.1f, 1.2f, 1.2f);
        view.fruitBc2d = Target("fruitCollider", root, -0.9f, -1.5f, 1.2f, 1.2f);
        view.juicerBc2d = Target("juicerCollider", root, -1.15f, -2.1f, 1.2f, 1.2f);
        view.plateBc2d = Target("plateCollider", root, 0.7f, -2.5f, 1.2f, 1.2f);
        view.tableBc2d = Target("tableCollider", root, 0.45f, -3.2f, 1.2f, 1.2f);

        // y = 8 puts both characters above the 10-unit-high view at first.
        view.caracterTrans = Kit.Obj("caracter", root, 0, 8).transform;
        view.alexAnimator = Kit.Obj("alexSit", view.caracterTrans, -0.46f, 2.2f).AddComponent<Animator>();
        view.alexCollider = Target("AlexCollider", view.alexAnimator.transform, 0, 0, 1.6f, 2.4f);
        view.amadaAnimator = Kit.Obj("amandaSit", view.caracterTrans, 2, 1.9f).AddComponent<Animator>();
        view.amadaCollider = Target("AmadaCollider", view.amadaAnimator.transform, 0, 0, 1.6f, 2.4f);
        view.alexArrow = Kit.Sprite("alexArrow", root).transform;
        view.alexArrow.gameObject.SetActive(false);
        view.amadaArrow = Kit.Sprite("amandaArrow", root).transform;
        view.amadaArrow.gameObject.SetActive(false);

        view.toolsTrans = Kit.Obj("tools", root, 0.68f, -8).transform;
        // Each tool is a holder at (x, 0.9) under tools, with a hidden RightSpr marker and a
        // draggable tool at the given scale.
        Transform Tool(string slot, string name, float x, float scale)
        {
            var holder = Kit.Obj(slot, view.toolsTrans, x, 0.9f).transform;
            Kit.Sprite("RightSpr", holder, 0.3f, -0.3f, 0.3f, 0.3f).gameObject.SetActive(false);
            return Drag(name, holder, 0, 0, scale);
        }
        // Tool holders run from x = -3.5 to 3.5 in steps of 1.4.
        view.cakeTrans = Tool("CakeTool", "cake", -3.5f, 0.5f);
        Kit.Sprite("cake1", view.cakeTrans);
        view.burgerTrans = Tool("BurgerTool", "burger", -2.1f, 0.5f);
        view.juicerTrans = Tool("JuicerTool", "juicer", -0.7f, 0.3f);
        Kit.Sprite("juicer1", view.juicerTrans);
        Kit.Sprite("juicer2", view.juicerTrans);
        view.fruitTrans = Tool("FruitTool", "FruitSpr", 0.7f, 1);
        view.plateTrans = Tool("PlateTool", "plate", 2.1f, 1);
        Kit.Sprite("plate1", view.plateTrans);
        view.tableTrans = Tool("TabelTool", "tablecloth", 3.5f, 1);
        // This list orders the tools cake, burger, fruit, juicer, plate, table, which differs from
        // the order they are built in.
        view.lunchTransList = new List<Transform> { view.cakeTrans, view.burgerTrans, view.fruitTrans, view.juicerTrans, view.plateTrans, view.tableTrans };

        view.sgGameTrans = Kit.Obj("sgGame", root).transform;
        // Zero scale keeps the mini-game root invisible while its children are active.
        view.sgGameTrans.localScale = Vector3.zero;
        var sg = view.sgGameTrans;
        view.sDeskSpr = Kit.Sprite("sDesk", sg, 0, -2.5f, 8, 3);
        view.sTableSpr = Kit.Sprite("sTable", sg, 0, -2.5f, 6, 2);
        view.sPlateSpr = Kit.Sprite("sPlate", sg, 0, 0.5f, 3, 1);
        Kit.Touchable("CloseBtn", sg, 5.5f, 4);

        view.cakeGameObj = Kit.Obj("CakeGame", sg);
        var cake = view.cakeGameObj.transform;
        // The cake mini-game's drop area starts enabled, unlike the desk targets.
        view.cakePartBc2d = Target("cakePartCollider", cake, -0.18f, 1.2f, 2.5f, 3, true);
        view.cakeGamePs = Kit.Obj("ps", cake).AddComponent<ParticleSystem>();
        // Start positions of the six cake parts, each row x then y.
        float[,] cakeAt = { { -1.59f, -2.33f }, { -0.01f, -2.22f }, { 1.56f, -2.39f }, { -0.19f, -2.04f }, { 1.76f, -2.04f }, { -1.84f, -2.04f } };
        view.cakeGameTransList = new List<Transform>();
        for (int i = 0; i < 6; i++)
        {
            var part = Drag("tcake" + (i + 1), cake, cakeAt[i, 0], cakeAt[i, 1], 0.5f);
            // Parts tcake2 and tcake3 get no d child; parts 4 to 6 start hidden, so only the first
            // three show at first.
            if (i != 1 && i != 2) Kit.Sprite("d", part);
            if (i >= 3) part.gameObject.SetActive(false);
            view.cakeGameTransList.Add(part);
        }
        // Only the first cake part gets the extra up sprite.
        Kit.Sprite("up", view.cakeGameTransList[0]);
        view.cake1Trans = view.cakeGameTransList[0];
        view.cake2Trans = view.cakeGameTransList[1];
        view.cake3Trans = view.cakeGameTransList[2];
        view.cake4Trans = view.cakeGameTransList[3];
        view.cake5Trans = view.cakeGameTransList[4];
        view.cake6Trans = view.cakeGameTransList[5];
        view.cakeGameObj.SetActive(false);

        view.hamburgerGameObj = Kit.Obj("BurgerGame", sg);
        var burger = view.hamburgerGameObj.transform;
        view.burgerPartBc2d = Target("burgerPartCollider", burger, 0, 1, 2.5f, 2, true);
        view.burgerGamePs = Kit.Obj("ps", burger).AddComponent<ParticleSystem>();
        view.burgerTransList = new List<Transform>();
        for (int i = 0; i < 6; i++)
        {
            // x = -1.7 + 1.7 * (i % 3) gives -1.7, 0 and 1.7, so parts 1 and 4, 2 and 5, and 3 and
            // 6 share a spot. Parts 1 to 3 start hidden, leaving parts 4 to 6 shown.
            var part = Drag("burgerTool" + (i + 1), burger, -1.7f + 1.7f * (i % 3), -2, 0.43f);
            if (i < 3) part.gameObject.SetActive(false);
            view.burgerTransList.Add(part);
        }
        view.burger1Trans = view.burgerTransList[0];
        view.burger2Trans = view.burgerTransList[1];
        view.burger3Trans = view.burgerTransList[2];
        view.burger4Trans = view.burgerTransList[3];
        view.burger5Trans = view.burgerTransList[4];
        view.burger6Trans = view.burgerTransList[5];
        view.hamburgerGameObj.SetActive(false);

        view.juicerGameObj = Kit.Obj("JuicerGame", sg);
        var juicer = view.juicerGameObj.transform;
        // Fruits sit in a column under sgjuicer at (-6, 0); holder i+1 is at (-4.5, 2.5 - i),
        // giving y from 2.5 down to -2.5.
        var fruits = Kit.Obj("sgjuicer", Kit.Obj("sjuicerObj", juicer).transform, -6, 0).transform;
        string[] fruitNames = { "appleUse", "RenegadeUse", "oriangeUse", "bananaUse", "StrawBerryUse", "carrotUse" };
        view.juicerTransList = new List<Transform>();
        for (int i = 0; i < 6; i++)
        {
            var fruit = Drag(fruitNames[i], Kit.Obj("sjuicer" + (i + 1), fruits, -4.5f, 2.5f - i).transform, 0, 0);
            // Only the fruits at odd indices (RenegadeUse, bananaUse and carrotUse) get a
            // UIToolIconButton.
            if (i % 2 == 1) fruit.gameObject.AddComponent<UIToolIconButton>();
            view.juicerTransList.Add(fruit);
        }
        // The machine and cup groups both sit at (8, 0) in juicer space. The switch, the machine
        // target, the lid and the jug all start with their colliders off.
        var machine = Kit.Obj("allObj", juicer, 8, 0).transform;
        var machineObj = Kit.Obj("machineObj", machine).transform;
        Kit.Touchable("trunOnOff", machineObj, 1.2f, -0.3f).GetComponent<BoxCollider2D>().enabled = false;
        Target("machineBc2d", machineObj, -0.7f, 1.5f, 1.5f, 1.5f);
        var lid = Drag("machine6SPr", machine, -0.7f, 1.9f, 1, false);
        lid.GetComponent<BoxCollider2D>().enabled = false;
        var top = Kit.Obj("juicerTop", machine).transform;
        Kit.Sprite("juicer1Top", top);
        Kit.Sprite("juicer2Top", top);
        // The top and bottom of the juicer start hidden. The bottom, the jug's gz child and the
        // cup's drink each carry a SpriteMask.
        top.gameObject.SetActive(false);
        var bottom = Kit.Obj("juicerBom", machine).transform;
        bottom.gameObject.AddComponent<SpriteMask>();
        Kit.Sprite("juicer1Bom", bottom);
        bottom.gameObject.SetActive(false);
        var jug = Drag("machine7SPr", Kit.Obj("huObj", machine).transform, -0.7f, -1.5f, 1, false);
        jug.GetComponent<BoxCollider2D>().enabled = false;
        var gz = Kit.Obj("gz", jug);
        gz.AddComponent<SpriteMask>();
        Kit.Sprite("gzSpr", gz.transform);
        Kit.Obj("Pouring", machine).AddComponent<ParticleSystem>();
        Kit.Obj("Pouring2", machine).AddComponent<ParticleSystem>();
        var cup = Kit.Obj("cupObj", juicer, 8, 0).transform;
        Kit.Sprite("cup", cup, 3, -0.5f);
        Kit.Obj("ps", cup).AddComponent<ParticleSystem>();
        // The cup's drop area is the only juicer target that starts enabled.
        Target("huBc2d", cup, 3, 1.5f, 2, 2, true);
        var cupDrink = Kit.Obj("drinkObj", cup, 3, -0.5f);
        cupDrink.AddComponent<SpriteMask>();
        Kit.Sprite("drinkSpr", cupDrink.transform);
        Kit.Obj("sSaveObj", juicer);
        // The colour list starts empty; nothing is added to it here.
        view.srByColorList = new List<SpriteRenderer>();
        view.juicerGameObj.SetActive(false);

        var canvas = Kit.Canvas();
        var ui = Kit.LevelUI<LunchTimeUi>(canvas);
        ui.showBtn = Kit.Button("showBtn", canvas, 0, 0, ui.NoSeeShow).gameObject;
        ui.showBtn.SetActive(false);
        // The finish button comes from the UI built by Kit.LevelUI and starts disabled.
        ui.buttonFinish.enabled = false;
        Kit.Button("btnRight", ui.secSelectTrans, 0, -300, ui.OnRightClick);
        ui.tableIcons = Kit.Icons("tableIcons", canvas, 6, 3, view.OnChangeTableClick);
        ui.plateIcons = Kit.Icons("plateIcons", canvas, 6, 3, view.OnChangePlateClick);
        ui.fruitIcons = Kit.Icons("fruitIcons", canvas, 6, 3, view.OnChangeFruitClick);
        ui.cupCakeIcons = Kit.Icons("cupCakeIcons", canvas, 8, 3, view.OnChangeCupCakeClick);

        var controller = new GameObject("LunchTimeController").AddComponent<LunchTimeController>();
        controller.view = view;
        controller.ui = ui;
    }
}
