using UnityEngine;
using UnityEngine.UI;

public class ConfirmPopUpByYesController : MonoBehaviour
{
    public Text messageText;

    System.Action<bool> m_onResult;

    public static ConfirmPopUpByYesController CreateAlert()
    {
        ConfirmPopUpByYesController alert = Instantiate(Resources.Load<ConfirmPopUpByYesController>("ConfirmPopUpByYes"));
        GameObject canvas = GameObject.FindGameObjectWithTag("Canvas");
        if (canvas != null)
        {
            alert.transform.SetParent(canvas.transform);
        }
        alert.transform.localScale = Vector3.one;
        alert.transform.localPosition = Vector3.zero;
        return alert;
    }

    public void Show(string message, System.Action<bool> onResult)
    {
        if (messageText != null)
        {
            messageText.text = message;
        }
        m_onResult = onResult;
    }

    public void OnYesClick()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        System.Action<bool> callBack = m_onResult;
        m_onResult = null;
        Destroy(gameObject);
        if (callBack != null)
        {
            callBack(true);
        }
    }
}
