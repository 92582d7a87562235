/*
 * Mouse dragging for 2D sprites: a press starts only if this object is topmost under the pointer,
 * pointer movement moves it keeping the grab offset, and release fires the end event and, if
 * releaseAutoBack, tweens it back to where the drag began. Begin, drag, end and tween-back events
 * let tools such as WipeTool hook in.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class SpriteDrag : MonoBehaviour
{
    public enum DragBackEffect
    {
        None,
        TweenPosition
    }

    public event Action<SpriteDrag> OnBeginDragAction;
    public event Action<SpriteDrag> OnDragAction;
    public event Action<SpriteDrag> OnEndDragAction;
    public event Action<SpriteDrag> OnTweenBackAction;

    public bool releaseAutoBack = true;
    public DragBackEffect backEffect = DragBackEffect.TweenPosition;
    public float dragChangeScale = 1f;

    const float BACK_TIME = 0.3f;

    bool m_isPress;
    bool m_isDrag;
    /// <summary>
    /// Set on release and consumed at the start of the next Update, so OnEndDragAction handlers run
    /// before the return tween starts and can disable the object first, which clears this flag in
    /// OnDisable.
    /// </summary>
    bool m_backPending;
    /// <summary>
    /// New presses are refused until this time, the return tween's length plus 0.1 s; -1 means no
    /// return is running.
    /// </summary>
    float m_backEndTime = -1f;
    Vector3 m_offset;
    Vector3 m_lastPointer;
    Vector3 m_homePos;
    Vector3 m_homeScale;

    void Update()
    {
        if (m_backPending)
        {
            m_backPending = false;
            DragBack();
        }
        if (!m_isPress)
        {
            if (Input.GetMouseButtonDown(0) && Time.time > m_backEndTime && SpriteLayerInputManager.GetTopObject(Input.mousePosition) == gameObject)
            {
                m_isPress = true;
                m_isDrag = false;
                m_lastPointer = PointerWorld();
                m_offset = transform.position - m_lastPointer;
            }
            return;
        }
        Vector3 pointer = PointerWorld();
        if (pointer != m_lastPointer)
        {
            m_lastPointer = pointer;
            OnPointerMove(pointer);
        }
        // Also ends the press whenever the button is no longer held, not only in the frame it is
        // released.
        if (Input.GetMouseButtonUp(0) || !Input.GetMouseButton(0))
        {
            OnPointerRelease();
        }
    }

    void OnDisable()
    {
        m_isPress = false;
        m_isDrag = false;
        m_backPending = false;
    }

    Vector3 PointerWorld()
    {
        Vector3 p = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        p.z = 0;
        return p;
    }

    void OnPointerMove(Vector3 pointer)
    {
        if (!m_isDrag)
        {
            m_isDrag = true;
            transform.DOKill();
            // Home is recorded on the first move, not on press, so a click without movement never
            // starts a drag or a return.
            m_homePos = transform.localPosition;
            m_homeScale = transform.localScale;
            transform.localScale = m_homeScale * dragChangeScale;
            if (OnBeginDragAction != null) { OnBeginDragAction(this); }
            // A begin handler may disable the object, whose OnDisable clears m_isDrag; then this
            // first move is dropped.
            if (!m_isDrag)
            {
                return;
            }
        }
        transform.position = new Vector3(pointer.x + m_offset.x, pointer.y + m_offset.y, transform.position.z);
        if (OnDragAction != null) { OnDragAction(this); }
    }

    void OnPointerRelease()
    {
        m_isPress = false;
        if (!m_isDrag)
        {
            return;
        }
        m_isDrag = false;
        if (OnEndDragAction != null) { OnEndDragAction(this); }
        if (releaseAutoBack && isActiveAndEnabled)
        {
            m_backPending = true;
        }
    }

    void DragBack()
    {
        transform.DOKill();
        if (backEffect != DragBackEffect.TweenPosition)
        {
            return;
        }
        m_backEndTime = Time.time + BACK_TIME + 0.1f;
        transform.DOScale(m_homeScale, BACK_TIME);
        transform.DOLocalMove(m_homePos, BACK_TIME).OnComplete(BackOver);
    }

    void BackOver()
    {
        m_backEndTime = -1f;
        if (OnTweenBackAction != null) { OnTweenBackAction(this); }
    }
}
