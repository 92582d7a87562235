/*
 * Builds the closing comic: three panels placed off screen at x = -12, 12 and -12, plus a skip
 * button whose object both EndComicManager and the view hold.
 */
using UnityEngine;

public static class EndComic
{
    public static void Build()
    {
        var view = Kit.View<EndComicView>("EndComicView", false);
        view.comicSpr1 = Kit.Sprite("comic1", view.transform, -12, 2.32f, 6, 2);
        view.comicSpr2 = Kit.Sprite("comic2", view.transform, 12, -0.38f, 6, 2);
        view.comicSpr3 = Kit.Sprite("comic3", view.transform, -12, -3.05f, 6, 2);

        var canvas = Kit.Canvas();
        var manager = new GameObject("EndComicManager").AddComponent<EndComicManager>();
        manager.view = view;
        manager.skipBtn = Kit.Button("SkipBtn", canvas, 420, -320, view.OnClickSkip);
        view.skipBtnObj = manager.skipBtn.gameObject;
    }
}
