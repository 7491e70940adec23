/*
 * Shows the feedback panel when the SHOW_GAME_FEEDBACK_PANEL event arrives, by waking the view and
 * entering the UI. ClosePanel leaves it through LeaveUI.
 */
using Lockstep;
using UnityEngine;
using FrontierSvr;

public class FeedbackControl : BaseControl,IControl
{
    public FeedbackControl()
    {

    }

    public void Initial()
    {
        EventDispatcher<MVCEventDispatcher>.Instance.AddEventListener((int)MVCEventDefineEnum.SHOW_GAME_FEEDBACK_PANEL, (e) =>
        {
            WakeUpView();
            EnterUI();
        });
    }

    #region View Controls
    public void ClosePanel()
    {
        LeaveUI(null, 100);
    }

    public void OnFeedbackClicked()
    {
      
    }

    #endregion

    public void WakeUpView()
    {
        WakeUpUI(this);
    }
}
