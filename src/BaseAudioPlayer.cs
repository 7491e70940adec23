/*
 * A sound player component. Every live player is listed so that the settings can pause or resume
 * all players of a kind; a paused player plays nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseAudioPlayer : MonoBehaviour
{
    static readonly List<BaseAudioPlayer> players = new List<BaseAudioPlayer>();
    protected bool bPaused;

    protected virtual void Awake()
    {
        players.Add(this);
    }

    protected virtual void OnDestroy()
    {
        players.Remove(this);
    }

    public static T[] GetAudioPlayers<T>() where T : BaseAudioPlayer
    {
        return players.FindAll(p => p is T).ConvertAll(p => (T)p).ToArray();
    }

    public void PauseAll()
    {
        bPaused = true;
        foreach (var source in GetComponents<AudioSource>())
        {
            source.Pause();
        }
    }

    public void ResumeAll()
    {
        bPaused = false;
        foreach (var source in GetComponents<AudioSource>())
        {
            source.UnPause();
        }
    }

    /// <summary>Plays the clip named by the sound event from Resources; no clip, no sound.</summary>
    protected void Play(string eventName, bool loop)
    {
        AudioSource source = GetComponent<AudioSource>() ?? gameObject.AddComponent<AudioSource>();
        source.clip = Resources.Load<AudioClip>("Audio/" + eventName);
        source.loop = loop;
        if (!bPaused)
        {
            source.Play();
        }
    }
}
