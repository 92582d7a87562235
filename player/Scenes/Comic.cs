/*
 * Builds the opening comic: three panels placed off screen, a hidden mask, Alex below the view
 * with a zero-scale speech bubble, and a skip button. ComicManager and the view share that skip
 * button.
 */
using UnityEngine;
using UnityEngine.UI;

public static class Comic
{
    public static void Build()
    {
        var view = Kit.View<ComicView>("ComicView", false);
        // Panels alternate between x = -12 and x = 12, outside the 13.66-unit view width, and Alex
        // starts at y = -16, below it.
        view.comicSpr1 = Kit.Sprite("comic1", view.transform, -12, 2.32f, 6, 2);
        view.comicSpr2 = Kit.Sprite("comic2", view.transform, 12, 0.23f, 6, 2);
        view.comicSpr3 = Kit.Sprite("comic3", view.transform, -12, -2.92f, 6, 2);
        view.maskObj = Kit.Sprite("mask", view.transform, 0, 0, 13.66f, 10).gameObject;
        view.maskObj.SetActive(false);
        view.AlexObj = Kit.Obj("Alex", view.transform, 1.5f, -16);
        view.alexAni = view.AlexObj.AddComponent<Animator>();
        view.dialogTrans = Kit.Mesh("Dialog", view.AlexObj.transform, "Let's go to school!", 0, 4).transform;
        view.dialogTrans.localScale = Vector3.zero;

        var canvas = Kit.Canvas();
        var manager = new GameObject("ComicManager").AddComponent<ComicManager>();
        manager.view = view;
        manager.skipBtn = Kit.Button("SkipBtn", canvas, 420, -320, view.OnClickSkip);
        view.skipBtnObj = manager.skipBtn.gameObject;
    }
}
