/// <summary>
/// Yes/No confirmation pop-up built from the ConfirmPopUpByYes prefab; Show sets the text and keeps
/// the callback that Close later fires.
/// </summary>
public class ConfirmPopUpByYesController : PopUpController
{
    public static ConfirmPopUpByYesController CreateAlert()
    {
        return Create<ConfirmPopUpByYesController>("ConfirmPopUpByYes");
    }

    public void Show(string message, System.Action<bool> onResult)
    {
        SetMessage(message);
        m_onResult = onResult;
    }
}
