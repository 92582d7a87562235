using UnityEngine;
using UnityEngine.UI;

public static class BackMapAlertPop
{
    public static GameObject Build()
    {
        var popup = Kit.UI("BackMapAlertPop", null).gameObject.AddComponent<BackMapAlertPopController>();
        popup.gameObject.AddComponent<Image>();
        popup.messageText = Kit.Text("message", popup.transform, "", 0, 80);
        Kit.Button("btnYes", popup.transform, -120, -100, popup.OnYesClick);
        Kit.Button("btnNo", popup.transform, 120, -100, popup.OnNoClick);
        return popup.gameObject;
    }
}
