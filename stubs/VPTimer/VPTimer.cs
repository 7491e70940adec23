// Stand-in for the vp_Timer scheduling library (named VPTimer in this game), written from the game's calls:
// In(delay, callback[, iterations, interval][, handle]), Handle.Active/Cancel, CancelAll(methodName).
// Timers run on Time.time from a hidden object kept across scene loads, so a scene change does not cancel them;
// a timer whose callback belongs to a destroyed object is dropped.
using System.Collections.Generic;
using UnityEngine;

public class VPTimer : MonoBehaviour
{
    public delegate void Callback();

    public class Handle
    {
        internal Event owner;
        public bool Active { get { return owner != null && !owner.cancelled; } }
        public void Cancel() { if (owner != null) owner.cancelled = true; owner = null; }
    }

    internal class Event
    {
        internal Callback callback;
        internal float due, interval;
        internal int iterationsLeft;
        internal bool cancelled;
    }

    static VPTimer instance;
    readonly List<Event> events = new List<Event>();

    static VPTimer Instance
    {
        get
        {
            if (instance == null)
            {
                var go = new GameObject("VPTimers");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<VPTimer>();
            }
            return instance;
        }
    }

    public static void In(float delay, Callback callback, Handle timerHandle = null)
    {
        In(delay, callback, 1, 0f, timerHandle);
    }

    /// <summary>Calls back after delay, then every interval; iterations 0 repeats until cancelled.</summary>
    public static void In(float delay, Callback callback, int iterations, float interval, Handle timerHandle = null)
    {
        if (callback == null) return;
        if (timerHandle != null) timerHandle.Cancel();
        var e = new Event { callback = callback, due = Time.time + delay, interval = interval, iterationsLeft = iterations };
        if (timerHandle != null) timerHandle.owner = e;
        Instance.events.Add(e);
    }

    /// <summary>Cancels every timer whose callback method has that name.</summary>
    public static void CancelAll(string methodName)
    {
        if (instance == null) return;
        foreach (var e in instance.events)
            if (e.callback.Method.Name == methodName) e.cancelled = true;
    }

    void Update()
    {
        foreach (var e in events.ToArray())
        {
            if (e.cancelled) continue;
            object target = e.callback.Target;
            if (target is Object o && o == null) { e.cancelled = true; continue; }
            if (Time.time < e.due) continue;
            if (e.iterationsLeft == 1) e.cancelled = true;
            else
            {
                if (e.iterationsLeft > 1) e.iterationsLeft--;
                e.due += Mathf.Max(e.interval, 0.0001f);
            }
            try { e.callback(); }
            catch (System.Exception ex) { Debug.LogException(ex); }
        }
        events.RemoveAll(e => e.cancelled);
    }
}
