/*
 * Wiping with a dragged tool: each drag step over a collider in dirtyList adds the distance moved
 * (capped at MAX_STEP) to that spot's wipe amount, fades its sprite to match, and announces the
 * spot once fully wiped. After any change it sends the mean wipe of all spots as progress through
 * Messenger, on the give or the set event depending on sendGive.
 */
using System.Collections.Generic;
using UnityEngine;

public class WipeTool : MonoBehaviour
{
    public List<Collider2D> dirtyList;
    public string audioPath = "Tools/swab";
    public bool sendGive;
    public bool fadeDirty = true;

    const float WIPE_PER_UNIT = 1f;
    const float MAX_STEP = 0.5f;

    SpriteDrag m_drag;
    float[] m_wiped;
    Vector3 m_lastPos;

    void Start()
    {
        // One wipe amount per dirtyList entry, 0 to 1; the length is fixed here, so entries added
        // after Start are never wiped.
        m_wiped = new float[dirtyList == null ? 0 : dirtyList.Count];
        m_drag = GetComponent<SpriteDrag>();
        if (m_drag != null)
        {
            m_drag.OnBeginDragAction += OnBeginWipe;
            m_drag.OnDragAction += OnWipe;
        }
    }

    void OnDestroy()
    {
        if (m_drag != null)
        {
            m_drag.OnBeginDragAction -= OnBeginWipe;
            m_drag.OnDragAction -= OnWipe;
        }
    }

    void OnBeginWipe(SpriteDrag sd)
    {
        m_lastPos = transform.position;
    }

    void OnWipe(SpriteDrag sd)
    {
        Vector3 pos = transform.position;
        // E.g. a 0.8-unit move in one frame counts as 0.5, so fully wiping a spot always takes at
        // least two steps.
        float step = Mathf.Min(Vector2.Distance(pos, m_lastPos), MAX_STEP);
        m_lastPos = pos;
        if (step <= 0 || m_wiped.Length == 0)
        {
            return;
        }
        Collider2D[] hits = Physics2D.OverlapPointAll(pos);
        bool isChange = false;
        for (int i = 0; i < m_wiped.Length; i++)
        {
            Collider2D dirty = dirtyList[i];
            if (dirty == null || m_wiped[i] >= 1 || System.Array.IndexOf(hits, dirty) < 0)
            {
                continue;
            }
            isChange = true;
            m_wiped[i] = Mathf.Min(1, m_wiped[i] + step * WIPE_PER_UNIT);
            SpriteRenderer sr = dirty.GetComponent<SpriteRenderer>();
            if (fadeDirty && sr != null)
            {
                Color c = sr.color;
                c.a = 1 - m_wiped[i];
                sr.color = c;
            }
            if (m_wiped[i] >= 1)
            {
                // Fires only in the step that reaches 1, since finished spots are skipped above.
                Messenger.DispatchEvent<Transform>("EVENT_UIEVENT_PAINTER_PROGRESS", dirty.transform);
            }
        }
        if (!isChange)
        {
            return;
        }
        float total = 0;
        foreach (float v in m_wiped)
        {
            total += v;
        }
        float progress = total / m_wiped.Length;
        if (sendGive)
        {
            Messenger.DispatchEvent<float>("EVENT_UIEVENT_GIVE_PROGRESS", progress);
        }
        else
        {
            Messenger.DispatchEvent<float, string>("EVENT_UIEVENT_SET_PROGRESS", progress, audioPath);
        }
    }
}
