// Stand-in for the Unity engine (not the engine itself): UnityEngine.Object and the plain asset types.
// A destroyed object compares equal to null and converts to false, as the game's code expects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int nextId = 1;
        readonly int instanceId = nextId++;
        internal bool destroyed;
        internal bool pendingDestroy;
        string objectName;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return objectName; }
        internal virtual void SetName(string value) { objectName = value; }


        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
        public override int GetHashCode() { return instanceId; }
        public override string ToString() { return (name ?? "") + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) EngineLoop.ScheduleDestroy(obj, t); }
        public static void DontDestroyOnLoad(Object target) { EngineLoop.KeepOnLoad(target); }

        public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, false); }
        public static Object Instantiate(Object original, Transform parent) { return Cloner.Instantiate(original, parent, false); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original, null, false); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Instantiate(original, parent, false); }

    }

    public class ScriptableObject : Object
    {
    }

    /// <summary>A plain file under Resources (.txt or .bytes).</summary>
    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset(byte[] data) { this.data = data; }
        public byte[] bytes { get { return data; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(data); } }
    }

    // Art is absent: these carry a name and nothing is drawn.
    public class Texture : Object { }
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class Shader : Object
    {
        /// <summary>
        /// Any name yields a new Shader carrying that name, whereas Unity returns null when no
        /// shader of that name exists.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Shader shader;
        public Vector2 mainTextureOffset;
        public Vector2 mainTextureScale = Vector2.one;
        /// <summary>
        /// Unity's Material has no parameterless constructor and is built from a Shader or another
        /// Material.
        /// </summary>
        public Material() { }
        public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
        public float GetFloat(string propertyName) { float value; floats.TryGetValue(propertyName, out value); return value; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    /// <summary>
    /// The tooltip text is dropped here, while Unity keeps it in the attribute's tooltip field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)] public abstract class PropertyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
    /// <summary>
    /// The menu path and order are ignored here, while Unity keeps them as componentMenu and
    /// componentOrder.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName, int order) { } }
}
