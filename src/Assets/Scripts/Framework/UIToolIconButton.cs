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
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            Transform iapPu = Instantiate<Transform>(Resources.Load<Transform>("IapPopUp"));
            iapPu.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
            iapPu.localScale = Vector3.one;
            iapPu.localPosition = Vector3.zero;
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
