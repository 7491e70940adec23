/*
 * Holds the final standings built from hero agents at game over. SetGameResult turns list position
 * into rank and records which row belongs to the local player by matching PlayerId against
 * GameStateCenter.iPlayerID. GetSelfGameResult returns that row, or null when there is none.
 */
using System.Collections.Generic;
using Lockstep;

public class ResultModel : IModel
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

	private List<ResultData> lstResultData = new List<ResultData>();
	/// <summary>
	/// Index of the local player's row, or -1 after a game in which no agent matched.
	/// </summary>
	private int iMyIndex = 0;

	public ResultModel()
	{
	}

	public void Initial()
	{
	}

	public ResultData[] GetGameResult()
	{
		// ToArray makes a new array, but it holds the same ResultData objects as the list.
		return lstResultData.ToArray();
	}

	public ResultData GetSelfGameResult()
	{
		ResultData dataResult = null;
		if (lstResultData != null && iMyIndex >= 0 && lstResultData.Count > iMyIndex)
		{
			dataResult = lstResultData[iMyIndex];
		}
		return dataResult;
	}

	public void SetGameResult(List<HeroAgent> lstHeroAgent)
	{
		if (lstHeroAgent != null)
		{
			lstResultData.Clear();
			// Reset to -1 so an index from a previous game cannot survive. The later iMyIndex >= 0
			// check then yields null.
			iMyIndex = -1;
			int iCount = lstHeroAgent.Count;
			for (int i = 0; i < iCount; ++i)
			{
				var agent = lstHeroAgent[i];
				ResultData dataItem = new ResultData();
				dataItem.iComboKill = agent.nContinuousKilled;
				dataItem.iDeath = agent.nDeath;
				dataItem.iKill = agent.nKilledTarget;
				dataItem.name = agent.AgentName;
				// The list is not sorted here, so the caller's order decides rank. For example,
				// the agent at index 2 gets rank 3.
				dataItem.iRandking = i + 1;
				dataItem.iScore = agent.TotalExp;
				dataItem.iHeroId = agent.AgentID;
				lstResultData.Add(dataItem);
				// If several agents match the local id, the last one wins.
				if (GameStateCenter.Instance.iPlayerID == agent.PlayerId)
				{
					iMyIndex = i;
				}
			}
		}
	}

	/// <summary>
	/// Builds a placeholder row for the given rank, with the name "---" and zero stats. iHeroId is
	/// left at its default of 0.
	/// </summary>
	private ResultData CreateVoidResultData(int iRank)
	{
		ResultData dataResult = new ResultData
		{
			iRandking = iRank,
			name = "---",
			iScore = 0,
			iDeath = 0,
			iKill = 0,
			iComboKill = 0,
		};
		return dataResult;
	}
}
