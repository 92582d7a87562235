/*
 * Fires its callbacks on pointer down rather than on click, first playing the sound path from the
 * latest AddListener; with no listeners it does nothing, not even the sound.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIButtonDown : MonoBehaviour, IPointerDownHandler
{
    System.Action m_onDown;
    string m_soundPath = string.Empty;

    public void AddListener(System.Action callback, string soundPath)
    {
        m_onDown += callback;
        m_soundPath = soundPath;
    }

    public void RemoveListener(System.Action callback)
    {
        m_onDown -= callback;
    }

    public void RemoveAllListener()
    {
        m_onDown = null;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (m_onDown == null)
        {
            return;
        }
        if (!string.IsNullOrEmpty(m_soundPath))
        {
            AudioManager.Instance.PlaySoundEffect(m_soundPath);
        }
        m_onDown();
    }
}
