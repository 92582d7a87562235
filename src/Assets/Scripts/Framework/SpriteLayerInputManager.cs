/*
 * Turns mouse input over 2D colliders into OnDown, OnUp and OnClick messages sent to receiver (or
 * this object), each with a TouchEvent naming the pressed object and the one under the pointer.
 * GetTopObject, also used by SpriteDrag, picks the hit with the highest sorting order, smallest z
 * breaking ties.
 */
using UnityEngine;

public class SpriteLayerInputManager : MonoBehaviour
{
    public class TouchEvent
    {
        public GameObject pressObject;
        public GameObject pointerOnObject;
    }

    public GameObject receiver;

    GameObject m_pressObject;
    bool m_isPress;

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            m_isPress = true;
            m_pressObject = GetTopObject(Input.mousePosition);
            if (m_pressObject != null)
            {
                Send("OnDown", m_pressObject, m_pressObject);
            }
        }
        if (m_isPress && Input.GetMouseButtonUp(0))
        {
            m_isPress = false;
            GameObject pressObj = m_pressObject != null ? m_pressObject : null;
            GameObject onObj = GetTopObject(Input.mousePosition);
            m_pressObject = null;
            // OnUp is sent even when neither object exists; OnClick only when press and release
            // land on the same object.
            Send("OnUp", pressObj, onObj);
            if (pressObj != null && pressObj == onObj)
            {
                Send("OnClick", pressObj, onObj);
            }
        }
    }

    void Send(string message, GameObject pressObj, GameObject onObj)
    {
        TouchEvent evt = new TouchEvent();
        evt.pressObject = pressObj;
        evt.pointerOnObject = onObj;
        GameObject target = receiver != null ? receiver : gameObject;
        // SendMessage with default options makes Unity log an error when no component on the
        // target has the method.
        target.SendMessage(message, evt);
    }

    public static GameObject GetTopObject(Vector3 screenPos)
    {
        if (Camera.main == null)
        {
            return null;
        }
        Vector3 worldPos = Camera.main.ScreenToWorldPoint(screenPos);
        Collider2D[] hits = Physics2D.OverlapPointAll(worldPos, LayerMask.GetMask("Default", "Interactive"));
        GameObject top = null;
        int topOrder = int.MinValue;
        float topZ = float.MaxValue;
        for (int i = 0; i < hits.Length; i++)
        {
            GameObject go = hits[i].gameObject;
            int order = SortingOrderOf(go);
            float z = go.transform.position.z;
            // Example: hits with orders 2 and 5 give the order-5 object; equal orders pick the one
            // with the smaller z.
            if (top == null || order > topOrder || (order == topOrder && z < topZ))
            {
                top = go;
                topOrder = order;
                topZ = z;
            }
        }
        return top;
    }

    static int SortingOrderOf(GameObject go)
    {
        SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
        if (sr != null)
        {
            return sr.sortingOrder;
        }
        // Without its own SpriteRenderer the object takes the highest order among its children, or
        // 0 if it has none.
        SpriteRenderer[] children = go.GetComponentsInChildren<SpriteRenderer>();
        int order = 0;
        for (int i = 0; i < children.Length; i++)
        {
            order = i == 0 ? children[i].sortingOrder : Mathf.Max(order, children[i].sortingOrder);
        }
        return order;
    }
}
