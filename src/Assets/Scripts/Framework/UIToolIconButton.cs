/*
 * Sprite counterpart of ToolIconButton whose click is called from outside through
 * OnPointerClickByOther: it starts locked and grey unless UnlockManager reports the levels product
 * bought, then invokes onClick or opens the shop.
 */
using UnityEngine;
using UnityEngine.Events;

public class UIToolIconButton : MonoBehaviour
{
    public UnityEvent<GameObject> onClick = new UnityEvent<GameObject>();

    bool m_isLock = true;

    void Start()
    {
        if (UnlockManager.instance.GetSideIconUnlockStatusByUi(this))
        {
            m_isLock = false;
        }
        else if (m_isLock)
        {
            SetColor(Color.gray);
        }
    }

    public void OnPointerClickByOther()
    {
        if (m_isLock)
        {
            ToolIconButton.OpenShop();
            return;
        }
        onClick.Invoke(gameObject);
    }

    public void Unlock()
    {
        m_isLock = false;
        UnGrayIcon();
    }

    public void UnGrayIcon()
    {
        SetColor(Color.white);
    }

    void SetColor(Color color)
    {
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        if (sr != null)
        {
            sr.color = color;
        }
    }
}
