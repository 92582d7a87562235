/// <summary>
/// Spawns the BackMapAlertPop prefab preset to the map question; OnChangeWord(false) switches it to
/// the home question, and Show stores the callback a Yes or No click later receives.
/// </summary>
public class BackMapAlertPopController : PopUpController
{
    const string MAP_WORD = "Back to the map?";
    const string HOME_WORD = "Back to the home page?";

    public static BackMapAlertPopController CreateAlert()
    {
        BackMapAlertPopController alert = Create<BackMapAlertPopController>("BackMapAlertPop");
        alert.OnChangeWord(true);
        return alert;
    }

    public void OnChangeWord(bool isMap)
    {
        SetMessage(isMap ? MAP_WORD : HOME_WORD);
    }

    public void Show(System.Action<bool> onResult)
    {
        m_onResult = onResult;
    }
}
