/*
 * Drops bubble copies while its SpriteDrag is dragged over any collider in areaList, spacing them
 * at least SPACING apart and stopping at maxCount. New bubbles pop in from zero scale, are
 * recorded in bubbleList for SpriteRemoveBubbleTool to rinse, and raise onBubbleAdded.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class SpriteAddBubbleTool : MonoBehaviour
{
    public List<Collider2D> areaList;
    public GameObject bubble;
    public Transform bubbleParent;
    public int maxCount = 20;
    /// <summary>
    /// Counts every bubble ever added, not those still present, so removals free no room under
    /// maxCount.
    /// </summary>
    public int curCount;
    public UnityEvent onBubbleAdded = new UnityEvent();
    public List<Transform> bubbleList = new List<Transform>();

    const float SPACING = 0.3f;

    SpriteDrag m_drag;
    Vector3 m_lastBubblePos;

    void Start()
    {
        m_drag = GetComponent<SpriteDrag>();
        if (m_drag != null)
        {
            m_drag.OnDragAction += OnDragBubble;
        }
    }

    void OnDestroy()
    {
        if (m_drag != null)
        {
            m_drag.OnDragAction -= OnDragBubble;
        }
    }

    void OnDragBubble(SpriteDrag sd)
    {
        if (curCount >= maxCount || !IsOverArea())
        {
            return;
        }
        Vector3 pos = transform.position;
        // The first bubble skips the spacing test since m_lastBubblePos is not yet set; e.g. 0.2
        // units from the last bubble adds nothing.
        if (curCount > 0 && Vector2.Distance(pos, m_lastBubblePos) < SPACING)
        {
            return;
        }
        m_lastBubblePos = pos;
        GameObject go = bubble != null ? Instantiate(bubble) : new GameObject("bubble");
        go.name = "bubble";
        go.transform.SetParent(bubbleParent);
        // Keeps the bubble's own z so its draw depth is not taken from the tool.
        go.transform.position = new Vector3(pos.x, pos.y, go.transform.position.z);
        go.SetActive(true);
        Vector3 scale = go.transform.localScale;
        go.transform.localScale = Vector3.zero;
        go.transform.DOScale(scale, 0.2f);
        bubbleList.Add(go.transform);
        curCount++;
        onBubbleAdded.Invoke();
    }

    bool IsOverArea()
    {
        if (areaList == null)
        {
            return false;
        }
        Collider2D[] hits = Physics2D.OverlapPointAll(transform.position);
        foreach (Collider2D area in areaList)
        {
            if (area != null && System.Array.IndexOf(hits, area) >= 0)
            {
                return true;
            }
        }
        return false;
    }
}
