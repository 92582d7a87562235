/*
 * Builds the science-class level entirely from code under a ScienceClassView. A dirty group holds
 * touch spots, layered hair and a face, and a water group holds the experiment props. Two
 * characters get their dialog lines, a tool tray gets draggable tools, a zoomed panel holds four
 * bottle parts, and a canvas carries the level UI. Local helper functions close over root and
 * view, so each piece they make is parented and recorded in the same view. A
 * ScienceClassController is created last and given the view and the UI.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ScienceClass
{
    public static void Build()
    {
        var view = Kit.View<ScienceClassView>("ScienceClassView");
        var root = view.transform;
        view.bgSr = Kit.Sprite("bg", root, 0, 0, 13.66f, 10);
        view.deskSr = Kit.Sprite("desk", root, 0, -3, 13.66f, 4);

        var dirty = Kit.Obj("dirty", root).transform;
        // This list holds only the group transform, not the individual spots.
        view.dirtyList = new List<Transform> { dirty };
        // Each spot is a 1.6 by 1.6 touchable under the dirty group with its own particle child.
        // It returns the BoxCollider2D the touchable carries.
        BoxCollider2D Spot(string name, float x, float y)
        {
            var spot = Kit.Touchable(name, dirty, x, y, 1.6f, 1.6f);
            Kit.Obj("ps", spot.transform).AddComponent<ParticleSystem>();
            return spot.GetComponent<BoxCollider2D>();
        }
        // The spot names do not follow the field numbering, so drityBc2d1 is bdirtySpr3 and
        // drityBc2d5 is bdirtySpr1. Keep the pairs as written when renaming.
        view.drityBc2d1 = Spot("bdirtySpr3", 0.6f, 0.9f);
        view.drityBc2d2 = Spot("bdirtySpr4", 1, 0.9f);
        view.drityBc2d3 = Spot("bdirtySpr5", 0.6f, 0.5f);
        view.drityBc2d4 = Spot("bdirtySpr6", 1, 0.5f);
        view.drityBc2d5 = Spot("bdirtySpr1", 0.8f, 1);
        view.drityBc2d6 = Spot("bdirtySpr2", 0.8f, 0.4f);
        view.drityBc2d7 = Spot("d1Spr", -1.8f, -2);
        view.drityBc2d8 = Spot("d2Spr", -1.4f, -2);
        view.drityBc2d9 = Spot("d3Spr", -1.6f, -1.8f);
        view.drityBc2d10 = Spot("d4Spr", -1.8f, -1.6f);
        view.drityBc2d11 = Spot("d5Spr", -1.4f, -1.6f);
        var hair = Kit.Sprite("hairCollider", dirty, 0.6f, 2.8f, 3, 2.4f);
        // Added to an object that has a sprite, the PolygonCollider2D takes its shape from that
        // sprite's outline, not from a box.
        view.combBc2d = hair.gameObject.AddComponent<PolygonCollider2D>();
        view.hair1Sr = Kit.Sprite("hair1", hair.transform, 0, 0, 3, 2.4f);
        view.hair2Sr = Kit.Sprite("hair2", hair.transform, 0, 0, 3, 2.4f);
        view.hair3Sr = Kit.Sprite("hair3", hair.transform, 0, 0, 3, 2.4f);
        // All three hair layers sit at the same place and size, and the alpha of 0 hides hair2 and
        // hair3. So only hair1 shows until their alpha is raised.
        view.hair2Sr.color = view.hair3Sr.color = new Color(1, 1, 1, 0);
        var face = Kit.Sprite("face", root, 0.8f, 0.7f, 2, 1.8f);
        view.faceBc2d = face.gameObject.AddComponent<PolygonCollider2D>();
        // This hidden bubble is the template given to SpriteAddBubbleTool below, with the face as
        // its parent.
        var bubble = Kit.Sprite("bubble", face.transform, 0, 0, 0.4f, 0.4f).gameObject;
        bubble.SetActive(false);

        view.bangObj = Kit.Obj("bang", root, 0.4f, 0);
        view.bangAnimator = view.bangObj.AddComponent<Animator>();
        view.bangObj.SetActive(false);
        view.waterObj = Kit.Obj("water", root, 0.39f, -3.38f);
        var water = view.waterObj.transform;
        // Greenwater's local (-0.24, 3.38) offsets water's (0.39, -3.38). With unit scales, the
        // slots end up at (0.15, 0) relative to root.
        var slots = Kit.Obj("slots", Kit.Obj("greenwater", water, -0.24f, 3.38f).transform).transform;
        var green = Kit.Obj("green", slots);
        Kit.Sprite("green", green.transform, 0, 0, 1.2f, 1.2f);
        view.colorSr = Kit.Sprite("ColorObj", green.transform, 0, 0, 1.2f, 1.2f);
        view.sm = view.colorSr.gameObject.AddComponent<SpriteMask>();
        view.sm.maskSize = new Vector2(1.2f, -2.5f);
        // The colour sprite and its SpriteMask start hidden, and so does the green group that
        // contains them.
        view.colorSr.gameObject.SetActive(false);
        green.SetActive(false);
        // The i - 2 offset puts cup1, cup2 and cup3 at x = -1, 0 and 1 under the slots, and all
        // three start hidden.
        for (int i = 1; i <= 3; i++) Kit.Sprite("cup" + i, slots, i - 2, -1, 0.6f, 0.8f).gameObject.SetActive(false);
        view.fireObj = Kit.Sprite("fire", water, -0.24f, 1.6f, 0.8f, 0.8f).gameObject;
        view.cupObj = Kit.Sprite("cup", water, -0.24f, 3.38f, 1.2f, 1.2f).gameObject;
        view.cupObj.SetActive(false);
        view.bangObjList = new List<GameObject> { Kit.Sprite("boil", water, -0.24f, 3.8f).gameObject };
        view.bottleBc2d = Kit.Touchable("BottleCollider", water, -0.24f, 3.38f, 1.2f, 1.2f).GetComponent<BoxCollider2D>();
        // The chained assignment makes powderBc2d and beakerBc2d refer to one and the same
        // collider.
        view.powderBc2d = view.beakerBc2d = Kit.Touchable("powerCollider", water, -0.24f, 4.38f, 1.2f, 0.8f).GetComponent<BoxCollider2D>();
        view.mathchBc2d = Kit.Touchable("matchCollider", water, -0.24f, 1.88f, 1.2f, 1).GetComponent<BoxCollider2D>();
        view.scaleObj = Kit.Sprite("scaleObj", water, -0.24f, 3.38f).gameObject;
        view.lPs = Kit.Obj("lPs", water, 0.2f, 4.4f).AddComponent<ParticleSystem>();
        view.wPs = Kit.Obj("wPs", water, 0.2f, 4.2f).AddComponent<ParticleSystem>();
        view.fmObj1 = Kit.Sprite("fm1", water, -0.4f, 3.2f, 0.4f, 0.3f).gameObject;
        view.fmObj2 = Kit.Sprite("fm2", water, -0.1f, 3.2f, 0.4f, 0.3f).gameObject;
        view.fmObj1.SetActive(false);
        view.fmObj2.SetActive(false);

        // Parents the character under root while keeping its local transform, then places it at
        // (x, y). It adds a Dialog object three units up, scaled to zero so it stays invisible
        // until scaled up. It appends one mesh per text, named T1 to Tn, to the given list in
        // argument order.
        GameObject Character(string name, float x, float y, List<Transform> lines, out Transform dialog, params string[] texts)
        {
            var who = Kit.Character(name);
            who.transform.SetParent(root, false);
            who.transform.localPosition = new Vector3(x, y, 0);
            dialog = Kit.Obj("Dialog", who.transform, 0, 3).transform;
            dialog.localScale = Vector3.zero;
            for (int i = 0; i < texts.Length; i++) lines.Add(Kit.Mesh("T" + (i + 1), dialog, texts[i]).transform);
            return who;
        }
        view.alexDialogTransList = new List<Transform>();
        view.AlexObj = Character("Alex", 10, -0.68f, view.alexDialogTransList, out view.alexDialogTrans,
            "Pretty funny, isn't it?", "Wohoo. I did it!", "It's a miracle!", "I'll take it as a compliment.");
        view.alexAnimator = view.AlexObj.GetComponent<Animator>();
        // These indexes depend on the four texts passed above. Fewer texts would make the list
        // access throw.
        view.alexT1 = view.alexDialogTransList[0];
        view.alexT2 = view.alexDialogTransList[1];
        view.alexT3 = view.alexDialogTransList[2];
        view.alexT4 = view.alexDialogTransList[3];
        view.smithDialogTransList = new List<Transform>();
        view.SmithObj = Character("Smith", -8, -4.43f, view.smithDialogTransList, out view.smithDialogTrans,
            "What! You again Alex!! Look what you did!", "Clean it up! Now!", "Not bad.");
        view.smithAnimator = view.SmithObj.GetComponent<Animator>();
        // Smith gets three texts, so only indexes 0 to 2 exist.
        view.smithT1 = view.smithDialogTransList[0];
        view.smithT2 = view.smithDialogTransList[1];
        view.smithT3 = view.smithDialogTransList[2];

        view.toolsTrans = Kit.Obj("tools", root, 0.68f, -8).transform;
        // A tray slot at (x, 1) under the tools transform, holding a small hidden RightSpr marker.
        Transform Slot(string name, float x)
        {
            var slot = Kit.Obj(name, view.toolsTrans, x, 1).transform;
            Kit.Sprite("RightSpr", slot, 0.3f, -0.3f, 0.3f, 0.3f).gameObject.SetActive(false);
            return slot;
        }
        // A draggable touchable of size by size, shrunk by scale. For example, the towel's 2 × 0.4
        // spans 0.8 units if its parents have unit scale.
        Transform Tool(string name, Transform slot, float scale, float size)
        {
            var tool = Kit.Touchable(name, slot, 0, 0, size, size).transform;
            tool.gameObject.AddComponent<SpriteDrag>();
            tool.localScale = Vector3.one * scale;
            return tool;
        }
        // Collider and part sprites are sized 0.8 / scale before the object is scaled by scale, so
        // the net size is always 0.8. For the beaker, 0.8 / 0.25 = 3.2, and 3.2 × 0.25 = 0.8.
        Transform Holder(string name, Transform slot, float scale, params string[] parts)
        {
            var tool = Kit.Obj(name, slot).transform;
            tool.gameObject.AddComponent<BoxCollider2D>().size = Vector2.one * 0.8f / scale;
            tool.gameObject.AddComponent<SpriteDrag>();
            foreach (var part in parts) Kit.Sprite(part, tool, 0, 0, 0.8f / scale, 0.8f / scale).color = Color.gray;
            tool.localScale = Vector3.one * scale;
            return tool;
        }
        view.towerTrans = Tool("TowerSpr", Slot("TowerTool", -4.5f), 0.4f, 2);
        view.combTrans = Tool("CombSpr", Slot("CombTool", -3), 0.25f, 3);
        var soapTool = Slot("SoapTool", -1.5f);
        view.soapTrans = Tool("SoapSpr", soapTool, 0.5f, 1.6f);
        // The soap both wipes and adds bubbles, and both tools use the face collider as their only
        // area.
        var wipe = view.soapTrans.gameObject.AddComponent<WipeTool>();
        wipe.dirtyList = new List<Collider2D> { view.faceBc2d };
        wipe.sendGive = true;
        wipe.fadeDirty = false;
        var bubbles = view.soapTrans.gameObject.AddComponent<SpriteAddBubbleTool>();
        bubbles.areaList = new List<Collider2D> { view.faceBc2d };
        bubbles.bubble = bubble;
        bubbles.bubbleParent = face.transform;
        // view.BubblProgressPart2 is subscribed to every bubble the soap adds.
        bubbles.onBubbleAdded.AddListener(view.BubblProgressPart2);
        view.soapTrans.gameObject.AddComponent<UIToolIconButton>().onClick.AddListener(view.OnUnlockSoapClick);
        // The sprinkler shares the soap's slot and starts hidden. Its 180-degree turn about Y
        // mirrors it horizontally.
        view.sprinklerTrans = Tool("SprinklerSpr", soapTool, 0.5f, 1.6f);
        view.sprinklerTrans.gameObject.AddComponent<SpriteRemoveBubbleTool>();
        view.sprinklerTrans.localEulerAngles = new Vector3(0, 180, 0);
        Kit.Sprite("gzSpr", view.sprinklerTrans, 1.2f, 0, 1, 0.4f).gameObject.SetActive(false);
        view.sprinklerTrans.gameObject.SetActive(false);
        view.bottleTrans = Tool("BottleSpr", Slot("BottleTool", 0), 0.25f, 3);
        view.bottleTrans.GetComponent<SpriteRenderer>().color = Color.gray;
        var powderTool = Slot("PowderTool", 1.5f);
        // The powder and the beaker share one slot, and the beaker starts hidden.
        view.powderTrans = Holder("PowderSpr", powderTool, 0.5f, "powder1Spr", "powder2Spr");
        view.beakerTrans = Holder("BeakerSpr", powderTool, 0.25f, "Beaker1Spr", "Beaker2Spr", "Beaker3Spr");
        view.beakerTrans.gameObject.SetActive(false);
        view.matchTrans = Tool("MatchSpr", Slot("MatchTool", 3), 0.2f, 4);
        view.matchTrans.GetComponent<SpriteRenderer>().color = Color.gray;
        var flame = Kit.Obj("ps", view.matchTrans, 0, 1.6f);
        flame.AddComponent<Particle2DSystem>();
        flame.SetActive(false);
        view.toolsTransList = new List<Transform> { view.towerTrans, view.combTrans, view.soapTrans, view.sprinklerTrans, view.bottleTrans, view.powderTrans, view.beakerTrans, view.matchTrans };
        view.spr1 = Kit.Blank();
        view.spr2 = Kit.Blank();
        view.spr3 = Kit.Blank();
        // Find looks these parts up by the names passed to Holder above. Renaming a part there
        // makes Find return null, and GetComponent would then throw.
        view.oldSpr1 = view.powderTrans.Find("powder1Spr").GetComponent<SpriteRenderer>().sprite;
        view.oldSpr2 = view.powderTrans.Find("powder2Spr").GetComponent<SpriteRenderer>().sprite;
        view.oldSpr3 = view.beakerTrans.Find("Beaker2Spr").GetComponent<SpriteRenderer>().sprite;
        view.saveTrans = Kit.Obj("save", root).transform;

        // The full-screen mask starts hidden, and the zero scale keeps the whole sg panel
        // invisible until it is scaled up.
        view.sgMaskTrans = Kit.Sprite("sgMask", root, 0, 0, 13.66f, 10).transform;
        view.sgMaskTrans.gameObject.SetActive(false);
        view.sgTrans = Kit.Obj("sg", root).transform;
        view.sgTrans.localScale = Vector3.zero;
        view.bgSgSr = Kit.Sprite("bgSg", view.sgTrans, 0, 0, 9, 7);
        view.deskSgSr = Kit.Sprite("deskSg", view.sgTrans, 0, -2.5f, 9, 2);
        view.sgBc2d = Kit.Touchable("bottole", view.sgTrans, -0.2f, 1, 1.6f, 2.4f).GetComponent<BoxCollider2D>();
        // Bottle parts sit in a row at y = -2 at half scale, each tilted about Z by angle degrees.
        Transform Part(int n, float x, float angle)
        {
            var part = Kit.Touchable("bottleSpr" + n, view.sgTrans, x, -2, 1.6f, 2).transform;
            part.gameObject.AddComponent<SpriteDrag>();
            part.localScale = Vector3.one * 0.5f;
            part.localEulerAngles = new Vector3(0, 0, angle);
            return part;
        }
        view.bottle1Trans = Part(1, -1.96f, -20);
        view.bottle2Trans = Part(2, -0.78f, 0);
        view.bottle3Trans = Part(3, 0.31f, -45);
        view.bottle4Trans = Part(4, 1.59f, -45);
        view.bottleSgTransList = new List<Transform> { view.bottle1Trans, view.bottle2Trans, view.bottle3Trans, view.bottle4Trans };
        // The close button is not stored in any field.
        Kit.Touchable("CloseBtn", view.sgTrans, 4, 3, 0.8f, 0.8f);
        view.psByBottle = Kit.Obj("ps", view.sgTrans, -0.2f, 1).AddComponent<ParticleSystem>();

        var canvas = Kit.Canvas();
        var ui = Kit.LevelUI<ScienveClassUi>(canvas);
        // The show button sits on the canvas, calls view.NoSeeShow and starts hidden.
        view.showBtn = Kit.Button("showBtn", canvas, 0, 0, view.NoSeeShow).gameObject;
        view.showBtn.SetActive(false);

        // As with any AddComponent, Awake runs before view and ui are assigned on the next lines.
        var controller = new GameObject("ScienceClassController").AddComponent<ScienceClassController>();
        controller.view = view;
        controller.ui = ui;
    }
}
