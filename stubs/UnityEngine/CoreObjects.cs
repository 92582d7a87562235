// Stand-in for UnityEngine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform and coroutines, run by EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int s_nextId;
        internal int m_id = ++s_nextId;
        string m_name = "";
        internal bool destroyed;

        public virtual string name { get { return m_name; } set { m_name = value; } }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool aLive = a, bLive = b;
            if (!aLive || !bLive) return aLive == bLive;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }

        public override int GetHashCode() { return m_id; }

        public override string ToString() { return name; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        public static Object Instantiate(Object original)
        {
            if (original is GameObject go) return EngineHost.Clone(go, null);
            var c = (Component)original;
            var map = new Dictionary<Object, Object>();
            EngineHost.Clone(c.gameObject, map);
            return map[c];
        }

        public static void Destroy(Object obj)
        {
            if (obj) EngineHost.QueueDestroy(obj);
        }

        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }

        /// <summary>
        /// allowDestroyingAssets is ignored, so an asset is destroyed like any other object,
        /// whereas Unity refuses to destroy assets unless it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (obj) EngineHost.DestroyNow(obj);
        }

        /// <summary>
        /// The root of whatever object is passed is marked, whereas Unity applies this only to root
        /// GameObjects and warns when given a child.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            if (go) go.transform.root.gameObject.dontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in EngineHost.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.components)
                    if (c is T t && (!(c is Behaviour b) || b.enabled)) return t;
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool dontDestroy;
        internal bool isAsset;
        Transform m_transform;

        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            isAsset = EngineHost.buildingAsset;
            m_transform = new Transform();
            Attach(m_transform);
            EngineHost.Register(this);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfFlag; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_transform; t != null; t = t.m_parent)
                    if (!t.gameObject.activeSelfFlag || t.gameObject.destroyed) return false;
                return !isAsset;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            activeSelfFlag = value;
            EngineHost.Refresh(this);
        }

        internal void Attach(Component c)
        {
            c.m_gameObject = this;
            components.Add(c);
        }

        internal void ReplaceTransform(Transform t)
        {
            var old = m_transform;
            t.m_parent = old.m_parent;
            t.children.AddRange(old.children);
            foreach (var child in t.children) child.m_parent = t;
            if (old.m_parent != null) old.m_parent.children[old.m_parent.children.IndexOf(old)] = t;
            t.CopyLocal(old);
            t.m_gameObject = this;
            components[components.IndexOf(old)] = t;
            m_transform = t;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                if (m_transform is RectTransform existing) return existing;
                var rt = new RectTransform();
                ReplaceTransform(rt);
                return rt;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is Collider2D col) col.FitToSprite();
            EngineHost.Refresh(this);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t && !c.destroyed) return t;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components) if (c is T t && !c.destroyed) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(m_transform, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            foreach (var c in t.gameObject.components) if (c is T x && !c.destroyed) list.Add(x);
            foreach (var child in t.children) Collect(child, includeInactive, list);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null); }

        /// <summary>
        /// A method that no component has is skipped silently, whereas Unity's default
        /// RequireReceiver option logs an error.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour && !c.destroyed) EngineHost.Call(c, methodName, value);
        }

        /// <summary>
        /// Only an exact name matches here; unlike Unity, a name containing '/' is not read as a
        /// hierarchy path.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (var go in EngineHost.LiveObjects())
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var go in EngineHost.LiveObjects())
                if (go.tag == tag && go.activeInHierarchy) return go;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;
        internal bool awoken, enabledNotified, started;

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.transform; } }
        public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }
        public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }

        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
        public void SendMessage(string methodName) { m_gameObject.SendMessage(methodName, null); }
        public void SendMessage(string methodName, object value) { m_gameObject.SendMessage(methodName, value); }

        internal virtual Component CloneFor(GameObject owner)
        {
            var c = (Component)MemberwiseClone();
            c.m_id = new Object().m_id;
            c.awoken = c.enabledNotified = c.started = false;
            c.destroyed = false;
            owner.Attach(c);
            return c;
        }
    }

    public class Behaviour : Component
    {
        bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (m_gameObject != null) EngineHost.Refresh(m_gameObject);
            }
        }

        public bool isActiveAndEnabled { get { return m_enabled && m_gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal List<Coroutine> coroutines = new List<Coroutine>();

        internal override Component CloneFor(GameObject owner)
        {
            var c = (MonoBehaviour)base.CloneFor(owner);
            c.coroutines = new List<Coroutine>();
            return c;
        }

        /// <summary>
        /// The routine starts even on an inactive object, whereas Unity refuses and logs an error;
        /// as in Unity, it runs to its first yield at once.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine(this, routine);
            coroutines.Add(co);
            co.Advance();
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null) return;
            routine.done = true;
            coroutines.Remove(routine);
        }

        public void StopAllCoroutines()
        {
            foreach (var co in coroutines) co.done = true;
            coroutines.Clear();
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour m_owner;
        readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        int m_resumeFrame;
        float m_resumeTime;
        object m_waitFor;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_stack.Push(routine);
        }

        internal bool Ready
        {
            get
            {
                if (done || EngineHost.frame < m_resumeFrame || Time.time + 0.0001f < m_resumeTime) return false;
                if (m_waitFor is Coroutine co) return co.done;
                // Any yielded object with an isDone property is waited on until that property
                // turns true, whereas Unity treats a yielded object it does not know as a wait of
                // one frame.
                if (m_waitFor != null)
                {
                    var isDone = m_waitFor.GetType().GetProperty("isDone");
                    if (isDone != null) return (bool)isDone.GetValue(m_waitFor);
                }
                return true;
            }
        }

        internal void Advance()
        {
            while (!done)
            {
                if (m_stack.Count == 0) { Finish(); return; }
                var top = m_stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { EngineHost.Report(e); Finish(); return; }
                if (done) return;
                if (!more) { m_stack.Pop(); continue; }
                object y = top.Current;
                m_waitFor = null;
                m_resumeTime = 0;
                m_resumeFrame = EngineHost.frame + 1;
                if (y is IEnumerator nested) { m_stack.Push(nested); continue; }
                if (y is WaitForSeconds w) { m_resumeTime = Time.time + w.seconds; m_resumeFrame = 0; }
                else if (y != null) m_waitFor = y;
                return;
            }
        }

        void Finish()
        {
            done = true;
            m_owner.coroutines.Remove(this);
        }
    }

    public class Transform : Component
    {
        internal Transform m_parent;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 m_localPosition = Vector3.zero;
        Vector3 m_localScale = Vector3.one;
        Vector3 m_localEuler = Vector3.zero;

        internal void CopyLocal(Transform other)
        {
            m_localPosition = other.m_localPosition;
            m_localScale = other.m_localScale;
            m_localEuler = other.m_localEuler;
        }

        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value, true); }
        }

        public Transform root { get { return m_parent == null ? this : m_parent.root; } }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_parent) return;
            Vector3 pos = position, scale = lossyScale;
            float rot = WorldRotationZ;
            if (m_parent != null) m_parent.children.Remove(this);
            m_parent = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                Vector3 ps = p != null ? p.lossyScale : Vector3.one;
                m_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
                m_localEuler.z = rot - (p != null ? p.WorldRotationZ : 0);
            }
            EngineHost.Refresh(gameObject);
        }

        static float Div(float a, float b) { return b == 0 ? a : a / b; }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                Transform found = null;
                foreach (var c in t.children)
                    if (c.gameObject.name == part && !c.destroyed) { found = c; break; }
                if (found == null) return null;
                t = found;
            }
            return t;
        }

        public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
        public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }
        public Vector3 localEulerAngles { get { return m_localEuler; } set { m_localEuler = value; } }

        /// <summary>
        /// Rotation only around Z is combined with parents, and TransformPoint,
        /// InverseTransformPoint and SetParent use only that angle, unlike Unity's full 3D
        /// rotation. The x and y angles are stored but do not affect world space, and lossyScale
        /// ignores rotation.
        /// </summary>
        internal float WorldRotationZ { get { return m_localEuler.z + (m_parent != null ? m_parent.WorldRotationZ : 0); } }

        public Vector3 eulerAngles
        {
            get { Vector3 e = m_localEuler; e.z = WorldRotationZ; return e; }
            set { Vector3 e = value; e.z -= m_parent != null ? m_parent.WorldRotationZ : 0; m_localEuler = e; }
        }

        public Vector3 lossyScale
        {
            get
            {
                if (m_parent == null) return m_localScale;
                Vector3 p = m_parent.lossyScale;
                return new Vector3(p.x * m_localScale.x, p.y * m_localScale.y, p.z * m_localScale.z);
            }
        }

        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Vector3 TransformPoint(Vector3 local)
        {
            Vector3 s = lossyScale;
            Vector3 v = new Vector3(local.x * s.x, local.y * s.y, local.z * s.z);
            double a = WorldRotationZ * Math.PI / 180;
            float cos = (float)Math.Cos(a), sin = (float)Math.Sin(a);
            Vector3 p = position;
            return new Vector3(p.x + v.x * cos - v.y * sin, p.y + v.x * sin + v.y * cos, p.z + v.z);
        }

        public Vector3 InverseTransformPoint(Vector3 world)
        {
            Vector3 p = position;
            Vector3 d = new Vector3(world.x - p.x, world.y - p.y, world.z - p.z);
            double a = -WorldRotationZ * Math.PI / 180;
            float cos = (float)Math.Cos(a), sin = (float)Math.Sin(a);
            Vector3 r = new Vector3(d.x * cos - d.y * sin, d.x * sin + d.y * cos, d.z);
            Vector3 s = lossyScale;
            return new Vector3(Div(r.x, s.x), Div(r.y, s.y), Div(r.z, s.z));
        }

        public void Rotate(Vector3 eulers) { m_localEuler = m_localEuler + eulers; }

        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }

        internal override Component CloneFor(GameObject owner)
        {
            var t = (Transform)Activator.CreateInstance(GetType(), true);
            t.CopyLocal(this);
            if (t is RectTransform rt) rt.sizeDelta = ((RectTransform)this).sizeDelta;
            return t;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);

        /// <summary>
        /// Here this is only the x and y of localPosition, whereas Unity measures it from the
        /// anchors to the pivot.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { Vector3 p = localPosition; return new Vector2(p.x, p.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }
}
