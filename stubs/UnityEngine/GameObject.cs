// Stand-in for the Unity engine (not the engine itself): the GameObject/Component tree.
// Messages (Awake, OnEnable, Start, Update, ...) are called by EngineLoop through reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> ComponentList = new List<Component>();
        internal Transform tr;
        internal bool isAsset;
        bool activeFlag = true;
        /// <summary>
        /// Layer and tag are plain fields here, and any value is accepted. Unity logs an error for
        /// a layer outside 0 to 31 and throws when the tag is not defined in its tag list.
        /// </summary>
        public int layer;
        public string tag = "Untagged";

        public GameObject(string name) : this(name, EngineLoop.Building > 0) { }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            tr = new Transform();
            Attach(tr);
            if (!asset) EngineLoop.AddRoot(this);
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeFlag; } }
        public bool activeInHierarchy
        {
            get { return activeFlag && !isAsset && !destroyed && (tr.parent == null || tr.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeFlag == value) return;
            bool before = activeInHierarchy;
            activeFlag = value;
            bool after = activeInHierarchy;
            if (before != after)
            {
                if (after) EngineLoop.Activate(this);
                else EngineLoop.Deactivate(this);
            }
        }

        internal void Attach(Component c)
        {
            c.go = this;
            ComponentList.Add(c);
            if (c is Behaviour b) EngineLoop.Track(b);
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            // Asking for a Transform returns the object's existing transform in this stub. Unity
            // logs an error and returns null, because every GameObject already has one. Swapping
            // in a RectTransform does match Unity.
            if (type == typeof(RectTransform) || type == typeof(Transform))
            {
                if (type == typeof(RectTransform) && !(tr is RectTransform)) tr.ReplaceWith(new RectTransform());
                return tr;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (EngineLoop.Building == 0 && activeInHierarchy && c is Behaviour b) EngineLoop.Activate(b);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (var c in ComponentList)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in ComponentList)
                if (!c.destroyed && c is T t) list.Add(t);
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
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeSelf) return;
            foreach (var c in go.ComponentList)
                if (!c.destroyed && c is T t) list.Add(t);
            foreach (var child in go.tr.children)
                Collect(child.gameObject, includeInactive, list);
        }

        /// <summary>
        /// A message that no component implements is silently ignored here. Unity's SendMessage
        /// with its default RequireReceiver option logs an error when nothing receives the message.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (var c in ComponentList.ToArray())
                if (c is MonoBehaviour mb && !c.destroyed) EngineLoop.CallMessage(mb, methodName, value, value != null);
        }

        /// <summary>The active object with that name, or at that "/A/B" path from a scene root.</summary>
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string first = slash < 0 ? path : path.Substring(0, slash);
                foreach (var root in EngineLoop.Roots())
                {
                    if (root.name != first || !root.activeInHierarchy) continue;
                    if (slash < 0) return root;
                    var t = root.tr.Find(path.Substring(slash + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                if (name.StartsWith("/")) return null;
            }
            foreach (var go in EngineLoop.AllSceneObjects())
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go == null ? null : go.tr; } }
        internal override string GetName() { return go == null ? base.GetName() : go.name; }
        internal override void SetName(string value) { if (go != null) go.name = value; else base.SetName(value); }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        internal bool awoken, started, enableCalled;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (go == null || !go.activeInHierarchy || !awoken) return;
                if (value) EngineLoop.Activate(this);
                else EngineLoop.Disable(this);
            }
        }

        public bool isActiveAndEnabled { get { return enableCalled && !destroyed; } }

        /// <summary>The per-frame work of the engine's own components (those that are not scripts).</summary>
        internal virtual void EngineUpdate() { }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.StartCoroutine(this, routine); }
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        [SerializeField] Vector3 m_LocalPosition;
        [SerializeField] Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField] Vector3 m_LocalScale = Vector3.one;

        /// <summary>Swaps this transform for another (a RectTransform) in the same place of the tree.</summary>
        internal void ReplaceWith(Transform other)
        {
            other.m_LocalPosition = m_LocalPosition;
            other.m_LocalRotation = m_LocalRotation;
            other.m_LocalScale = m_LocalScale;
            other.parentTransform = parentTransform;
            if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(this)] = other;
            foreach (var c in children) { c.parentTransform = other; other.children.Add(c); }
            children.Clear();
            int i = go.ComponentList.IndexOf(this);
            other.go = go;
            go.ComponentList[i] = other;
            go.tr = other;
            destroyed = true;
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentTransform)) return;
            bool wasActive = go.activeInHierarchy;
            Vector3 wp = position; Quaternion wr = rotation;
            if (parentTransform != null) parentTransform.children.Remove(this);
            else EngineLoop.RemoveRoot(go);
            parentTransform = p;
            if (p != null) p.children.Add(this);
            else if (!go.isAsset) EngineLoop.AddRoot(go);
            if (worldPositionStays) { position = wp; rotation = wr; }
            bool nowActive = go.activeInHierarchy;
            if (wasActive != nowActive && EngineLoop.Building == 0)
            {
                if (nowActive) EngineLoop.Activate(go); else EngineLoop.Deactivate(go);
            }
        }

        public Transform root { get { var t = this; while (t.parentTransform != null) t = t.parentTransform; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        /// <summary>A child by name or by "A/B" path; a leading '/' starts from the scene roots.</summary>
        public Transform Find(string n)
        {
            if (n.StartsWith("/"))
            {
                var found = GameObject.Find(n);
                return found == null ? null : found.transform;
            }
            Transform cur = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0 || part == ".") continue;
                if (part == "..") { cur = cur.parentTransform; if (cur == null) return null; continue; }
                Transform next = null;
                foreach (var c in cur.children) if (c.go.name == part && !c.destroyed) { next = c; break; }
                if (next == null) return null;
                cur = next;
            }
            return cur;
        }

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
        public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return parentTransform == null ? m_LocalPosition : parentTransform.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? m_LocalRotation : parentTransform.rotation * m_LocalRotation; }
            set { m_LocalRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }


        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 q = m_LocalRotation * Vector3.Scale(m_LocalScale, p) + m_LocalPosition;
            return parentTransform == null ? q : parentTransform.TransformPoint(q);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 q = parentTransform == null ? p : parentTransform.InverseTransformPoint(p);
            q = Quaternion.Inverse(m_LocalRotation) * (q - m_LocalPosition);
            return new Vector3(Div(q.x, m_LocalScale.x), Div(q.y, m_LocalScale.y), Div(q.z, m_LocalScale.z));
        }

        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        public void Rotate(Vector3 eulers) { m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulers); }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
    }

    /// <summary>A UI transform: anchors and pivot sit at the centre, so anchoredPosition is localPosition.</summary>
    public sealed class RectTransform : Transform
    {
        [SerializeField] Vector2 m_SizeDelta = new Vector2(100f, 100f);
        [SerializeField] Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
        public Vector2 pivot { get { return m_Pivot; } set { m_Pivot = value; } }
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
        public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }
        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
            set { var max = offsetMax; SetOffsets(value, max); }
        }
        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
            set { var min = offsetMin; SetOffsets(min, value); }
        }

        void SetOffsets(Vector2 min, Vector2 max)
        {
            m_SizeDelta = max - min;
            anchoredPosition = min + Vector2.Scale(m_SizeDelta, pivot);
        }

        public Rect rect { get { return new Rect(-m_SizeDelta.x * m_Pivot.x, -m_SizeDelta.y * m_Pivot.y, m_SizeDelta.x, m_SizeDelta.y); } }

        public void GetLocalCorners(Vector3[] corners)
        {
            Rect r = rect;
            corners[0] = new Vector3(r.xMin, r.yMin, 0f);
            corners[1] = new Vector3(r.xMin, r.yMax, 0f);
            corners[2] = new Vector3(r.xMax, r.yMax, 0f);
            corners[3] = new Vector3(r.xMax, r.yMin, 0f);
        }

    }
}
