using UnityEngine;
using UnityEngine.UI;

public static class IapPopUp
{
    public static GameObject Build()
    {
        var popup = Kit.UI("IapPopUp", null);
        popup.gameObject.AddComponent<Image>();
        Kit.Text("title", popup, "Shop", 0, 200);
        return popup.gameObject;
    }
}
