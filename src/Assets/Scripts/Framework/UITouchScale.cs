/*
 * Pressing shrinks the object over 0.1 s to 90% of the scale seen at its first press and releasing
 * tweens it back, so repeated presses never compound the shrink.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class UITouchScale : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    Vector3 m_scale;
    bool m_isSaved;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!m_isSaved)
        {
            m_scale = transform.localScale;
            m_isSaved = true;
        }
        transform.DOScale(m_scale * 0.9f, 0.1f);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!m_isSaved)
        {
            return;
        }
        transform.DOScale(m_scale, 0.1f);
    }
}
