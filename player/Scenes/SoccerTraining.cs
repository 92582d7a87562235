/*
 * Builds the two-part soccer training level from code. An oldScene holds the pitch background, an
 * animated net, a ball holder, a ball clone and Alex with an animator. A newScene holds Alex's
 * body built by AlexLv6, the grooming and healing touch spots, the dirt colliders and a column of
 * draggable tools. Only the first part is visible at start, because newScene is hidden once
 * everything is built. The canvas adds score and time texts, a countdown, a pause mask, clothing
 * icon rows and buttons. A SoccerTrainingController receives the view and the UI.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class SoccerTraining
{
    public static void Build()
    {
        var view = Kit.View<SoccerTrainingView>("SoccerTrainingView");
        var old = Kit.Obj("oldScene", view.transform);
        view.oldScene = old;
        view.lv6Part1Sr = Kit.Sprite("bg1", old.transform, 0, 0, 13.66f, 10);
        view.netAnimator = Kit.Sprite("net", old.transform, 0.1f, 1.1f, 3, 1.5f).gameObject.AddComponent<Animator>();
        view.ballSaveTrans = Kit.Obj("balls", old.transform).transform;
        // The background is 13.66 wide around x = 0 and spans about ±6.83, so x = 20 places the
        // ball clone off screen.
        view.ballCloneTrans = Kit.Sprite("ball", old.transform, 20, 0).transform;
        view.alexLv6Trans = Kit.Sprite("AlexPlayer", old.transform, -9, -3.68f, 1.5f, 3).transform;
        view.alexByBallAnimator = view.alexLv6Trans.gameObject.AddComponent<Animator>();

        var part2 = Kit.Obj("newScene", view.transform).transform;
        view.newScene = part2.gameObject;
        view.lv6Part2Sr = Kit.Sprite("bg2", part2, 0, 0, 13.66f, 10);
        var boy = Kit.Obj("AlexBoy", part2, 0.3f, 0).transform;
        // AlexLv6.Build supplies Alex's body, and the BodyPart and Animator are read from it after
        // it is parented under AlexBoy.
        var alex = AlexLv6.Build();
        alex.transform.SetParent(boy, false);
        view.alexBodyPart = alex.GetComponent<BodyPart>();
        view.alexAnimotor = alex.GetComponent<Animator>();
        view.cclothPs = Kit.Obj("clothPs", part2, 0.5f, 0.3f).AddComponent<ParticleSystem>();
        view.cPantsPs = Kit.Obj("pantsPs", part2, 0.5f, -1.5f).AddComponent<ParticleSystem>();

        // A 1.2 by 1.2 sprite under part2 that starts fully transparent.
        SpriteRenderer Faded(string name, float x, float y)
        {
            var sr = Kit.Sprite(name, part2, x, y, 1.2f, 1.2f);
            sr.color = new Color(1, 1, 1, 0);
            return sr;
        }
        BoxCollider2D Spot(string name, float x, float y, float width = 0.8f, float height = 0.8f)
        {
            return Kit.Touchable(name, part2, x, y, width, height).GetComponent<BoxCollider2D>();
        }
        view.hair1Sr = Kit.Sprite("hair1", part2, 0.2f, 3.8f, 3, 1.2f);
        view.hair2Sr = Faded("hair2", 0.2f, 3.8f);
        view.hair3Sr = Faded("hair3", 0.2f, 3.8f);
        view.combBc2d = Spot("combBc2d", 0.2f, 3.8f, 3, 1.2f);
        // Each heal sprite shares its position with the matching hurt collider below, for example
        // heal1 and hurt1 at (-0.4, -1.86).
        view.hurt1Sr = Faded("heal1", -0.4f, -1.86f);
        view.hurt2Sr = Faded("heal2", 0.3f, 2.9f);
        view.hurt3Sr = Faded("heal3", 0.6f, 2);
        view.spiritbulbBc2d1 = Spot("hurt1", -0.4f, -1.86f, 1.2f, 1.2f);
        view.spiritbulbBc2d2 = Spot("hurt2", 0.3f, 2.9f, 1.2f, 1.2f);
        view.spiritbulbBc2d3 = Spot("hurt3", 0.6f, 2, 1.2f, 1.2f);
        view.grassBc2d1 = Spot("grass1", -0.7f, 3.47f);
        view.grassBc2d2 = Spot("grass2", -0.7f, 1.2f);
        view.grassBc2d3 = Spot("grass3", 0.9f, -0.9f);
        // These three dirt colliders are kept only by the towel's WipeTool, not by the view.
        var dirty = new List<Collider2D> { Spot("dirty1", -0.7f, 0), Spot("dirty2", -0.7f, -1.3f), Spot("dirty3", 1.2f, 1) };
        view.iceBc2d = Spot("big1", 0.8f, -1.9f);
        view.hurtspr = Kit.Blank(0.8f, 0.8f);
        view.clothBc2d = Spot("clothBc2d", 0.5f, 0.3f, 2, 2);
        view.pantsBc2d = Spot("pantsBc2d", 0.5f, -1.5f, 2, 1.2f);
        view.garbageTrans = Kit.Sprite("garbage", part2, 8, -2.5f, 1.5f, 1.5f).transform;
        // The garbage collider sits 0.3 above its sprite and starts hidden.
        view.garbageBc2d = Kit.Touchable("garbageCollider", view.garbageTrans, 0, 0.3f, 1.5f, 1.5f).GetComponent<BoxCollider2D>();
        view.garbageBc2d.gameObject.SetActive(false);
        view.saveTrans = Kit.Obj("saveTrans", part2).transform;

        view.toolsTrans = Kit.Obj("tools", part2, -1, -5).transform;
        // Tool slots form a column at x = -6.6 inside the tools object at (-1, -5). With unit
        // scales, the towel slot at y = 9 lands at (-7.6, 4) in part2, and each later tool is 1.5
        // lower.
        Transform Tool(string slot, string name, float y, float size, float scale)
        {
            var home = Kit.Obj(slot, view.toolsTrans, -6.6f, y).transform;
            Kit.Sprite("RightSpr", home, 0.4f, -0.4f, 0.4f, 0.4f).gameObject.SetActive(false);
            var tool = Kit.Touchable(name, home, 0, 0, size, size).transform;
            tool.localScale = Vector3.one * scale;
            tool.gameObject.AddComponent<SpriteDrag>();
            return tool;
        }
        view.towerTrans = Tool("TowerTool", "TowerSpr", 9, 2.5f, 0.4f);
        view.towerTrans.gameObject.AddComponent<WipeTool>().dirtyList = dirty;
        view.combTrans = Tool("CombTool", "CombSpr", 7.5f, 4, 0.25f);
        view.spiritbulbTrans = Tool("SpiritbulbTool", "SpiritbulbSpr", 6, 0.67f, 1.5f);
        view.spiritbulbTrans.gameObject.AddComponent<UIToolIconButton>().onClick.AddListener(view.OnUnlockSpiritbulbClick);
        view.tweezersTrans = Tool("TweezersTool", "TweezersSpr", 4.5f, 6.67f, 0.15f);
        Kit.Sprite("t1", Kit.Obj("tobj1", view.tweezersTrans).transform);
        Kit.Sprite("t2", Kit.Obj("tobj2", view.tweezersTrans).transform);
        Kit.Obj("middleObj", view.tweezersTrans);
        view.iceBagTrans = Tool("IceBagTool", "IceBagSpr", 3, 4, 0.25f);
        var smoke = Kit.Obj("Smoke", view.iceBagTrans);
        smoke.AddComponent<ParticleSystem>();
        smoke.SetActive(false);
        view.clothTrans = Tool("ClothTool", "ClothSpr", 1.5f, 1, 1);
        view.clothTrans.GetComponent<SpriteRenderer>().color = Color.gray;
        // The pants tool shares the cloth tool's slot, is draggable and starts hidden.
        view.pantsTrans = Kit.Touchable("PantsSpr", view.clothTrans.parent).transform;
        view.pantsTrans.gameObject.AddComponent<SpriteDrag>();
        view.pantsTrans.gameObject.SetActive(false);
        view.toolsTransList = new List<Transform> { view.towerTrans, view.combTrans, view.spiritbulbTrans, view.tweezersTrans, view.iceBagTrans, view.clothTrans, view.pantsTrans };
        Transform Arrow(string name)
        {
            var arrow = Kit.Sprite(name, view.transform).gameObject;
            arrow.SetActive(false);
            return arrow.transform;
        }
        view.arrowP2_1 = Arrow("arrow1");
        view.arrowP2_2 = Arrow("arrow2");
        view.arrowP2_3 = Arrow("arrow3");
        view.whiteBg = Kit.Sprite("whiteBg", view.transform, 0, 0, 13.66f, 10);
        view.whiteBg.gameObject.SetActive(false);
        // Hiding newScene only after it is fully built leaves the old scene as the only visible
        // part at start.
        part2.gameObject.SetActive(false);

        var canvas = Kit.Canvas();
        var ui = Kit.LevelUI<SoccerTrainingUi>(canvas);
        // The texts start at a score of "0" and a time of "30".
        ui.scoreText = Kit.Text("scoreText", canvas, "0", -400, 330);
        ui.resetTimeText = Kit.Text("timeText", canvas, "30", 400, 330);
        view.socreObj = ui.scoreText.gameObject;
        view.timeObj = ui.resetTimeText.gameObject;
        ui.countDownText = Kit.Text("countDown", canvas, "");
        ui.mask = Kit.UI("pauseMask", canvas);
        ui.mask.gameObject.AddComponent<Image>();
        ui.mask.gameObject.SetActive(false);
        ui.play = Kit.Button("play", canvas, 0, 0).transform;
        ui.play.gameObject.SetActive(false);
        ui.showBtn = Kit.Button("showBtn", canvas, 0, 0, ui.NoSeeShow).gameObject;
        ui.showBtn.SetActive(false);
        ui.clothIcons = Kit.Icons("clothIcons", canvas, 4, 2, view.ChangeCloth);
        ui.pantsIcons = Kit.Icons("pantsIcons", canvas, 4, 2, view.ChangePants);
        // This button is parented to ui.secSelectTrans, so it relies on LevelUI having set that
        // field.
        Kit.Button("RightBtn", ui.secSelectTrans, 0, -330, ui.OnRightClick);

        var controller = new GameObject("SoccerTrainingController").AddComponent<SoccerTrainingController>();
        controller.view = view;
        controller.ui = ui;
    }
}
