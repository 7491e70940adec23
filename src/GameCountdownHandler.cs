/*
 * Shows the remaining round time as minutes and seconds. Start stores the round length in frames
 * and draws it once. From game start, a core timer repeats UpdateCountDown, which subtracts the
 * influenced frame count and divides by the round's frames per second.
 */
using UnityEngine;
using Lockstep;
using UnityEngine.UI;

public class GameCountdownHandler : BehaviourHelper
{
    [SerializeField]
    private Text _Text;
    private int _CountDownFrames;

    private int _Minute;
    private int _Second;

    void Start()
    {
        _CountDownFrames = GameStateCenter.Instance.iFPS * GameStateCenter.Instance.iRoundDuration;
        UpdateCountDown();
    }

    protected override void OnGameStart()
    {
        CoreTimerManager ctm = ManagerContext.GetManager(Managers.CoreTimerManager) as CoreTimerManager;
        ctm.In(0, UpdateCountDown, 0, LockstepManager.FrameRate);
    }

    void UpdateCountDown()
    {
        LockstepManager lockstepManager = ManagerContext.GetManager(Managers.LockstepManager) as LockstepManager;
        int remainFrameCount = _CountDownFrames - lockstepManager.InfuenceFrameCount;

        // For example, 1250 frames left at 20 frames per second gives 62 s, shown as 1:02.
        int totalSecond = remainFrameCount / GameStateCenter.Instance.iFPS;
        _Minute = totalSecond / 60;
        _Second = totalSecond - 60 * _Minute;
        _Text.text = string.Format("{0}:{1:00}", _Minute, _Second);
    }
}
