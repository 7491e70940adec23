/*
 * The settings panel view. Clicking a toggle flips its "Image" child at once and caches the wanted
 * value. The value is applied through the control after a 1 second VPTimer delay, with one handle
 * per toggle. Closing the panel applies any pending change immediately before the control closes
 * it. OnEnterBegin syncs the UIN text and both checkmarks from the control's current state.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingView : BaseView<SettingControl>, IView
{
	[SerializeField]
	public GameObject _musicButton;

	[SerializeField]
	public GameObject _soundEffectButton;

	[SerializeField]
	public Text txtUIN;

	/// <summary>
	/// These hold the desired state shown in the UI until the delayed apply runs.
	/// </summary>
	private bool bCacheValueMusic = false;
	private bool bCacheValueSoundEffect = false;

	/// <summary>
	/// Handles let OnCloseClicked detect and cancel a pending delayed apply.
	/// </summary>
	private VPTimer.Handle hMusicEnable = new VPTimer.Handle();
	private VPTimer.Handle hSoundEffectEnable = new VPTimer.Handle();

	public void Awake()
	{
		AddSelfToViewContainer(typeof(SettingControl), this);
		if (gameObject != null)
		{
			// The panel starts hidden until the control enters the UI.
			gameObject.SetActive(false);
		}
	}

	public void OnEnterBegin()
	{
		ShowInFrontOfAll();

		// 玩家id
		if (txtUIN != null && control != null)
		{
			txtUIN.text = control.GetUIN().ToString();
		}

		// 背景音乐选项
		if (_musicButton != null && control != null)
		{
			// The active state of the "Image" child is the on/off state shown to the player.
			GameObject objMusic = Utils.GetChild(_musicButton, "Image");
			objMusic.SetActive(control.IsMusicEnable());
		}

		// 游戏效果音选项
		if (_soundEffectButton != null && control != null)
		{
			GameObject objSoundEffect = Utils.GetChild(_soundEffectButton, "Image");
			objSoundEffect.SetActive(control.IsSoundEffectEnable());
		}
	}

	public void OnFeedbackClicked()
	{
		if (control != null)
		{
			control.ShowFeedbackPanel();
		}
	}

	public void OnCloseClicked()
	{
		if (hMusicEnable.Active)
		{
			hMusicEnable.Cancel();
			// Applies the pending change now so it is not lost when the panel closes.
			SetMusicEnable();
		}

		if (hSoundEffectEnable.Active)
		{
			hSoundEffectEnable.Cancel();
			SetSoundEffectEnable();
		}

		if (control != null)
		{
			control.ClosePanel();
		}
	}

	public void OnMusicClicked()
	{
		if (_musicButton != null)
		{
			GameObject objMusic = Utils.GetChild(_musicButton, "Image");
			if (objMusic != null)
			{
				bool bActive = objMusic.activeSelf;
				objMusic.SetActive(!bActive);
				// For example, if music is on, a click hides the image and caches false, and one
				// second later music is disabled.
				bCacheValueMusic = !bActive;

				VPTimer.In(1.0f, SetMusicEnable, hMusicEnable);
			}
		}
	}

	private void SetMusicEnable()
	{
		// Only acts when the cached value differs. A quick on-off double click therefore changes
		// nothing.
		if (control != null && bCacheValueMusic != control.IsMusicEnable())
		{
			control.SetMusicEnable(bCacheValueMusic);
		}
	}

	public void OnSoundEffectClicked()
	{
		if (_soundEffectButton != null)
		{

			GameObject objSFX = Utils.GetChild(_soundEffectButton, "Image");
			if (objSFX != null)
			{
				bool bActive = objSFX.activeSelf;
				objSFX.SetActive(!bActive);
				bCacheValueSoundEffect = !bActive;

				VPTimer.In(1.0f, SetSoundEffectEnable, hSoundEffectEnable);
			}
		}
	}

	private void SetSoundEffectEnable()
	{
		if (control != null && bCacheValueSoundEffect != control.IsSoundEffectEnable())
		{
			control.SetSoundEffectEnable(bCacheValueSoundEffect);
		}
	}
}
