using UnityEngine;
using UnityEngine.UI;

public class BackMapAlertPopController : MonoBehaviour
{
    public Text messageText;

    const string MAP_WORD = "Back to the map?";
    const string HOME_WORD = "Back to the home page?";

    System.Action<bool> m_onResult;

    public static BackMapAlertPopController CreateAlert()
    {
        BackMapAlertPopController alert = Instantiate(Resources.Load<BackMapAlertPopController>("BackMapAlertPop"));
        GameObject canvas = GameObject.FindGameObjectWithTag("Canvas");
        if (canvas != null)
        {
            alert.transform.SetParent(canvas.transform);
        }
        alert.transform.localScale = Vector3.one;
        alert.transform.localPosition = Vector3.zero;
        alert.OnChangeWord(true);
        return alert;
    }

    public void OnChangeWord(bool isMap)
    {
        if (messageText != null)
        {
            messageText.text = isMap ? MAP_WORD : HOME_WORD;
        }
    }

    public void Show(System.Action<bool> onResult)
    {
        m_onResult = onResult;
    }

    public void OnYesClick()
    {
        Close(true);
    }

    public void OnNoClick()
    {
        Close(false);
    }

    void Close(bool result)
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        System.Action<bool> callBack = m_onResult;
        m_onResult = null;
        Destroy(gameObject);
        if (callBack != null)
        {
            callBack(result);
        }
    }
}
