/*
 * Shows warning text through its view. ShowWarning carries a plain string. ShowWarningEx carries
 * an MVCNotifyShowTipsWithCallback, whose callback is queued in ationCallback. CloseView hides the
 * view without animation, runs every queued callback once, and then clears them.
 */
using UnityEngine;
using Lockstep;

public class WarningControl : BaseControl, IControl
{
	public delegate void OnShowWarningReq(string strWarning);
    /// <summary>
    /// ViewContainer fills this field from WarningView's method tagged
    /// MVCSink(Name="onShowWarning").
    /// </summary>
    public OnShowWarningReq onShowWarning;

    public System.Action	ationCallback;
    
	public WarningControl()
	{
	}

	public void Initial()
	{
		EventDispatcher<MVCEventDispatcher>.Instance.AddEventListener((int)MVCEventDispatcher.E_EVT_TYPE.EVT_TYPE_ShowWarning, OnShowWarning);
        EventDispatcher<MVCEventDispatcher>.Instance.AddEventListener((int)MVCEventDispatcher.E_EVT_TYPE.EVT_TYPE_ShowWarningEx, OnShowWarningEx);

	}
    public void OnShowWarningEx(IEvent iEvt)
    {
        WakeUpView();
        // The callback is queued only when a view sink is linked and the event is not null.
        if (onShowWarning != null && iEvt != null)
        {
        	MVCNotifyShowTipsWithCallback evt = (MVCNotifyShowTipsWithCallback)iEvt.data;
            string str = evt.strTips;
            if (!string.IsNullOrEmpty(str))
            {
                onShowWarning(str);
            }

            // Callbacks accumulate: two Ex events before a close run both callbacks, in order.
            ationCallback += evt.callback;
        }
        
    }
	public void OnShowWarning(IEvent iEvt)
	{
		WakeUpView();
		if (onShowWarning != null && iEvt != null)
		{
			// The event data must be a string here.
			string str = (string)iEvt.data;
			if (!string.IsNullOrEmpty(str))
			{
				onShowWarning(str);
			}
		}
	}

	public void CloseView()
	{
		LeaveUI(null, 0f); // no animation

        if(ationCallback != null)
        {
            ationCallback();
        }
        ationCallback = null;
	}

	public void WakeUpView()
	{
		WakeUpUI(this);
	}
}
