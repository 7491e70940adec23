/*
 * Plays the UI sound events ("UI@Button@Normal", "UI@Button@Close") of the views in its scene.
 */
public class UIAudioPlayer : BaseAudioPlayer
{
    public static UIAudioPlayer Instance { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    public void PlayEvent(string eventName, bool loop)
    {
        Play(eventName, loop);
    }
}
