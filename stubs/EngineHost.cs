// Stand-in for the Unity player's host side: the frame loop, the scene and prefab registry, input feeding and the printed output.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class EngineHost
    {
        static List<GameObject> s_live = new List<GameObject>();
        static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<GameObject>> s_prefabBuilders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly List<Object> s_destroyQueue = new List<Object>();
        static string s_pendingScene;
        internal static bool building, buildingAsset;
        internal static int frame;

        public static float FrameStep = 1f / 30f;
        public static TextWriter Out = Console.Out;
        public static readonly List<string> Printed = new List<string>();
        public static readonly List<Exception> Errors = new List<Exception>();
        public static string CurrentScene { get; private set; }

        public static void Print(string line)
        {
            Printed.Add(line);
            if (Out != null) Out.WriteLine(line);
        }

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            Errors.Add(e);
            Print("log: " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim());
        }

        public static void Configure(string streamingAssetsPath, string persistentDataPath)
        {
            Application.streamingAssetsPath = streamingAssetsPath;
            Application.persistentDataPath = persistentDataPath;
            Directory.CreateDirectory(persistentDataPath);
            PlayerPrefs.Reload();
        }

        public static void Reset()
        {
            foreach (var go in s_live.ToArray())
                if (go && go.transform.parent == null) DestroyNow(go);
            s_live.Clear();
            s_prefabs.Clear();
            s_prefabBuilders.Clear();
            s_scenes.Clear();
            s_destroyQueue.Clear();
            s_pendingScene = null;
            CurrentScene = null;
            DG.Tweening.DOTween.KillAll();
            Printed.Clear();
            Errors.Clear();
            frame = 0;
            Time.time = 0;
            Time.deltaTime = FrameStep;
            Input.down = Input.held = Input.up = false;
            Input.current = new Touch[0];
            AudioListener.volume = 1;
            Store.Forget();
        }

        public static void RegisterScene(string name, Action build) { s_scenes[name] = build; }

        public static void RegisterPrefab(string path, Func<GameObject> build) { s_prefabBuilders[path] = build; }

        internal static GameObject Prefab(string path)
        {
            if (s_prefabs.TryGetValue(path, out var asset)) return asset;
            if (!s_prefabBuilders.TryGetValue(path, out var build)) return null;
            bool wasBuilding = building, wasAsset = buildingAsset;
            building = buildingAsset = true;
            try { asset = build(); }
            finally { building = wasBuilding; buildingAsset = wasAsset; }
            s_prefabs[path] = asset;
            return asset;
        }

        internal static void Register(GameObject go)
        {
            if (!go.isAsset) s_live.Add(go);
        }

        internal static List<GameObject> LiveObjects()
        {
            s_live.RemoveAll(go => go.destroyed);
            return new List<GameObject>(s_live);
        }

        public static GameObject Find(string name, Predicate<GameObject> prefer = null)
        {
            var live = LiveObjects();
            GameObject found = null;
            for (int i = live.Count - 1; i >= 0; i--)
                if (live[i].name == name && live[i].activeInHierarchy)
                {
                    if (prefer == null || prefer(live[i])) return live[i];
                    found = found ?? live[i];
                }
            return found;
        }

        public static void LoadScene(string name)
        {
            s_pendingScene = name;
            LoadPendingScene();
        }

        internal static void RequestScene(string name) { s_pendingScene = name; }

        static void LoadPendingScene()
        {
            string name = s_pendingScene;
            s_pendingScene = null;
            if (!s_scenes.TryGetValue(name, out var build)) { Print("log: scene not found: " + name); return; }
            foreach (var go in LiveObjects())
                if (go.transform.parent == null && !go.dontDestroy) DestroyNow(go);
            int before = s_live.Count;
            building = true;
            try { build(); }
            finally { building = false; }
            CurrentScene = name;
            Print("scene loaded: " + name);
            var created = s_live.GetRange(before, s_live.Count - before);
            foreach (var go in created)
                if (go && go.transform.parent == null) Refresh(go);
        }

        internal static void Refresh(GameObject go)
        {
            if (building || go.isAsset || go.destroyed) return;
            Walk(go.transform);
        }

        static void Walk(Transform t)
        {
            var go = t.gameObject;
            bool active = go.activeInHierarchy;
            foreach (var c in go.components.ToArray())
            {
                if (c.destroyed || go.destroyed) return;
                if (active && !c.awoken) { c.awoken = true; Call(c, "Awake"); }
                bool enable = go.activeInHierarchy && (!(c is Behaviour b) || b.enabled);
                if (enable && !c.enabledNotified) { c.enabledNotified = true; Call(c, "OnEnable"); }
                else if (!enable && c.enabledNotified) { c.enabledNotified = false; Call(c, "OnDisable"); }
                if (!go.activeInHierarchy && c is MonoBehaviour mb) mb.StopAllCoroutines();
            }
            foreach (var child in t.children.ToArray()) Walk(child);
        }

        internal static bool Call(Component c, string method, object arg = null)
        {
            if (!(c is MonoBehaviour)) return false;
            var type = c.GetType();
            if (!s_methods.TryGetValue((type, method), out var mi))
            {
                for (var t = type; t != null && mi == null; t = t.BaseType)
                    foreach (var m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                        if (m.Name == method && m.GetParameters().Length <= 1) { mi = m; break; }
                s_methods[(type, method)] = mi;
            }
            if (mi == null) return false;
            try { mi.Invoke(c, mi.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (Exception e) { Report(e); }
            return true;
        }

        internal static void QueueDestroy(Object obj) { s_destroyQueue.Add(obj); }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                DestroyTree(go);
                var parent = go.transform.m_parent;
                if (parent != null) parent.children.Remove(go.transform);
                go.transform.m_parent = null;
            }
            else if (obj is Component c)
            {
                if (c is Transform) return;
                EndComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var c in go.components.ToArray()) EndComponent(c);
            go.destroyed = true;
            foreach (var child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
        }

        static void EndComponent(Component c)
        {
            if (c.destroyed) return;
            if (c.enabledNotified) { c.enabledNotified = false; Call(c, "OnDisable"); }
            if (c is MonoBehaviour mb) mb.StopAllCoroutines();
            if (c.awoken) Call(c, "OnDestroy");
            c.destroyed = true;
        }

        internal static GameObject Clone(GameObject original, Dictionary<Object, Object> map)
        {
            map = map ?? new Dictionary<Object, Object>();
            bool wasBuilding = building, wasAsset = buildingAsset;
            building = true;
            buildingAsset = false;
            GameObject root;
            try
            {
                root = CloneTree(original, null, map);
                root.name = original.name + "(Clone)";
                root.transform.localPosition = original.transform.position;
                root.transform.localScale = original.transform.lossyScale;
                root.transform.localEulerAngles = original.transform.eulerAngles;
                foreach (var pair in map)
                    if (pair.Value is Component c && !(c is Transform)) RemapFields(c, c.GetType(), map);
            }
            finally { building = wasBuilding; buildingAsset = wasAsset; }
            Refresh(root);
            return root;
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { layer = src.layer, tag = src.tag };
            go.activeSelfFlag = src.activeSelfFlag;
            if (src.transform is RectTransform srt) go.ReplaceTransform(new RectTransform { sizeDelta = srt.sizeDelta });
            go.transform.CopyLocal(src.transform);
            if (parent != null) { go.transform.m_parent = parent; parent.children.Add(go.transform); }
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (var c in src.components)
                if (!(c is Transform) && !c.destroyed) map[c] = c.CloneFor(go);
            foreach (var child in src.transform.children)
                if (!child.destroyed) CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        static void RemapFields(object target, Type type, Dictionary<Object, Object> map)
        {
            for (var t = type; t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsInitOnly) continue;
                    object value = f.GetValue(target);
                    object mapped = Remap(value, map);
                    if (!ReferenceEquals(value, mapped)) f.SetValue(target, mapped);
                }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case Delegate d:
                    Delegate result = null;
                    foreach (var part in d.GetInvocationList())
                        result = Delegate.Combine(result, part.Target is Object t && map.TryGetValue(t, out var mt)
                            ? Delegate.CreateDelegate(part.GetType(), mt, part.Method) : part);
                    return result;
                case Array a when typeof(Object).IsAssignableFrom(a.GetType().GetElementType()):
                    var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                    return copy;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) newList.Add(Remap(item, map));
                    return newList;
            }
            var type = value.GetType();
            if (type.IsClass && type.Namespace == "UnityEngine.Events" || type.DeclaringType != null && typeof(Selectable).IsAssignableFrom(type.DeclaringType))
            {
                object clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
                RemapFields(clone, type, map);
                return clone;
            }
            return value;
        }

        /// <summary>
        /// Only Start and Update are sent each frame, and Time.deltaTime is always FrameStep.
        /// Unlike Unity's player loop, FixedUpdate and LateUpdate are never called and no physics
        /// step runs. Objects queued by Destroy go after coroutines and tweens, and a requested
        /// scene loads last, before input is cleared.
        /// </summary>
        public static void Step()
        {
            frame++;
            Time.deltaTime = FrameStep;
            Time.time += FrameStep;
            var live = LiveObjects();
            foreach (var mb in Behaviours(live))
                if (mb.awoken && mb.enabledNotified && !mb.started && !mb.destroyed) { mb.started = true; Call(mb, "Start"); }
            foreach (var mb in Behaviours(live))
                if (mb.started && mb.enabledNotified && !mb.destroyed) Call(mb, "Update");
            foreach (var mb in Behaviours(LiveObjects()))
                foreach (var co in mb.coroutines.ToArray())
                    if (co.Ready && !mb.destroyed) co.Advance();
            try { DG.Tweening.DOTween.Step(FrameStep); }
            catch (Exception e) { Report(e); }
            foreach (var obj in s_destroyQueue.ToArray()) DestroyNow(obj);
            s_destroyQueue.Clear();
            if (s_pendingScene != null) LoadPendingScene();
            Input.down = false;
            if (Input.up) { Input.up = false; Input.current = new Touch[0]; }
            else if (Input.held) Input.current = new[] { new Touch { position = Input.mousePosition, phase = TouchPhase.Stationary } };
        }

        static List<MonoBehaviour> Behaviours(List<GameObject> live)
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in live)
                foreach (var c in go.components)
                    if (c is MonoBehaviour mb) list.Add(mb);
            return list;
        }

        public static void Wait(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameStep);
            for (int i = 0; i < frames; i++) Step();
        }

        public static Vector3 ScreenPointOf(GameObject go)
        {
            Vector3 world = go.transform.position;
            var col = go.GetComponent<Collider2D>();
            if (col != null && col.enabled)
            {
                col.Bounds(out Vector2 min, out Vector2 max);
                world = new Vector3((min.x + max.x) / 2, (min.y + max.y) / 2, 0);
            }
            return Camera.main.WorldToScreenPoint(world);
        }

        public static void Press(Vector3 screen) { SetPointer(screen, TouchPhase.Began); Input.down = Input.held = true; }

        public static void Move(Vector3 screen) { SetPointer(screen, TouchPhase.Moved); }

        public static void Release(Vector3 screen) { SetPointer(screen, TouchPhase.Ended); Input.held = false; Input.up = true; }

        static void SetPointer(Vector3 screen, TouchPhase phase)
        {
            Input.mousePosition = new Vector3(screen.x, screen.y, 0);
            Input.current = new[] { new Touch { position = new Vector2(screen.x, screen.y), phase = phase } };
        }

        public static void Tap(GameObject go)
        {
            Vector3 p = ScreenPointOf(go);
            Press(p);
            Step();
            Release(p);
            Step();
        }

        public static void Drag(GameObject go, Vector3 worldTarget)
        {
            Vector3 from = ScreenPointOf(go), to = Camera.main.WorldToScreenPoint(worldTarget);
            Press(from);
            Step();
            const int steps = 15;
            for (int i = 1; i <= steps; i++)
            {
                Move(Vector3.Lerp(from, to, (float)i / steps));
                Step();
            }
            Release(to);
            Step();
        }

        /// <summary>
        /// Unlike Unity's event system, no raycast is made, so objects drawn over this one never
        /// block it and parent objects never receive the events. Each active, enabled Behaviour on
        /// the object gets down, up and click together. An object whose size times scale is zero on
        /// either axis gets nothing but one frame step.
        /// </summary>
        public static void Click(GameObject go)
        {
            var data = new PointerEventData();
            Vector3 scale = go.transform.lossyScale;
            Vector2 size = go.transform is RectTransform rt ? rt.sizeDelta : Vector2.one;
            if (size.x * scale.x == 0 || size.y * scale.y == 0) { Step(); return; }
            foreach (var c in go.GetComponents<Behaviour>())
            {
                if (!c.isActiveAndEnabled) continue;
                if (c is IPointerDownHandler down) down.OnPointerDown(data);
                if (c is IPointerUpHandler up) up.OnPointerUp(data);
                if (c is IPointerClickHandler click) click.OnPointerClick(data);
                if (c is Button button) button.onClick.Invoke();
                if (c is Toggle toggle) toggle.isOn = !toggle.isOn;
            }
            Step();
        }

        public static void Pause(bool paused)
        {
            foreach (var mb in Behaviours(LiveObjects()))
                if (mb.awoken && !mb.destroyed) Call(mb, "OnApplicationPause", paused);
            Step();
        }

        public static List<string> Look()
        {
            var lines = new List<string>();
            foreach (var go in LiveObjects())
                if (go.transform.parent == null && go.activeInHierarchy) Describe(go.transform, 0, lines);
            return lines;
        }

        static void Describe(Transform t, int depth, List<string> lines)
        {
            var sb = new StringBuilder(new string(' ', depth * 2)).Append(t.gameObject.name);
            var text = t.gameObject.GetComponent<Text>();
            var mesh = t.gameObject.GetComponent<TextMesh>();
            if (text != null && !string.IsNullOrEmpty(text.text)) sb.Append(" \"").Append(text.text.Replace("\n", " ")).Append('"');
            if (mesh != null && !string.IsNullOrEmpty(mesh.text)) sb.Append(" \"").Append(mesh.text.Replace("\n", " ")).Append('"');
            lines.Add(sb.ToString());
            foreach (var child in t.children)
                if (child.gameObject.activeSelf && !child.destroyed) Describe(child, depth + 1, lines);
        }
    }
}
