/*
 * Builds the home screen: a background, a touchable logo with particles, animators for the home,
 * pen and button, a pen sprite shown through a sprite mask, and a start button that starts hidden.
 * HomeUI sits directly on the canvas and gets shop, sound, privacy and rate-us controls.
 * Everything is handed to a new HomeController, whose UI field is named uiController.
 */
using UnityEngine;
using UnityEngine.UI;

public static class HomePage
{
    public static void Build()
    {
        var view = Kit.View<HomeView>("HomeView");
        view.bgSr = Kit.Sprite("bg", view.transform, 0, 0, 13.66f, 10);
        var logo = Kit.Touchable("LogoObj", view.transform, 0, 2.5f, 6, 2);
        view.logoTrans = logo.transform;
        view.ps = Kit.Obj("ps", logo.transform).AddComponent<ParticleSystem>();
        view.homeAnimator = Kit.Obj("Home", view.transform).AddComponent<Animator>();
        view.penAnimator = Kit.Obj("penAni", view.transform, 0, 0.5f).AddComponent<Animator>();
        // The pen starts hidden, at the same height (0.5) as the pen animator and the mask.
        view.penObj = Kit.Sprite("pen", view.transform, 2, 0.5f).gameObject;
        view.penObj.SetActive(false);
        view.penMask = Kit.Obj("title", view.transform, 0, 0.5f).AddComponent<SpriteMask>();
        view.penMask.maskSize = new Vector2(-8, 2);
        view.btnAnimator = Kit.Obj("btnAni", view.transform, 0, -2).AddComponent<Animator>();
        view.btnObj = Kit.Obj("btnObj", view.transform, 0, -2);
        Kit.Touchable("btnSpr", view.btnObj.transform, 0, 0, 2.5f, 1.2f);
        // The start button's touch area is built inside btnObj, so hiding btnObj hides the touch
        // area too.
        view.btnObj.SetActive(false);

        var canvas = Kit.Canvas();
        var ui = canvas.gameObject.AddComponent<HomeUI>();
        ui.btnShop = Kit.Button("btnShop", canvas, -440, -300, ui.OnClickShop).GetComponent<RectTransform>();
        ui.btnSound = Kit.UI("btnSound", canvas, 440, 330);
        ui.btnSound.gameObject.AddComponent<Image>();
        // The sound control gets an Image and a Toggle, but no listener is attached here.
        ui.btnSound.gameObject.AddComponent<Toggle>();
        ui.btnPrivacy = Kit.Button("btnPrivacy", canvas, 340, 330, ui.ShowPrivacy).GetComponent<RectTransform>();
        ui.btnRateus = Kit.Button("btnRateus", canvas, -440, -190, ui.ShowRateus).GetComponent<RectTransform>();

        var controller = new GameObject("HomeController").AddComponent<HomeController>();
        controller.view = view;
        controller.uiController = ui;
    }
}
