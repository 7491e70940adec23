/*
 * Controls the settings panel. The ShowSetting event opens its view. Music and sound-effect flags
 * are stored in GameStateCenter and applied to the audio players. A BackUp/Restore event pair
 * saves the current sound-effect flag and mutes effects, then later restores the saved value.
 */
using UnityEngine;
using Lockstep;

public class SettingControl : BaseControl, IControl
{
	/// <summary>
	/// Holds the flag captured by the last backup. It defaults to false, so a restore with no prior
	/// backup disables effects.
	/// </summary>
	private bool bBackUpSoundEffect = false; 

	public SettingControl()
	{
	}

	public void Initial()
	{
		EventDispatcher<MVCEventDispatcher>.Instance.AddEventListener((int)MVCEventDispatcher.E_EVT_TYPE.EVT_TYPE_ShowSetting, 
			(IEvent e)=>{
				WakeUpView();
				EnterUI();
			});

		// below aim to record the soundvalue setting by individual settingloadingpanle.
		EventDispatcher<MVCEventDispatcher>.Instance.AddEventListener((int)MVCEventDispatcher.E_EVT_TYPE.EVT_TYPE_BackUpSoundEffectSetting, 
			(IEvent e)=>{
				// A second backup before a restore reads the already-false flag, so the restore
				// then leaves effects off.
				bBackUpSoundEffect = GameStateCenter.Instance.bSoundEffectEnable;
				SetSoundEffectEnable(false);
			});

		EventDispatcher<MVCEventDispatcher>.Instance.AddEventListener((int)MVCEventDispatcher.E_EVT_TYPE.EVT_TYPE_RestoreSoundEffectSetting, 
			(IEvent e)=>{
				SetSoundEffectEnable(bBackUpSoundEffect);
			});
	}

    public bool IsMusicEnable()
    {
        return GameStateCenter.Instance.bMusicEnable;
    }

    public void SetMusicEnable(bool bEnable)
    {
        GameStateCenter.Instance.bMusicEnable = bEnable;
		
		if (bEnable)
		{
		    // Music is applied only through the BGMAudioPlayer singleton.
		    BGMAudioPlayer.Instance.ResumeAll();
		}
		else
		{
		    BGMAudioPlayer.Instance.PauseAll();
		}
    }

    public bool IsSoundEffectEnable()
    {
        return GameStateCenter.Instance.bSoundEffectEnable;
    }

	private void ResumePlayers<T>() where T : BaseAudioPlayer
	{
		// Collects every live player of type T and pauses or resumes each one.
		var players = BaseAudioPlayer.GetAudioPlayers<T>();
		for (int i=0, length=players.Length;i<length;++i)
		{
		   players[i].ResumeAll();
		}
	}

	private void PausePlayers<T>() where T : BaseAudioPlayer
	{
		var players = BaseAudioPlayer.GetAudioPlayers<T>();
		for (int i=0, length=players.Length;i<length;++i)
		{
		   players[i].PauseAll();
		}
	}

    public void SetSoundEffectEnable(bool bEnable)
    {
        GameStateCenter.Instance.bSoundEffectEnable = bEnable;
		
		// Sound effects cover both UIAudioPlayer and AnimatorAudioPlayer instances.
		if (bEnable)
		{
			ResumePlayers<UIAudioPlayer>();
			ResumePlayers<AnimatorAudioPlayer>();
		}
		else
		{
			PausePlayers<UIAudioPlayer>();
			PausePlayers<AnimatorAudioPlayer>();
		}
    }

	public uint GetUIN()
	{
		return GameStateCenter.Instance.uiMyUIN;
	}

    public string GetNotice()
    {
		return string.Empty;
    }

	public void ShowFeedbackPanel()
	{
		ControlContainer container = ControlContainer.Instance;
		if (container != null)
		{
			// The FeedbackControl is fetched from the container before the event is dispatched, so
			// it is in place when ShowFeedback goes out.
			container.GetControl<FeedbackControl>(false);
		}
		EventDispatcher<MVCEventDispatcher>.Instance.DispatchEvent((int)MVCEventDispatcher.E_EVT_TYPE.EVT_TYPE_ShowFeedback, null);
	}

	public void ClosePanel()
	{
		// Leaves with a 100f argument, whereas WarningControl passes 0f for no animation.
		LeaveUI(null, 100f);
	}

	public void WakeUpView()
	{
		WakeUpUI(this);
	}
}
