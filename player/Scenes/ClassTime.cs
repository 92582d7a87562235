/*
 * Builds the class-time level: a background, animated class and teacher, a hidden tip and eye
 * effect, three life icons and a talk area. The UI gets a timer, a countdown, a hidden progress
 * bar, a pause mask, a play image and a hidden show button. Both are handed to a new
 * ClassTimeController.
 */
using UnityEngine;
using UnityEngine.UI;

public static class ClassTime
{
    public static void Build()
    {
        var view = Kit.View<ClassTimeView>("ClassTimeView");
        view.bgSr = Kit.Sprite("bg", view.transform, 0, 0, 13.66f, 10);
        view.classAnimator = Kit.Obj("class", view.transform).AddComponent<Animator>();
        // x = 8 lies beyond half of the 13.66-unit background width, so the teacher starts off the
        // right edge.
        view.teacherTrans = Kit.Sprite("teacher", view.transform, 8, 1.46f, 2, 3).transform;
        view.teacherAnimator = view.teacherTrans.gameObject.AddComponent<Animator>();
        view.tipTrans = Kit.Sprite("tip", view.transform, 0.25f, 3.4f).transform;
        view.tipTrans.gameObject.SetActive(false);
        view.lightEyesTrans = Kit.Sprite("lightEyes", view.transform, 0.25f, 2.7f).transform;
        view.lightEyesTrans.gameObject.SetActive(false);
        // Three life icons in a row near the top left, 0.7 units apart.
        view.hp1Trans = Kit.Sprite("hp1", view.transform, -6, 4.3f, 0.6f, 0.6f).transform;
        view.hp2Trans = Kit.Sprite("hp2", view.transform, -5.3f, 4.3f, 0.6f, 0.6f).transform;
        view.hp3Trans = Kit.Sprite("hp3", view.transform, -4.6f, 4.3f, 0.6f, 0.6f).transform;
        Kit.Touchable("talkCollider", view.transform, 1.5f, -1.3f, 3, 2);

        var canvas = Kit.Canvas();
        var ui = Kit.LevelUI<ClassTimeUi>(canvas);
        // The timer text starts at "30" and the countdown text starts empty.
        ui.resetTimeText = Kit.Text("resetTime", canvas, "30", 440, 330);
        ui.countDownText = Kit.Text("countDown", canvas, "");
        ui.progressObj = Kit.UI("chatProgress", canvas, 200, 0).gameObject;
        // The progress bar's fill is a child UI element, and the whole bar stays hidden until
        // shown.
        ui.pBar = ui.progressObj.AddComponent<ProgressBar>();
        ui.pBar.bar = Kit.UI("Bar", ui.progressObj.transform);
        ui.progressObj.SetActive(false);
        ui.mask = Kit.UI("pauseMask", canvas);
        ui.mask.gameObject.AddComponent<Image>();
        ui.mask.gameObject.SetActive(false);
        ui.play = Kit.UI("play", canvas);
        ui.play.gameObject.AddComponent<Image>();
        ui.play.gameObject.SetActive(false);
        ui.showBtn = Kit.Button("showBtn", canvas, 0, 0, ui.NoSeeShow).gameObject;
        ui.showBtn.SetActive(false);

        var controller = new GameObject("ClassTimeController").AddComponent<ClassTimeController>();
        controller.view = view;
        controller.ui = ui;
    }
}
