/// <summary>
/// Confirmation pop-up built from the ConfirmPopUp prefab; Show sets the message and stores the
/// callback the Yes or No click fires.
/// </summary>
public class ConfirmPopUpController : PopUpController
{
    public static ConfirmPopUpController CreateAlert()
    {
        return Create<ConfirmPopUpController>("ConfirmPopUp");
    }

    public void Show(string message, System.Action<bool> onResult)
    {
        SetMessage(message);
        m_onResult = onResult;
    }
}
