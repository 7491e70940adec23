/*
 * Defines payload classes for start-game and tip events, and one numbering of MVC event ids in
 * E_EVT_TYPE, starting at 1. Each other enum here gives its own names to values of that numbering,
 * so members of different enums with equal values address the same event when cast to int. For
 * instance GameEventGlobal.Notify, MVCEventDefineEnum.ERROR_STRING_CHNAGED and
 * EventType.ET_ReqLoginGameSvr_TimeOut all equal 1.
 */
using Lockstep;
using System;


public class MVCRequestStartGameInfo
{
    public int iHeroID;
}

public class MVCNotifyStartGameResult
{
    public bool bOK;
}

public class MVCNotifyShowTipsWithCallback
{
    public string strTips;
    /// <summary>
    /// Action carried with the tip text.
    /// </summary>
    public Action callback;
}

public class MVCEventDispatcher : EventDispatcher<MVCEventDispatcher>
{
    // The ids the MVC listeners register; the other names below are their senders' names for the same ids.
    public enum E_EVT_TYPE
    {
        /// <summary>
        /// Later members count up from 1, so EVT_TYPE_ShowGuide is 13.
        /// </summary>
        EVT_TYPE_ShowWarning = 1,
        EVT_TYPE_ShowWarningEx,
        EVT_TYPE_ShowSetting,
        EVT_TYPE_ShowFeedback,
        EVT_TYPE_ShowHonor,
        EVT_TYPE_BackUpSoundEffectSetting,
        EVT_TYPE_RestoreSoundEffectSetting,
        EVT_TYPE_ApplicationPause,
        EVT_TYPE_ApplicationResume,
        EVT_TYPE_ShowWarningDialog,
        EVT_TYPE_ConnectingRelaySvr,
        EVT_TYPE_FinishConnectingRelaySvr,
        EVT_TYPE_ShowGuide,
    }

    public enum EventType
    {
        ET_ReqLoginGameSvr_TimeOut = E_EVT_TYPE.EVT_TYPE_ShowWarning,
        ET_ShowTips = E_EVT_TYPE.EVT_TYPE_ShowWarningEx,
    }
}

public enum GameEventGlobal
{
    Notify = MVCEventDispatcher.E_EVT_TYPE.EVT_TYPE_ShowWarning,
    NotifyWithCallback = MVCEventDispatcher.E_EVT_TYPE.EVT_TYPE_ShowWarningEx,
    OnSettingClicked = MVCEventDispatcher.E_EVT_TYPE.EVT_TYPE_ShowSetting,
    /// <summary>
    /// Shares value 5 with MVCEventDefineEnum.SHOW_GAME_HONOR_PANEL.
    /// </summary>
    OnHonorClicked = MVCEventDispatcher.E_EVT_TYPE.EVT_TYPE_ShowHonor,
    LeaveToBackGround = MVCEventDispatcher.E_EVT_TYPE.EVT_TYPE_ApplicationPause,
    ResumeToForGround = MVCEventDispatcher.E_EVT_TYPE.EVT_TYPE_ApplicationResume,
    OnConnectingRelaySvr = MVCEventDispatcher.E_EVT_TYPE.EVT_TYPE_ConnectingRelaySvr,
    OnFinishConnectingRelaySvr = MVCEventDispatcher.E_EVT_TYPE.EVT_TYPE_FinishConnectingRelaySvr,
}

public enum MVCEventDefineEnum
{
    SHOW_GAME_FEEDBACK_PANEL = MVCEventDispatcher.E_EVT_TYPE.EVT_TYPE_ShowFeedback,
    SHOW_GAME_HONOR_PANEL = MVCEventDispatcher.E_EVT_TYPE.EVT_TYPE_ShowHonor,
    APPLICATION_PAUSE = MVCEventDispatcher.E_EVT_TYPE.EVT_TYPE_ApplicationPause,
    APPLICATION_RESUME = MVCEventDispatcher.E_EVT_TYPE.EVT_TYPE_ApplicationResume,
    SHOW_WARNING_DIALOG = MVCEventDispatcher.E_EVT_TYPE.EVT_TYPE_ShowWarningDialog,
    ERROR_STRING_CHNAGED = MVCEventDispatcher.E_EVT_TYPE.EVT_TYPE_ShowWarning,
}

public enum ControlEvent
{
    /// <summary>
    /// Equals 3, the same id as GameEventGlobal.OnSettingClicked.
    /// </summary>
    ShowPanel = MVCEventDispatcher.E_EVT_TYPE.EVT_TYPE_ShowSetting,
}

public enum MVCEvent
{
    ShowGuide = MVCEventDispatcher.E_EVT_TYPE.EVT_TYPE_ShowGuide,
}
