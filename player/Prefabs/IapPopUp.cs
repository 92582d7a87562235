/*
 * Builds the shop pop-up: a UI panel with an image, a title and a close button wired to the
 * controller's OnNoClick.
 */
using UnityEngine;
using UnityEngine.UI;

public static class IapPopUp
{
    public static GameObject Build()
    {
        var popup = Kit.UI("IapPopUp", null).gameObject.AddComponent<PopUpController>();
        popup.gameObject.AddComponent<Image>();
        Kit.Text("title", popup.transform, "Shop", 0, 200);
        Kit.Button("btnClose", popup.transform, 220, 180, popup.OnNoClick);
        return popup.gameObject;
    }
}
