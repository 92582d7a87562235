/*
 * UI icon that, when clicked while GameManager allows clicks, invokes onClick with itself, or if
 * locked (shown grey) opens the in-app purchase pop-up instead; Unlock clears the lock and the
 * tint.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ToolIconButton : MonoBehaviour, IPointerClickHandler
{
    public bool isLock;
    public UnityEvent<GameObject> onClick = new UnityEvent<GameObject>();

    void Start()
    {
        SetGray(isLock);
    }

    public void Unlock()
    {
        isLock = false;
        SetGray(false);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!GameManager.Instance.canClick)
        {
            return;
        }
        if (isLock)
        {
            OpenShop();
            return;
        }
        onClick.Invoke(gameObject);
    }

    public static void OpenShop()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        Transform iapPu = Instantiate<Transform>(Resources.Load<Transform>("IapPopUp"));
        // Unlike PopUpController.Create, this needs an object tagged Canvas; without one
        // FindGameObjectWithTag returns null and the access throws.
        iapPu.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        iapPu.localScale = Vector3.one;
        iapPu.localPosition = Vector3.zero;
    }

    void SetGray(bool isGray)
    {
        Image icon = GetComponent<Image>();
        if (icon != null)
        {
            icon.color = isGray ? Color.gray : Color.white;
        }
    }
}
