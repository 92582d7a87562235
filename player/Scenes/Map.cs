/*
 * Builds the level-select map scene from code, with no scene asset behind it. A map view gets a
 * background, the role sprite and six level markers placed from a coordinate table. A canvas with
 * a MapUi gets the menu buttons, and most of them start hidden. A MapController is then created
 * and handed both the view and the UI. The controller is added last, so both references are in
 * place before it runs.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Map
{
    public static void Build()
    {
        var view = Kit.View<MapView>("MapView");
        view.bgSpr = Kit.Sprite("bg", view.transform, 0, 0, 13.66f, 10);
        view.RoleTrans = Kit.Sprite("Role", view.transform, -5, -3).transform;
        view.lvTransList = new List<Transform>();
        // Row i holds the x and y of marker i, and the loop bound of 6 matches the six rows. For
        // example, lv1 sits at (-4.5, -2.5) and lv6 at (-2.5, 3).
        float[,] places = { { -4.5f, -2.5f }, { -2, -0.5f }, { 1, -2.5f }, { 3.5f, -0.5f }, { 1.5f, 2.5f }, { -2.5f, 3 } };
        for (int i = 0; i < 6; i++)
        {
            var lv = Kit.Sprite("lv" + (i + 1), view.transform, places[i, 0], places[i, 1], 1.6f, 1.6f).transform;
            var bottom = Kit.Sprite("bottom", lv);
            // Each marker's bb and blue sprites, and its light particle object further down, start
            // hidden.
            Kit.Sprite("bb", bottom.transform).gameObject.SetActive(false);
            Kit.Sprite("blue", bottom.transform).gameObject.SetActive(false);
            Kit.Sprite("num", lv);
            var light = Kit.Obj("lightObj", lv);
            light.AddComponent<ParticleSystem>();
            light.SetActive(false);
            view.lvTransList.Add(lv);
        }

        var canvas = Kit.Canvas();
        var ui = canvas.gameObject.AddComponent<MapUi>();
        ui.btnMenu = Kit.Button("btnMenu", canvas, 440, 320, ui.OnMenuClick).GetComponent<RectTransform>();
        ui.btnShop = Kit.Button("btnShop", canvas, 440, 210, ui.OnShopClick).GetComponent<RectTransform>();
        ui.btnMusic = Kit.Button("btnMusic", canvas, 440, 100, ui.OnMusicClick).GetComponent<RectTransform>();
        // The music-on and music-off buttons share the spot (440, 100) and the same handler.
        ui.btnMusicOff = Kit.Button("btnMusicOff", canvas, 440, 100, ui.OnMusicClick).GetComponent<RectTransform>();
        ui.btnRateus = Kit.Button("btnRateus", canvas, 440, -10, ui.OnRateusClick).GetComponent<RectTransform>();
        ui.btnHome = Kit.Button("btnHome", canvas, 440, -120, ui.OnHomeClick).GetComponent<RectTransform>();
        ui.btnReset = Kit.Button("btnReset", canvas, 440, -230, ui.OnResetClick).GetComponent<RectTransform>();
        ui.btnMoreGame = Kit.Button("btnMoreGame", canvas, 330, 320).GetComponent<RectTransform>();
        // Only btnMenu and btnMoreGame are visible at start, and btnMoreGame is given no click
        // handler.
        foreach (var menuButton in new[] { ui.btnShop, ui.btnMusic, ui.btnMusicOff, ui.btnRateus, ui.btnHome, ui.btnReset })
            menuButton.gameObject.SetActive(false);

        // AddComponent runs Awake at once, so view and ui are still unset there. They are assigned
        // right after, so they can be read from Start onward.
        var controller = new GameObject("MapController").AddComponent<MapController>();
        controller.view = view;
        controller.ui = ui;
    }
}
