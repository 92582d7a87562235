using UnityEngine;
using UnityEngine.UI;

public static class ConfirmPopUp
{
    public static GameObject Build()
    {
        var popup = Kit.UI("ConfirmPopUp", null).gameObject.AddComponent<ConfirmPopUpController>();
        popup.gameObject.AddComponent<Image>();
        popup.messageText = Kit.Text("message", popup.transform, "", 0, 80);
        Kit.Button("btnYes", popup.transform, -120, -100, popup.OnYesClick);
        Kit.Button("btnNo", popup.transform, 120, -100, popup.OnNoClick);
        return popup.gameObject;
    }
}
