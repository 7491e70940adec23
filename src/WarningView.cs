/*
 * Displays the warning text and schedules an automatic close. Each new warning cancels the pending
 * close and restarts the timer for fWarningDuration seconds, 2 by default, after which
 * control.CloseView runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class WarningView : BaseView<WarningControl>, IView
{
	public GameObject txtWarning;
	public float fWarningDuration = 2f;

	VPTimer.Handle hDisappearTimer = new VPTimer.Handle();

	public void Awake()
	{
		AddSelfToViewContainer(typeof(WarningControl), this);
	}

	public void OnEnterBegin()
	{
		ShowInFrontOfAll();
	}

	[MVCSink(Name="onShowWarning")]
	public void OnShowWarning(string str)
	{
		if (txtWarning != null)
		{
			Text txt = txtWarning.GetComponent<Text>();
			if (txt != null)
			{
				txt.text = str;
			}
		}
		// Cancelling first stops an earlier warning's timer from closing the newer text early.
		hDisappearTimer.Cancel();
		VPTimer.In(fWarningDuration, ()=>{
			if (control != null)
			{
				control.CloseView();
			}
		}, hDisappearTimer);
	}
}
