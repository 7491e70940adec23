/*
 * Shows the honor panel when the SHOW_GAME_HONOR_PANEL event arrives. It asks HonorModel to fetch
 * the player profile and opens the view at once, without waiting for the reply. When the profile
 * arrives, the onPlayerProfileGet sink raises onUIUpdate so the view can redraw. Each getter reads
 * from the model and returns 0 when the model is missing.
 */
using Lockstep;
using UnityEngine;
using UnityEngine.UI;

public class HonorControl : BaseControl, IControl
{
    public delegate void OnUIUpdate();
    /// <summary>
    /// Raised each time a profile arrives; the view subscribes to it to refresh.
    /// </summary>
    public HonorControl.OnUIUpdate onUIUpdate;

    public HonorControl()
    {

    }

    public void Initial()
    {
        LinkModel<HonorModel>();
        EventDispatcher<MVCEventDispatcher>.Instance.AddEventListener((int)MVCEventDefineEnum.SHOW_GAME_HONOR_PANEL, (e) =>
        {
            // The profile request returns before the data arrives, so the view opens first and the
            // getters return 0 until onUIUpdate fires.
            HonorModel model = GetModel<HonorModel>();
            if (model != null)
            {
                model.GetPlayerProfile();
            }
            WakeUpView();
            EnterUI();
        });
    }

    [MVCModelSink(Name = "onPlayerProfileGet")]
    public void OnPlayerFprofileGet()
    {
        if (onUIUpdate != null)
        {
            onUIUpdate.Invoke();
        }
    }

    public void WakeUpView()
    {
        WakeUpUI(this);
    }

    /// <summary>
    /// The getters below all follow one pattern: 0 if the model is missing, otherwise the model's
    /// value, which is itself 0 until a profile has loaded.
    /// </summary>
    public int GetRoundCount()
    {
        int count = 0;
        HonorModel model = GetModel<HonorModel>();
        if (model != null)
        {
            count = model.GetRoundCount();
        }
        return count;
    }

    public int GetRank1Count()
    {
        int count = 0;
        HonorModel model = GetModel<HonorModel>();
        if (model != null)
        {
            count = model.GetRank1Count();
        }
        return count;
    }

    public long GetRankHighestScore()
    {
        long score = 0;
        HonorModel model = GetModel<HonorModel>();
        if (model != null)
        {
            score = model.GetRankHighestScore();
        }
        return score;
    }

    public int GetContinueKill()
    {
        int killCount = 0;
        HonorModel model = GetModel<HonorModel>();
        if (model != null)
        {
            killCount = model.GetContinueKill();
        }
        return killCount;
    }

    public int GetTotalKill()
    {
        int totalKillCount = 0;
        HonorModel model = GetModel<HonorModel>();
        if (model != null)
        {
            totalKillCount = model.GetTotalKill();
        }
        return totalKillCount;
    }

    #region View Controls
    public void ClosePanel()
    {
        LeaveUI(null, 100);
    }
    #endregion
}
