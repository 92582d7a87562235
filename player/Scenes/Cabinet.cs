/*
 * Builds the cabinet level in code: the view's sprites, drop colliders, draggable tools, two
 * mini-games, the character and the UI. It then hands the view and UI to a new CabinetController.
 * Items that start unavailable are created and then switched off or greyed, so later code only has
 * to enable them. The cabinet, its replacement sprites, the mask and both mini-games start hidden,
 * and the mini-game root starts at zero scale. Local helpers keep repeated setup in one place: Box
 * makes a collider-only object, Drag makes a sprite draggable, Ps adds a particle system and
 * Hidden deactivates an object and returns it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Cabinet
{
    public static void Build()
    {
        var view = Kit.View<CabinetView>("CabinetView");

        // Makes a collider with no sprite, used as a drop or hit area of the given size centred at
        // (x, y) under the parent.
        BoxCollider2D Box(string name, Transform parent, float x, float y, float w, float h)
        {
            var box = Kit.Obj(name, parent, x, y).AddComponent<BoxCollider2D>();
            box.size = new Vector2(w, h);
            return box;
        }
        // Makes a draggable tool: sorting order 33 by default, with dragChangeScale passed to
        // SpriteDrag. Mini-game pieces pass order 45 and a larger scale.
        Transform Drag(SpriteRenderer sr, int order = 33, float scale = 1)
        {
            sr.sortingOrder = order;
            Kit.Box(sr);
            sr.gameObject.AddComponent<SpriteDrag>().dragChangeScale = scale;
            return sr.transform;
        }
        ParticleSystem Ps(string name, Transform parent) { return Kit.Obj(name, parent).AddComponent<ParticleSystem>(); }
        // Returns its argument, so a freshly built sprite can be hidden and stored in one
        // expression.
        T Hidden<T>(T c) where T : Component
        {
            c.gameObject.SetActive(false);
            return c;
        }

        view.bgTrans = Kit.Obj("bgTrans", view.transform).transform;
        view.bgSpr = Kit.Sprite("bg", view.bgTrans, 0, 0, 13.66f, 10);
        // Touch area on the background, 3 by 5 units, centred.
        Kit.Touchable("cabinetBc2d", view.bgTrans, 0, 0, 3, 5);
        view.cabinetSpr = Kit.Sprite("cabinet", view.bgTrans, 0, 0, 4.5f, 6);
        view.cabinetTrans = view.cabinetSpr.transform;
        var cabinet = view.cabinetTrans;
        // The two dirt patches form the list the towel's WipeTool receives below.
        var dirt = new List<Collider2D> { Kit.Box(Kit.Sprite("dirt1", cabinet, -0.6f, 1, 1, 0.5f)), Kit.Box(Kit.Sprite("dirt2", cabinet, 0.6f, 1, 1, 0.5f)) };
        view.dustbinBc2d = Box("dustbinCollider", cabinet, 1.5f, -2.6f, 1.2f, 1.2f);
        view.garbageBc2d = Box("garbageCollider", cabinet, 1.5f, -1.6f, 1.4f, 1.6f);
        // The garbage drop area starts disabled, as do the colliders of the four garbage pieces
        // below.
        view.garbageBc2d.enabled = false;
        view.garbageTransList = new List<Transform>();
        // One row per garbage piece, x then y in cabinet space; row i builds garbage(i+1), so
        // garbage4 sits at (-0.9, -1.3).
        float[,] garbage = { { -1.3f, -0.6f }, { -0.5f, -0.6f }, { 0.3f, -0.6f }, { -0.9f, -1.3f } };
        for (int i = 0; i < 4; i++)
        {
            var g = Drag(Kit.Sprite("garbage" + (i + 1), cabinet, garbage[i, 0], garbage[i, 1], 0.5f, 0.5f));
            g.GetComponent<BoxCollider2D>().enabled = false;
            view.garbageTransList.Add(g);
        }
        // These fields mirror the order of garbageTransList, so both must stay in step if pieces
        // are added.
        view.garbage1Bc2d = view.garbageTransList[0].GetComponent<BoxCollider2D>();
        view.garbage2Bc2d = view.garbageTransList[1].GetComponent<BoxCollider2D>();
        view.garbage3Bc2d = view.garbageTransList[2].GetComponent<BoxCollider2D>();
        view.garbage4Bc2d = view.garbageTransList[3].GetComponent<BoxCollider2D>();
        view.colliderObj = Kit.Obj("colliderObj", cabinet);
        view.clothBc2d = Box("clothCollider", view.colliderObj.transform, 0.15f, 1.75f, 1.2f, 0.6f);
        view.ballBc2d = Box("ballCollider", view.colliderObj.transform, -0.59f, -1.48f, 0.7f, 0.6f);
        view.shoesBc2d = Box("shoesCollider", view.colliderObj.transform, 0.2f, -1.63f, 0.7f, 0.6f);
        view.bookBc2d = Box("bookCollider", view.colliderObj.transform, -0.3f, 0.3f, 1, 0.5f);
        view.scheduleBc2d = Box("scheduleCollider", view.colliderObj.transform, 1.8f, 0.8f, 1, 1.2f);
        // Each replacement sprite sits at the same point as its collider; for example, trueCloth
        // and clothCollider are both at (0.15, 1.75).
        view.trueClothTrans = Hidden(Kit.Sprite("trueCloth", cabinet, 0.15f, 1.75f)).transform;
        view.oldBook = Kit.Sprite("oldBook", cabinet, -0.3f, 0.3f).gameObject;
        view.newBook = Hidden(Kit.Sprite("newBook", cabinet, -0.3f, 0.3f)).gameObject;
        view.newSchedule = Hidden(Kit.Sprite("newSchedule", cabinet, 1.8f, 0.8f)).gameObject;
        view.saveParentTrans = Kit.Obj("saveParent", cabinet).transform;
        view.stickerSaveObj = Kit.Obj("stickers", cabinet);
        view.stickerCloneObj = Hidden(Kit.Sprite("stickerClone", view.transform)).gameObject;
        // The cabinet is hidden only after all its children are built. The children keep their own
        // active flags, so the hidden ones stay hidden when the cabinet is shown.
        Hidden(cabinet);

        view.toolsTrans = Kit.Obj("tools", view.transform, -1, -5).transform;
        // Tool slots share x = -6.6 under tools at (-1, -5) and differ only in y. Each carries a
        // hidden RightSpr marker.
        Transform Slot(string name, float y)
        {
            var slot = Kit.Obj(name, view.toolsTrans, -6.6f, y).transform;
            Hidden(Kit.Sprite("RightSpr", slot, 0.4f, 0.4f, 0.3f, 0.3f));
            return slot;
        }
        // DragTool and ClothTool are shared: cloth, ball, shoes and book all sit in DragTool, and
        // the shirt and pants sit in ClothTool.
        var dragSlot = Slot("DragTool", 5.9f);
        var clothSlot = Slot("ClothTool", 2);
        view.dustbinTrans = Drag(Kit.Sprite("dustbin", Slot("DustbinTool", 8.5f)));
        Kit.Sprite("Dustbin1", view.dustbinTrans);
        Kit.Sprite("Dustbin2", view.dustbinTrans);
        view.towelTrans = Drag(Kit.Sprite("towel", Slot("TowelTool", 7.2f)));
        view.towelTrans.gameObject.AddComponent<WipeTool>().dirtyList = dirt;
        view.clothTrans = Drag(Kit.Sprite("cloth", dragSlot));
        view.ballTrans = Drag(Kit.Sprite("ball", dragSlot));
        view.shoesTrans = Drag(Kit.Sprite("shoes", dragSlot));
        view.bookTrans = Drag(Kit.Sprite("book", dragSlot));
        view.scheduleTrans = Drag(Kit.Sprite("schedule", Slot("ScheduleTool", 4.6f)));
        view.stickerTrans = Drag(Kit.Sprite("sticker", Slot("StickerTool", 3.3f)));
        view.cclothTrans = Drag(Kit.Sprite("ClothSpr", clothSlot));
        view.cpantsTrans = Drag(Kit.Sprite("PantsSpr", clothSlot));
        // Ten tools in a fixed order; any code that indexes this list depends on that order.
        view.useToolsTransList = new List<Transform> { view.dustbinTrans, view.towelTrans, view.clothTrans, view.ballTrans, view.shoesTrans,
            view.bookTrans, view.scheduleTrans, view.stickerTrans, view.cclothTrans, view.cpantsTrans };
        // In each shared slot only the first tool starts shown. Cloth, schedule, sticker and the
        // shirt start greyed out.
        foreach (var t in new[] { view.ballTrans, view.shoesTrans, view.bookTrans, view.cpantsTrans }) Hidden(t);
        foreach (var t in new[] { view.clothTrans, view.scheduleTrans, view.stickerTrans, view.cclothTrans }) t.GetComponent<SpriteRenderer>().color = Color.gray;
        // cloth1 keeps the cloth tool's starting sprite; cloth2 holds a blank one.
        view.cloth1 = view.clothTrans.GetComponent<SpriteRenderer>().sprite;
        view.cloth2 = Kit.Blank();

        // A full-screen touch mask at order 40, hidden at first. Mini-game pieces at order 45 and
        // close buttons at 46 draw above it.
        var mask = Hidden(Kit.Touchable("mask", view.transform, 0, 0, 13.66f, 10));
        mask.sortingOrder = 40;
        view.maskObj = mask.gameObject;
        view.sgTrans = Kit.Obj("sg", view.transform).transform;
        // Zero scale keeps the mini-game root invisible even while its children are active.
        view.sgTrans.localScale = Vector3.zero;
        var game1 = Kit.Obj("Game1", view.sgTrans).transform;
        Kit.Touchable("CloseBtn", game1, 3, 2.5f).sortingOrder = 46;
        view.sgBookBc2d = Box("sgBookCollider", game1, -0.3f, 0.6f, 2.8f, 0.8f);
        view.sgGame1List = new List<Transform>();
        // Start positions of the four book pieces, each row x then y in Game1 space.
        float[,] books = { { -1.41f, -2.17f }, { 0.06f, -2.25f }, { 2.47f, -2.3f }, { 1.32f, -2.16f } };
        for (int i = 0; i < 4; i++) view.sgGame1List.Add(Drag(Kit.Sprite("bk" + (i + 1), game1, books[i, 0], books[i, 1], 0.5f, 0.7f), 45, 2));
        Hidden(game1);
        var game2 = Kit.Obj("Game2", view.sgTrans).transform;
        Kit.Touchable("CloseBtn", game2, 3, 2.5f).sortingOrder = 46;
        view.sgScheduleBc2dList = new List<BoxCollider2D>();
        view.sgGame2List = new List<Transform>();
        // Positions of the five schedule drop slots and the five draggable tags, both x then y in
        // Game2 space. Index i of each array builds sgc(i+1) and tag(i+1).
        float[,] slots = { { -2.05f, 1.66f }, { -1.05f, 1.67f }, { -0.03f, 1.6f }, { 2.05f, 1.68f }, { 1, 1.48f } };
        float[,] tags = { { 1.89f, -0.34f }, { -0.1f, -0.38f }, { -1.89f, -0.41f }, { -0.97f, -1.92f }, { 1.1f, -2.03f } };
        for (int i = 0; i < 5; i++)
        {
            view.sgScheduleBc2dList.Add(Box("sgc" + (i + 1), game2, slots[i, 0], slots[i, 1], 0.9f, 0.5f));
            var tag = Drag(Kit.Sprite("tag" + (i + 1), game2, tags[i, 0], tags[i, 1], 0.8f, 0.4f), 45, 1.2f);
            Ps("ps", tag);
            view.sgGame2List.Add(tag);
        }
        Hidden(game2);

        var alex = Kit.Character("alex");
        view.alexTrans = alex.transform;
        // Passing false keeps the local position (9, -4.5) relative to the view rather than the
        // world.
        view.alexTrans.SetParent(view.transform, false);
        view.alexTrans.localPosition = new Vector3(9, -4.5f, 0);
        view.alexAnimotor = alex.GetComponent<Animator>();
        view.alexBodyPart = Kit.Obj("BodyPart", view.alexTrans).AddComponent<BodyPart>();
        var body = view.alexBodyPart;
        body.armature = alex.GetComponent<Bone2D.Armature>();
        // The worn body parts start hidden and the old ones shown.
        body.body = Hidden(Kit.Sprite("body", body.transform));
        body.armL = Hidden(Kit.Sprite("armL", body.transform));
        body.armR = Hidden(Kit.Sprite("armR", body.transform));
        body.phip = Hidden(Kit.Sprite("phip", body.transform));
        body.oldBody = Kit.Sprite("oldBody", body.transform).gameObject;
        body.oldArmL = Kit.Sprite("oldArmL", body.transform).gameObject;
        body.oldArmR = Kit.Sprite("oldArmR", body.transform).gameObject;
        body.oldHip = Kit.Sprite("oldHip", body.transform).gameObject;
        // The shirt and pants drop areas are children of the character, so they move with it.
        view.cclothBc2d = Box("cclothCollider", view.alexTrans, -1.44f, 4.32f, 1.4f, 1.2f);
        view.cpantsBc2d = Box("cpantsCollider", view.alexTrans, -1.47f, 3.05f, 1.2f, 0.9f);

        view.bookPs = Ps("bookPs", view.transform);
        view.towelPs = Ps("towelPs", view.transform);
        view.stickerPs = Ps("stickerPs", view.transform);
        view.cclothPs = Ps("cclothPs", view.transform);
        view.cPantsPs = Ps("cPantsPs", view.transform);
        view.endPs = Ps("endPs", view.transform);

        var canvas = Kit.Canvas();
        var ui = Kit.LevelUI<CabinetUi>(canvas);
        ui.camObj = Kit.UI("camObj", canvas, 440, 320).gameObject;
        ui.mapObj = Kit.UI("mapObj", canvas, -440, 320).gameObject;
        Kit.Button("RightBtn", ui.secSelectTrans, 0, -300, ui.OnRightClick);
        ui.stickerIcons = Kit.Icons("stickerIcons", canvas, 4, 2, view.OnStickerClick);
        ui.clothIcons = Kit.Icons("clothIcons", canvas, 4, 2, view.ChangeCloth);
        ui.pantsIcons = Kit.Icons("pantsIcons", canvas, 4, 2, view.ChangePants);
        ui.showBtn = Hidden(Kit.Button("showBtn", canvas, 0, 0, ui.NoSeeShow)).gameObject;

        // The controller is created last, so the view and UI it receives are fully built.
        var controller = new GameObject("CabinetController").AddComponent<CabinetController>();
        controller.view = view;
        controller.ui = ui;
    }
}
