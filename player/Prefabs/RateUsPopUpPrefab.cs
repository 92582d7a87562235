/*
 * Builds the rate-us pop-up: a UI panel with an image, a title, a rate button and a close button,
 * each wired to RateUsPopUp handlers.
 */
using UnityEngine;
using UnityEngine.UI;

public static class RateUsPopUpPrefab
{
    public static GameObject Build()
    {
        var popup = Kit.UI("RateUsPopUp", null).gameObject.AddComponent<RateUsPopUp>();
        popup.gameObject.AddComponent<Image>();
        Kit.Text("title", popup.transform, "Do you like the game? Rate us!", 0, 120);
        Kit.Button("btnRate", popup.transform, 0, -80, popup.OnRateClick);
        Kit.Button("btnClose", popup.transform, 220, 180, popup.OnCloseClick);
        return popup.gameObject;
    }
}
