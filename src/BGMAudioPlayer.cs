/*
 * Plays the background music of the scene being entered and stops it when the scene is left.
 */
public class BGMAudioPlayer : BaseAudioPlayer
{
    public static BGMAudioPlayer Instance { get; private set; }
    string strScene;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    public void EnterScene(string sceneName)
    {
        strScene = sceneName;
        Play("BGM@" + sceneName, true);
    }

    public void LeaveScene(string sceneName)
    {
        if (strScene == sceneName)
        {
            strScene = null;
            GetComponent<UnityEngine.AudioSource>()?.Stop();
        }
    }
}
