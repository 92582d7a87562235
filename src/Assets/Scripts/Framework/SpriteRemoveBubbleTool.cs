/*
 * Rinses bubbles left by a SpriteAddBubbleTool: on each drag step, bubbles within RADIUS of
 * sprayPoint (or this object) shrink away and leave bubbleList, and onProgress gets the removed
 * share whenever it changes.
 */
using DG.Tweening;
using UnityEngine;

public class SpriteRemoveBubbleTool : MonoBehaviour
{
    public SpriteAddBubbleTool bubbleTool;
    public System.Action<float> onProgress;
    public Transform sprayPoint;

    const float RADIUS = 1f;

    SpriteDrag m_drag;
    float m_progress = -1f;

    void Start()
    {
        m_drag = GetComponent<SpriteDrag>();
        if (m_drag != null)
        {
            m_drag.OnDragAction += OnDragRinse;
        }
    }

    void OnDestroy()
    {
        if (m_drag != null)
        {
            m_drag.OnDragAction -= OnDragRinse;
        }
    }

    void OnDragRinse(SpriteDrag sd)
    {
        if (bubbleTool == null)
        {
            return;
        }
        Vector3 pos = (sprayPoint != null ? sprayPoint : transform).position;
        // Walks backwards so RemoveAt does not shift unvisited entries; bubbles already destroyed
        // are dropped too.
        for (int i = bubbleTool.bubbleList.Count - 1; i >= 0; i--)
        {
            Transform bubble = bubbleTool.bubbleList[i];
            if (bubble == null)
            {
                bubbleTool.bubbleList.RemoveAt(i);
                continue;
            }
            if (Vector2.Distance(bubble.position, pos) <= RADIUS)
            {
                bubbleTool.bubbleList.RemoveAt(i);
                bubble.DOKill();
                bubble.DOScale(Vector3.zero, 0.2f).OnComplete(() => Destroy(bubble.gameObject));
            }
        }
        // Share of all bubbles ever added that are gone: 20 added with 5 left gives 0.75; none
        // added counts as done, 1. m_progress starts at -1 so the first value is always reported.
        float progress = bubbleTool.curCount > 0 ? 1f - (float)bubbleTool.bubbleList.Count / bubbleTool.curCount : 1f;
        if (progress != m_progress)
        {
            m_progress = progress;
            if (onProgress != null)
            {
                onProgress(progress);
            }
        }
    }
}
