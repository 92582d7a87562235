/*
 * Builds the classroom-cleaning level: replaceable fixtures, each with its own particle effect,
 * two knocked-over chairs, a water puddle, a mop, two bins, eight garbage pieces and a column of
 * tool icons. Everything that is used later starts inert: the mop cannot be dragged, the garbage
 * cannot be dragged and the fallen chairs' colliders are off. The UI gets a confirm button, four
 * icon panels wired to view handlers and a hidden show button, and both are handed to a new
 * CleanClassController.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class CleanClass
{
    public static void Build()
    {
        var view = Kit.View<CleanClassView>("CleanClassView");
        view.bgSpr = Kit.Sprite("bg", view.transform, 0, 0, 13.66f, 10);
        view.deskSpr = Kit.Sprite("bg2", view.transform, 0, 0, 13.66f, 10);

        // Adds a particle child named ps and returns the sprite's transform.
        Transform WithPs(SpriteRenderer sr)
        {
            Kit.Obj("ps", sr.transform).AddComponent<ParticleSystem>();
            return sr.transform;
        }
        view.blackBoardTrans = WithPs(Kit.Sprite("blackBoard", view.transform, 0, 3, 4, 1.6f));
        view.flagTrans = WithPs(Kit.Sprite("flag", view.transform, 4.5f, 3, 1.2f, 1.2f));
        view.desk1 = WithPs(Kit.Sprite("Desk1Spr", view.transform, -4.5f, 0.3f, 2, 1));
        view.desk2 = WithPs(Kit.Sprite("Desk2Spr", view.transform, -1.5f, 0.3f, 2, 1));
        view.desk3 = WithPs(Kit.Sprite("Desk3Spr", view.transform, 1.5f, 0.3f, 2, 1));
        view.desk4 = WithPs(Kit.Sprite("Desk4Spr", view.transform, 4.5f, 0.3f, 2, 1));
        // Chairs line up under the desks at x = ±1.5 and ±4.5, 3 units apart.
        view.chair1 = WithPs(Kit.Sprite("Chair1Spr", view.transform, -4.5f, -0.9f, 1, 1.2f));
        view.chair2 = WithPs(Kit.Sprite("Chair2Spr", view.transform, -1.5f, -0.9f, 1, 1.2f));
        view.chair3 = WithPs(Kit.Sprite("Chair3Spr", view.transform, 1.5f, -0.9f, 1, 1.2f));
        view.chair4 = WithPs(Kit.Sprite("Chair4Spr", view.transform, 4.5f, -0.9f, 1, 1.2f));
        // Chairs 2 and 4 are rotated to look knocked over.
        view.chair2.localEulerAngles = new Vector3(0, 180, 90);
        view.chair4.localEulerAngles = new Vector3(0, 0, 120);
        // Only the fallen chairs get a second particle child, psps, and a collider on the chair
        // itself, which starts disabled.
        BoxCollider2D FallenChair(Transform chair)
        {
            Kit.Obj("psps", chair).AddComponent<ParticleSystem>();
            var box = chair.gameObject.AddComponent<BoxCollider2D>();
            box.enabled = false;
            return box;
        }
        view.chairLeft = FallenChair(view.chair2);
        view.chairRight = FallenChair(view.chair4);

        var water = Kit.Touchable("waterSpr", view.transform, 0.5f, -2.6f, 4, 1.4f);
        view.waterTrans = water.transform;
        view.waterBc2d = water.GetComponent<BoxCollider2D>();
        view.ps = Kit.Obj("ps", water.transform).AddComponent<ParticleSystem>();
        // The mop starts inert: its SpriteDrag and its collider are both disabled. It draws at
        // order 2, above the garbage at order 1.
        var mop = Kit.Touchable("mop", view.transform, 8, -2, 1, 2);
        mop.sortingOrder = 2;
        mop.gameObject.AddComponent<Animator>();
        mop.gameObject.AddComponent<SpriteDrag>().enabled = false;
        view.mobTrans = mop.transform;
        view.mobBc2d = mop.GetComponent<BoxCollider2D>();
        view.mobBc2d.enabled = false;
        view.mobBackSpr = Kit.Blank(1, 2);

        // Makes a bin sprite with a 1.4 by 1.6 collider on a child. The collider's parent is the
        // bin itself, which is how RGCTrans and NRTCTrans are found below.
        BoxCollider2D Bin(string name, float x)
        {
            var bin = Kit.Sprite(name, view.transform, x, -3.45f, 1.4f, 1.6f).transform;
            var box = Kit.Obj(name + "Bc2d", bin).AddComponent<BoxCollider2D>();
            box.size = new Vector2(1.4f, 1.6f);
            return box;
        }
        // x = ±8 is past half of the background width, so both bins start off screen.
        view.RGCBc2d = Bin("RGC", -8);
        view.NRTCBc2d = Bin("NRTC", 8);
        view.RGCTrans = view.RGCBc2d.transform.parent;
        view.NRTCTrans = view.NRTCBc2d.transform.parent;

        view.garbageTrans = Kit.Obj("garbage", view.transform).transform;
        view.garbageTransList = new List<Transform>();
        // Garbage pieces draw at order 1 with dragging off. They are added to garbageTransList in
        // creation order, apple first and milk eighth.
        Transform Garbage(string name, float x, float y)
        {
            var piece = Kit.Touchable(name, view.garbageTrans, x, y, 0.8f, 0.8f);
            piece.sortingOrder = 1;
            piece.gameObject.AddComponent<SpriteDrag>().enabled = false;
            view.garbageTransList.Add(piece.transform);
            return piece.transform;
        }
        view.appleGarbageTrans = Garbage("appleGarbage", -5.5f, -2.2f);
        view.breadGarbageTrans = Garbage("breadGarbage", -4.2f, -3);
        view.bananaGarbageTrans = Garbage("bananaGarbage", -5.6f, -4);
        view.pizzaGarbageTrans = Garbage("pizzaGarbage", -3.8f, -4.4f);
        view.drinkGarbageTrans = Garbage("drinkGarbage", 3.6f, -4.3f);
        view.waterGarbageTrans = Garbage("waterGarbage", 4.4f, -2.6f);
        view.spitballGarbageTrans = Garbage("spitballGarbage", 5.6f, -3.6f);
        view.milkGarbageTrans = Garbage("milkGarbage", 0.2f, -4.4f);

        view.ToolsTrans = Kit.Obj("Tools", view.transform, -1, -5).transform;
        // Tool slots sit at x = -6.6 under Tools, 1.6 units apart in y from 7.4 down to 2.6. Each
        // slot has a hidden RightSpr marker. The returned transform is the touchable icon, not the
        // slot.
        Transform Tool(string name, float y)
        {
            var tool = Kit.Obj(name + "Tool", view.ToolsTrans, -6.6f, y).transform;
            Kit.Sprite("RightSpr", tool, 0.4f, 0.4f, 0.4f, 0.4f).gameObject.SetActive(false);
            return Kit.Touchable(name + "Spr", tool).transform;
        }
        Tool("BlackBoard", 7.4f);
        Tool("Flag", 5.8f);
        var chairTool = Tool("Chair", 4.2f).gameObject.AddComponent<UIToolIconButton>();
        // The clicked object is ignored; any click on the chair icon calls the view's unlock
        // handler.
        chairTool.onClick.AddListener(go => view.OnUnlockChairClick());
        Tool("Desk", 2.6f);

        var canvas = Kit.Canvas();
        var ui = Kit.LevelUI<CleanClassUi>(canvas);
        // The confirm button goes under the UI's secSelectTrans, which Kit.LevelUI supplies.
        Kit.Button("btnRight", ui.secSelectTrans, 0, 300, ui.OnRightClick);
        ui.blackBoardIcons = Kit.Icons("blackBoardIcons", canvas, 6, 4, view.OnChangeBlackBoardClick);
        ui.flagIcons = Kit.Icons("flagIcons", canvas, 6, 4, view.OnChangeFlagClick);
        ui.chairIcons = Kit.Icons("chairIcons", canvas, 6, 4, view.OnChangeChairClick);
        ui.deskIcons = Kit.Icons("deskIcons", canvas, 6, 4, view.OnChangeDeskClick);
        ui.showBtn = Kit.Button("showBtn", canvas, 0, 0, ui.NoSeeShow).gameObject;
        ui.showBtn.SetActive(false);

        var controller = new GameObject("CleanClassController").AddComponent<CleanClassController>();
        controller.view = view;
        controller.ui = ui;
    }
}
