/*
 * Counts frames over each window of duration seconds. When the window ends, it passes frames
 * divided by elapsed time to the registered callback, then starts a new window. Stop freezes
 * counting and Restart opens a fresh window.
 */
using UnityEngine;

public class FPSCounter : MonoBehaviour {

    public float duration = 30f;
    private float deltaTime = 0f;
    private float currentTime;
    private int frameCount;
    private float averageFps;

    public delegate void OnAvgFPSChanged(float avarage);
    private bool bStopped;
    private OnAvgFPSChanged m_avgFPSDelegate;

    void Awake() {
        currentTime = Time.time;
    }

    void OnApplicationPause(bool bPaused) {
        if (bPaused) {
            currentTime = 0f;
            frameCount = 0;
        } else {
            // Resuming starts a new window, so paused time is not averaged.
            currentTime = Time.time;
            frameCount = 0;
        }
    }

    void Update() {
        // Moves the smoothed frame time 10% toward the latest one, e.g. 0.02 and a 0.03 s frame
        // give 0.021.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;

        if (!bStopped) {
            ++frameCount;

            if (Time.time - currentTime >= duration) {
                averageFps = frameCount / (Time.time - currentTime);
                currentTime = Time.time;
                frameCount = 0;

                if (m_avgFPSDelegate != null)
                    m_avgFPSDelegate(averageFps);
            }

        }
    }

    public void Restart() {
        currentTime = Time.time;
        frameCount = 0;
        averageFps = 0;
        bStopped = false;
    }

    public void Stop() {
        bStopped = true;
    }

    public void SetAvgFPSChangedCallback(OnAvgFPSChanged callback) {
        m_avgFPSDelegate = callback;
    }

}
