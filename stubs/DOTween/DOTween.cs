// Stand-in for the DOTween tweening library, written from the game's calls. Tweens play at once, on Time.deltaTime,
// from a hidden object kept across scene loads: a transform moves from where it is when its tween starts to the
// end value (or along a path through the points), and OnComplete is called once it gets there. A sequence plays
// its intervals and tweens one after another. A tween whose object is destroyed is dropped, as in safe mode.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum PathType { Linear, CatmullRom }

    public enum PathMode { Full3D = 1 }

    public static class DOTween
    {
        public static void Init() { }

        public static Sequence Sequence() { return TweenRunner.Add(new Sequence()); }
    }

    public class Tween
    {
        internal float duration;
        internal Object target;
        internal TweenCallback onComplete;
        internal System.Action begin;
        internal System.Action<float> apply;
        float elapsed;
        bool started;

        internal virtual bool Alive { get { return ReferenceEquals(target, null) || target != null; } }

        /// <summary>Plays dt seconds more; answers the seconds left over once it has ended, otherwise -1.</summary>
        internal virtual float Advance(float dt)
        {
            if (!started) { started = true; if (begin != null) begin(); }
            elapsed += dt;
            if (apply != null) apply(duration > 0 ? Mathf.Min(elapsed / duration, 1f) : 1f);
            if (elapsed < duration) return -1f;
            if (onComplete != null) onComplete();
            return elapsed - duration;
        }
    }

    public class Tweener : Tween { }

    public sealed class Sequence : Tween
    {
        internal readonly List<Tween> items = new List<Tween>();

        internal override bool Alive { get { return items.Count == 0 || items[0].Alive; } }

        internal override float Advance(float dt)
        {
            while (items.Count > 0)
            {
                if (!items[0].Alive) return -1f;
                dt = items[0].Advance(dt);
                if (dt < 0) return -1f;
                items.RemoveAt(0);
            }
            if (onComplete != null) onComplete();
            return dt;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T Play<T>(this T tween) where T : Tween { return tween; }
        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween { tween.onComplete = action; return tween; }

        public static Sequence Append(this Sequence s, Tween t)
        {
            TweenRunner.Remove(t);
            s.items.Add(t);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval) { return s.Append(new Tween { duration = interval }); }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return TweenRunner.Add(new Tweener
            {
                target = target, duration = duration,
                begin = () => from = target.localPosition,
                apply = t => target.localPosition = Vector3.Lerp(from, endValue, t),
            });
        }

        /// <summary>Moves through the points from the current local position, each stretch taking the same time.</summary>
        public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            var points = new Vector3[path.Length + 1];
            path.CopyTo(points, 1);
            return TweenRunner.Add(new Tweener
            {
                target = target, duration = duration,
                begin = () => points[0] = target.localPosition,
                apply = t => target.localPosition = PointAt(points, t, pathType),
            });
        }

        static Vector3 PointAt(Vector3[] p, float t, PathType type)
        {
            int last = p.Length - 1;
            float f = t * last;
            int i = Mathf.Min((int)f, last - 1);
            if (i < 0) return p[0];
            float u = f - i;
            if (type == PathType.Linear) return Vector3.Lerp(p[i], p[i + 1], u);
            Vector3 p0 = p[Mathf.Max(i - 1, 0)], p1 = p[i], p2 = p[i + 1], p3 = p[Mathf.Min(i + 2, last)];
            return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u) + (3f * p1 - p0 - 3f * p2 + p3) * (u * u * u));
        }
    }

    internal class TweenRunner : MonoBehaviour
    {
        static TweenRunner instance;
        readonly List<Tween> tweens = new List<Tween>();

        static TweenRunner Instance
        {
            get
            {
                if (instance == null)
                {
                    var go = new GameObject("[DOTween]");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<TweenRunner>();
                }
                return instance;
            }
        }

        internal static T Add<T>(T tween) where T : Tween { Instance.tweens.Add(tween); return tween; }
        internal static void Remove(Tween tween) { Instance.tweens.Remove(tween); }

        void Update()
        {
            foreach (var t in tweens.ToArray())
            {
                tweens.Remove(t);
                if (t.Alive && t.Advance(Time.deltaTime) < 0) tweens.Add(t);
            }
        }
    }
}
