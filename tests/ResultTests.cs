using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lockstep;
using Servers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Issue 12: the rank panel, the round's end, the result screen and the way back to the lobby.</summary>
public class ResultTests : StandIns
{
    const string Result = "Canvas/PanelResult(Clone)";

    static List<HeroAgent> Agents()
    {
        return (ManagerContext.GetManager(Managers.AgentManager) as AgentManager).Agents.Cast<HeroAgent>().ToList();
    }

    static string Text(Transform t, string child) { return t.Find(child).GetComponent<Text>().text; }

    /// <summary>A round of the given length, played from the start to the result screen.</summary>
    static HeroAgent PlayToResult(int seconds, bool ai)
    {
        GameServer.RoundSeconds = seconds;
        GameServer.AIPlayers = ai;
        var me = StartBattle(1002) as HeroAgent;
        Assert.True(RunUntil(() => GameObject.Find(Result) != null, seconds + 4));
        RunUntil(() => false, 1.5); // Continue answers after 1.4 s
        return me;
    }

    [Fact]
    public void DuringTheRoundTheRankPanelOrdersTheHeroesByScore()
    {
        GameServer.AIPlayers = true;
        StartBattle(1003, "Ranked");
        RankItemHandler[] rows = GameObject.Find("Canvas/PanelRank").GetComponentsInChildren<RankItemHandler>(true);
        Assert.True(RunUntil(() => rows.All(r => r.gameObject.activeInHierarchy) && rows.Select(r => Text(r.transform, "TxtScore")).Distinct().Count() > 1, 8));

        int[] scores = rows.Select(r => int.Parse(Text(r.transform, "TxtScore"))).ToArray();
        Assert.Equal(scores.OrderByDescending(s => s), scores);
        Assert.Equal(Agents().Select(a => a.AgentName).OrderBy(n => n), rows.Select(r => Text(r.transform, "TxtName")).OrderBy(n => n));
        Assert.Equal(new[] { "Ranked" }, rows.Where(r => r.IsSelf).Select(r => Text(r.transform, "TxtName")));
    }

    [Fact]
    public void AtTheEndTheResultShowsMyRankAndContinueTheWholeScoreboard()
    {
        HeroAgent me = PlayToResult(3, true);
        string panel = me.nRank == 1 ? "PanelRank1" : me.nRank <= 3 ? "PanelRank2-3" : "PanelRank4-8";
        Assert.Equal(me.nRank.ToString(), Text(GameObject.Find(Result + "/" + panel + "(Clone)").transform, "RankNum"));

        Click(Result + "/Btn_Continue");
        var rows = GameObject.Find(Result + "/PanelResult3(Clone)/Scroll View/Viewport/Content").GetComponentsInChildren<ResultRankHandler>(true);
        string[] heroes = { "Blade", "Rosa", "Samurai" };
        Assert.Equal(Agents().OrderBy(a => a.nRank).Select(a => string.Join(",", a.nRank, heroes[a.AgentID - 1001].ToUpper(), a.AgentName,
                a.nKilledTarget, a.nDeath, a.nContinuousKilled, a.TotalExp, "Head_" + heroes[a.AgentID - 1001])),
            rows.Select(r => string.Join(",", new[] { "TxtRank", "TxtHero", "TxtName", "TxtKill", "TxtDeath", "TxtCombo", "TxtScore" }
                .Select(c => Text(r.transform, c)).Concat(new[] { r.transform.Find("ImgHead").GetComponent<Image>().sprite.name }))));
        Assert.Equal("Img_SelfHeroItem(Clone)", rows[me.nRank - 1].name);
        Assert.Equal(me.nRank > 4, GameObject.Find(Result + "/PanelResult3(Clone)/Img_MyRank") != null);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ConfirmReturnsToTheLobbyWhereTheHonourCountsTheRoundAndStartWorksAgain()
    {
        PlayToResult(2, false);
        ulong first = GameStateCenter.Instance.ullRoundID;
        Click(Result + "/Btn_Continue");
        Click(Result + "/PanelResult3(Clone)/Btn_Confirm");
        Assert.True(RunUntil(() => GameObject.Find("Canvas/PanelLobby(Clone)/Lobby_SamuraiHead(Clone)") != null
            && GameStateCenter.Instance.enumGameState == GameStateCenter.GameState.enumGameState_InLobby));

        Click("Canvas/PanelLobby(Clone)/BtnHonor");
        Assert.True(RunUntil(() => GameObject.Find("Canvas/PanelHonor(Clone)/TxtRoundCount") != null
            && Text(GameObject.Find("Canvas/PanelHonor(Clone)").transform, "TxtRoundCount") == "1"));
        Click("Canvas/PanelLobby(Clone)/BtnStart");
        Assert.True(RunUntil(() => LocalAgent() != null && GameStateCenter.Instance.ullRoundID != first, 8));
    }

    [Fact]
    public void RanksGoByScoreThenKillsThenBestStreakThenSeat()
    {
        StartBattle(1001);
        Round round = Rounds.Find(GameStateCenter.Instance.ullRoundID);
        var other = new RoundPlayer { Uin = 7100, Token = 9 };
        lock (round.Players) round.Players.Add(other);
        Stream relay = Join(other.Uin, other.Token, round);
        for (short seat = 1; seat <= 5; seat++)
        {
            byte[] enter = Message(2, new byte[] { 1, 1 }.Concat(RelayServer.UserEnter(seat, 1001, 7100u + (uint)seat, "P" + seat)).ToArray());
            relay.Write(enter, 0, enter.Length);
        }
        Assert.True(RunUntil(() => Agents().Count == 6));

        List<HeroAgent> a = Agents().OrderBy(x => x.GlobalID).ToList(), ranked = null;
        int top = a.Max(x => x.TotalExp) + 100;
        foreach (HeroAgent x in a)
        {
            x.AddExp(top - x.TotalExp);
            x.nKilledTarget = 1;
            x.nContinuousKilled = 0;
        }
        a[2].AddExp(10);
        a[1].nKilledTarget = 2;
        a[3].nContinuousKilled = 3;
        a[5].nKilledTarget = 0;
        EventDispatcher<GameGlobalEventManager>.Instance.AddEventListener((int)GameGlobalEvent.GameOver, e => ranked = (List<HeroAgent>)e.data);
        EventDispatcher<GameGlobalEventManager>.Instance.DispatchEvent((int)GameEvent.GameOver); // as GameControl ends the round

        Assert.Equal(new[] { 2, 1, 3, 0, 4, 5 }, ranked.Select(x => x.GlobalID));
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, ranked.Select(x => x.nRank));
    }
}
