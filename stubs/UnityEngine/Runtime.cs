// Stand-in for the Unity engine (not the engine itself): time, logging, application, device, HTTP (WWW),
// input, cameras, rendering, animation and 2D physics. Nothing is drawn; art is absent, so clips have no length.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }

        internal static void Reset() { time = deltaTime = unscaledTime = 0f; frameCount = 0; timeScale = 1f; }
    }

    public enum LogType { Error, Log = 3 }

    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine("[Error] " + message); }
        public static void LogException(Exception exception) { EngineLoop.LogException(exception); }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static int targetFrameRate = -1;
        /// <summary>The bundle version of the built game (its player setting).</summary>
        public static string version { get { return "1.0.0"; } }
        /// <summary>
        /// Always reports a local area network here; Unity reports the device's actual connection.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        public static string persistentDataPath
        {
            get
            {
                string p = EngineLoop.PersistentDataPath ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "ArenaClient");
                Directory.CreateDirectory(p);
                return p;
            }
        }

        public static void Quit() { EngineLoop.QuitRequested = true; }

        /// <summary>No browser here: the address is written to the log.</summary>
        public static void OpenURL(string url) { Debug.Log("[Application.OpenURL] " + url); }
    }

    public static class SystemInfo
    {
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }

        /// <summary>
        /// Unity returns the id the platform gives the device; here, unless EngineLoop.DeviceId is
        /// set, it is the lowercase hex SHA-1 of the machine-id file's contents (or else the
        /// machine name) joined with a slash to the user name.
        /// </summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (EngineLoop.DeviceId != null) return EngineLoop.DeviceId;
                string seed = Environment.MachineName + "/" + Environment.UserName;
                try { if (File.Exists("/etc/machine-id")) seed = File.ReadAllText("/etc/machine-id").Trim() + "/" + Environment.UserName; } catch (IOException) { }
                var hash = System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(seed));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }
    }

    /// <summary>An HTTP GET that a coroutine waits for (yield return www), as the engine's WWW.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
        readonly Task task;
        byte[] body;
        string failure;

        public WWW(string url)
        {
            task = Fetch(url);
        }

        async Task Fetch(string address)
        {
            try
            {
                using (var response = await client.GetAsync(address).ConfigureAwait(false))
                {
                    body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception ex) { failure = ex.Message; body = new byte[0]; }
        }

        public bool isDone { get { return task.IsCompleted; } }
        public override bool keepWaiting { get { return !isDone; } }
        public string error { get { return isDone ? failure : null; } }
        public string text { get { return isDone && body != null ? System.Text.Encoding.UTF8.GetString(body) : ""; } }
        public void Dispose() { }

        public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }
        public static string UnEscapeURL(string s) { return System.Net.WebUtility.UrlDecode(s); }
    }

    public enum TouchPhase { Stationary = 2 }

    public struct Touch
    {
        public int fingerId;
        public TouchPhase phase;
    }

    /// <summary>No device input here: input reaches the game through the widgets' events and pointer handlers.</summary>
    public static class Input
    {
        /// <summary>
        /// Unity's Input.touches is a read-only array of the frame's touches; here it is a writable
        /// list that stays empty unless code fills it.
        /// </summary>
        public static readonly List<Touch> touches = new List<Touch>();
        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 and writable, unlike Unity, where Screen.width and height are
        /// read-only and give the window's size.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;

        /// <summary>The enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (var go in EngineLoop.AllSceneObjects())
                    if (go.activeInHierarchy && go.tag == "MainCamera")
                    {
                        var c = go.GetComponent<Camera>();
                        if (c != null && c.enabled) return c;
                    }
                return null;
            }
        }

        /// <summary>A plain perspective (or orthographic) projection onto a Screen.width x Screen.height screen.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = transform.InverseTransformPoint(position);
            float halfH = orthographic ? orthographicSize : Math.Max(p.z, 1e-4f) * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            float halfW = halfH * Screen.width / Screen.height;
            return new Vector3((p.x / halfW + 1f) * Screen.width / 2f, (p.y / halfH + 1f) * Screen.height / 2f, p.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float z = position.z;
            float halfH = orthographic ? orthographicSize : Math.Max(z, 1e-4f) * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            float halfW = halfH * Screen.width / Screen.height;
            var local = new Vector3((position.x * 2f / Screen.width - 1f) * halfW, (position.y * 2f / Screen.height - 1f) * halfH, z);
            return transform.TransformPoint(local);
        }
    }

    public class Renderer : Component
    {
        public Material material = new Material();
        public Material[] materials = new Material[0];
        public int sortingOrder;
    }

    public class MeshRenderer : Renderer { }

    public class Canvas : Behaviour
    {
        public bool overrideSorting;
        public int sortingOrder;
    }

    public enum WrapMode { Loop = 2 }

    [Serializable]
    public sealed class AnimationEvent
    {
        public float time;
        public string stringParameter;
        public string functionName;
    }

    /// <summary>Art is absent: a clip is described by its length, wrap mode and events alone.</summary>
    public sealed class AnimationClip : Object
    {
        public float length;
        public WrapMode wrapMode;
        public List<AnimationEvent> events = new List<AnimationEvent>();
        public void AddEvent(AnimationEvent evt) { events.Add(evt); }
    }

    /// <summary>
    /// The legacy Animation component over the clips its description lists. Nothing is drawn: a playing clip
    /// only sends its events (SendMessage to the object) as its time passes them; a missing clip plays nothing.
    /// </summary>
    public sealed class Animation : Behaviour
    {
        public List<AnimationClip> clips = new List<AnimationClip>();
        AnimationClip playing;
        float startTime;
        int fired;

        public AnimationClip GetClip(string name) { return clips.Find(c => c != null && c.name == name); }

        public bool Play(string animation)
        {
            playing = GetClip(animation);
            startTime = Time.time;
            fired = 0;
            return playing != null;
        }

        public void Stop(string name) { if (playing != null && playing.name == name) playing = null; }
        public void RemoveClip(string clipName) { clips.RemoveAll(c => c != null && c.name == clipName); }
        public bool IsPlaying(string name) { return playing != null && playing.name == name; }

        internal override void EngineUpdate()
        {
            if (playing == null) return;
            AnimationClip clip = playing;
            float t = Time.time - startTime;
            bool loop = clip.wrapMode == WrapMode.Loop && clip.length > 0f;
            if (loop && t >= clip.length) { t -= clip.length; startTime += clip.length; fired = 0; }
            var due = clip.events.FindAll(e => e.time <= t);
            due.Sort((a, b) => a.time.CompareTo(b.time));
            for (; fired < due.Count && playing == clip; fired++)
                gameObject.SendMessage(due[fired].functionName, due[fired].stringParameter);
            if (!loop && t >= clip.length && playing == clip && clip.wrapMode != WrapMode.Loop) playing = null;
        }
    }

    public struct AnimatorStateInfo
    {
        internal int hash;
        public int fullPathHash { get { return hash; } }
        public bool IsName(string name) { return Animator.StringToHash(name) == hash; }
    }

    /// <summary>
    /// An Animator with no controller asset: it keeps the state last played by name; its parameters drive nothing
    /// (clips have no length, so a played state ends at once and nothing is in transition).
    /// </summary>
    public class Animator : Behaviour
    {
        int state;
        public float speed = 1f;

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name) h = (h ^ c) * 16777619;
                return h;
            }
        }

        /// <summary>
        /// Parameters are ignored here; in Unity they set values on the controller that can drive
        /// transitions.
        /// </summary>
        public void SetBool(string name, bool value) { }
        public void SetBool(int id, bool value) { }
        public void SetFloat(int id, float value) { }
        public void Play(string stateName) { state = StringToHash(stateName.Contains(".") ? stateName : "Base Layer." + stateName); }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { hash = state }; }
        /// <summary>
        /// Always false here; Unity reports whether the layer is blending between states.
        /// </summary>
        public bool IsInTransition(int layerIndex) { return false; }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        /// <summary>
        /// Playback calls do nothing here, so no sound plays, unlike Unity.
        /// </summary>
        public void Play() { }
        public void Pause() { }
        public void UnPause() { }
        public void Stop() { }
    }

    /// <summary>2D physics is not rebuilt: the game's lockstep core does its own collisions.</summary>
    public static class Physics2D
    {
        static readonly HashSet<int> ignored = new HashSet<int>();
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            // The layer pair is only stored here; nothing reads it, whereas in Unity it stops 2D
            // colliders on those layers from colliding.
            int key = Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2);
            if (ignore) ignored.Add(key); else ignored.Remove(key);
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>Screen point to a point in the rectangle's plane, in its local space (no camera: screen space overlay).</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world;
            bool ok = ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world);
            Vector3 local = rect.InverseTransformPoint(world);
            localPoint = new Vector2(local.x, local.y);
            return ok;
        }

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = cam == null ? new Vector3(screenPoint.x, screenPoint.y, rect.position.z) : cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z - cam.transform.position.z));
            // Always true here; Unity returns false when the screen ray does not hit the
            // rectangle's plane.
            return true;
        }
    }
}
