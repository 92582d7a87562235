using UnityEngine;
using UnityEngine.UI;

public static class ConfirmPopUpByYes
{
    public static GameObject Build()
    {
        var popup = Kit.UI("ConfirmPopUpByYes", null).gameObject.AddComponent<ConfirmPopUpByYesController>();
        popup.gameObject.AddComponent<Image>();
        popup.messageText = Kit.Text("message", popup.transform, "", 0, 80);
        Kit.Button("btnYes", popup.transform, 0, -100, popup.OnYesClick);
        return popup.gameObject;
    }
}
