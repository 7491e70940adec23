// Stand-in for the Consolation in-game log console, written from the game's calls: a component that keeps
// the latest log entries (AddLog) and shows each on standard output, where this run has no screen.
using System.Collections.Generic;
using UnityEngine;

namespace Consolation
{
    public class Console : MonoBehaviour
    {
        public struct Entry
        {
            public string message;
        }

        public const int maxEntries = 1000;
        public static readonly List<Entry> entries = new List<Entry>();

        public static void AddLog(string message, string stackTrace, LogType type)
        {
            entries.Add(new Entry { message = message });
            System.Console.WriteLine(message.TrimEnd('\0', '\n'));
            if (entries.Count > maxEntries) entries.RemoveAt(0);
        }
    }
}
