/*
 * Turns the game-over event into result rows and shows them. OnGameOver receives the hero list,
 * has ResultModel rebuild its rows, wakes and enters the view, and fires onResultUpdated so the
 * view can read the rows. GetGameResult and GetSelfGameResult copy model rows into this class's
 * own ResultData objects, so callers never hold model instances. OnGameOver only runs after
 * RegistCallbacks has subscribed it.
 */
using UnityEngine;
using System.Collections.Generic;
using Lockstep;

public class ResultControl : BaseControl, IControl
{
    public class ResultData
    {
        public string name;
        public int iRandking;
        public int iKill;
        public int iDeath;
        public int iComboKill;
        public int iScore;
        public int iHeroId;
    }

    public delegate void OnResultUpdated();
	/// <summary>
	/// ViewContainer.LinkControl fills this field by reflection when a view method carries
	/// MVCSink(Name="onResultUpdated"). The field name must keep matching that string.
	/// </summary>
	public OnResultUpdated onResultUpdated;

    public ResultControl()
	{
	}

	public void Initial()
	{
		LinkModel<ResultModel>();
	}

	public void RegistCallbacks()
	{
		EventDispatcher<GameGlobalEventManager>.Instance.AddEventListener((int)GameGlobalEventManager.E_EVT_TYPE.EVT_TYPE_GameOver, OnGameOver);
	}

	private void OnGameOver(IEvent evt)
	{
		// The event data must be a List<HeroAgent> or null. Any other type makes the cast throw.
		List<HeroAgent> lstHeroAgent = (List<HeroAgent>)evt.data;
		ResultModel model = GetModel<ResultModel>();
		if (lstHeroAgent != null && model != null)
		{
			model.SetGameResult(lstHeroAgent);
		}
		// The view is woken before the delegate is checked, because onResultUpdated is only set
		// once ViewContainer links a view to this control.
		WakeUpView();
		if (onResultUpdated != null)
		{
			onResultUpdated();
		}
        EnterUI();
		// Only a Playing state moves to WaitingResult. Any other state is left unchanged.
		if (GameStateCenter.Instance.enumGameState == GameStateCenter.GameState.enumGameState_Playing)
		{
			GameStateCenter.Instance.enumGameState = GameStateCenter.GameState.enumGameState_WaitingResult;
		}
	}

	public ResultData[] GetGameResult()
	{
		ResultData[] dataResult = null;
		ResultModel model = GetModel<ResultModel>();
		if (model != null)
		{
			ResultModel.ResultData[] oriResult = model.GetGameResult();
			if (oriResult != null)
			{
				// With no model the method returns null. An empty model gives an empty array. Each
				// row is copied field by field into a new object.
				dataResult  = new ResultData[oriResult.Length];
				for (int i = 0; i < oriResult.Length; ++i)
				{
					if (dataResult[i] == null)
					{
						dataResult[i] = new ResultData();
					}
					dataResult[i].name = oriResult[i].name;
					dataResult[i].iRandking = oriResult[i].iRandking;
					dataResult[i].iKill = oriResult[i].iKill;
					dataResult[i].iDeath = oriResult[i].iDeath;
					dataResult[i].iComboKill = oriResult[i].iComboKill;
					dataResult[i].iScore = oriResult[i].iScore;
					dataResult[i].iHeroId = oriResult[i].iHeroId;
				}
			}
		}
		return dataResult;
	}

	public ResultData GetSelfGameResult()
	{
		ResultData dataResult = null;
		ResultModel model = GetModel<ResultModel>();
		if (model != null)
		{
			// This is null when the model has no row for the local player, and null is then
			// returned.
			ResultModel.ResultData oriResult = model.GetSelfGameResult();
			if (oriResult != null)
			{
				dataResult  = new ResultData();
				dataResult.name = oriResult.name;
				dataResult.iRandking = oriResult.iRandking;
				dataResult.iKill = oriResult.iKill;
				dataResult.iDeath = oriResult.iDeath;
				dataResult.iComboKill = oriResult.iComboKill;
				dataResult.iScore = oriResult.iScore;
				dataResult.iHeroId = oriResult.iHeroId;
			}
		}
		return dataResult;
	}

	public void ReturnToLobby()
	{
        // The lobby scene loads 0.1 seconds later, on a VPTimer callback.
        VPTimer.In(0.1f, () =>
        {
           ResourcesManager.LoadScene("LobbyScene");
        });
	}

	public void WakeUpView()
	{
        WakeUpUI(this);
    }
}
