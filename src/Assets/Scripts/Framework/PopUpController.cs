/*
 * Base for modal pop-ups: Create instantiates a prefab from Resources under the object tagged
 * Canvas, SetMessage fills the optional text, and the Yes/No handlers pass their answer to the
 * stored callback through Close.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopUpController : MonoBehaviour
{
    public Text messageText;

    protected System.Action<bool> m_onResult;

    protected static T Create<T>(string prefabName) where T : PopUpController
    {
        T alert = Instantiate(Resources.Load<T>(prefabName));
        GameObject canvas = GameObject.FindGameObjectWithTag("Canvas");
        if (canvas != null)
        {
            alert.transform.SetParent(canvas.transform);
        }
        alert.transform.localScale = Vector3.one;
        alert.transform.localPosition = Vector3.zero;
        return alert;
    }

    protected void SetMessage(string message)
    {
        if (messageText != null)
        {
            messageText.text = message;
        }
    }

    public void OnYesClick()
    {
        Close(true);
    }

    public void OnNoClick()
    {
        Close(false);
    }

    protected void Close(bool result)
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        // The callback is taken and cleared before Destroy, so a second click before the object is
        // gone finds no callback and fires nothing.
        System.Action<bool> callBack = m_onResult;
        m_onResult = null;
        Destroy(gameObject);
        if (callBack != null)
        {
            callBack(result);
        }
    }
}
