// The start: it does the engine's part and no more. It creates the GameObject that carries AppRoot, as the
// engine's first scene would, and runs the player loop until Application.Quit. Input reaches the game as the
// engine delivers it, through the widgets' pointer handlers, from commands on standard input:
//   click <path> | text <path> <text> | select <path> <index> | drag <path> <x> <y> | release <path>
//   pause | resume | tree | quit          (<path> as GameObject.Find takes it, e.g. /Canvas/PanelLobby(Clone)/BtnStart)
// Options: --device-id <id> (what SystemInfo.deviceUniqueIdentifier answers), --data <dir> (persistentDataPath).
using System;
using System.Collections.Concurrent;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class Program
{
    static readonly ConcurrentQueue<string> commands = new ConcurrentQueue<string>();

    static int Main(string[] args)
    {
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--device-id") EngineLoop.DeviceId = args[i + 1];
            else if (args[i] == "--data") EngineLoop.PersistentDataPath = args[i + 1];
            else { Console.Error.WriteLine("unknown option " + args[i]); return 2; }
        }
        new System.Threading.Thread(() => { string line; while ((line = Console.ReadLine()) != null) commands.Enqueue(line); }) { IsBackground = true }.Start();
        new GameObject("AppRoot").AddComponent<AppRoot>();
        EngineLoop.Run(() =>
        {
            string line;
            while (commands.TryDequeue(out line)) Execute(line.Trim());
            return false;
        });
        return 0;
    }

    static void Execute(string line)
    {
        string[] w = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        GameObject target = w.Length > 1 ? GameObject.Find(w[1]) : null;
        var data = new PointerEventData(null);
        switch (w[0])
        {
            case "pause": EngineLoop.ApplicationPause(true); return;
            case "resume": EngineLoop.ApplicationPause(false); return;
            case "quit": Application.Quit(); return;
            case "tree": foreach (var root in UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects()) Print(root.transform, ""); return;
        }
        if (target == null) { Console.WriteLine("[host] no active object " + (w.Length > 1 ? w[1] : "")); return; }
        switch (w[0])
        {
            case "click": foreach (var h in target.GetComponents<IPointerClickHandler>()) h.OnPointerClick(data); break;
            case "text": var field = target.GetComponent<InputField>(); if (field == null) Console.WriteLine("[host] no InputField on " + w[1]); else field.text = w.Length > 2 ? w[2] : ""; break;
            case "select": var list = target.GetComponent<Dropdown>(); if (list == null) Console.WriteLine("[host] no Dropdown on " + w[1]); else list.value = int.Parse(w[2]); break;
            case "drag":
                var xy = w[2].Split(' ');
                data.position = new Vector2(float.Parse(xy[0]), float.Parse(xy[1]));
                foreach (var h in target.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
                foreach (var h in target.GetComponents<IDragHandler>()) h.OnDrag(data);
                break;
            case "release": foreach (var h in target.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data); break;
            default: Console.WriteLine("[host] unknown command " + w[0]); break;
        }
    }

    static void Print(Transform t, string indent)
    {
        if (!t.gameObject.activeSelf) return;
        Text text = t.GetComponent<Text>();
        Console.WriteLine(indent + t.name + (t is RectTransform ? "" : string.Format(" ({0:0.00}, {1:0.00})", t.position.x, t.position.z)) + (text != null && text.text.Length > 0 ? " \"" + text.text + "\"" : ""));
        foreach (Transform c in t) Print(c, indent + "  ");
    }
}
