using Servers;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LobbyTests : StandIns
{
    const string Lobby = "Canvas/PanelLobby(Clone)";

    static void ToLobbyWithHeroes()
    {
        StartToLobby();
        Assert.True(RunUntil(() => GameObject.Find(Lobby + "/Lobby_SamuraiHead(Clone)") != null));
    }

    static bool Waiting()
    {
        return GameObject.Find(Lobby + "/BtnStart").GetComponent<StartGameBtn>().waiting;
    }

    static bool Drawn(string hero)
    {
        return GameObject.Find(Lobby + "/P_heroDraw/Lobby_" + hero + "(Clone)") != null;
    }

    [Fact]
    public void TheLobbyShowsTheThreeHeroesAndChoosingOneSwapsTheDrawing()
    {
        ToLobbyWithHeroes();
        Assert.True(RunUntil(() => Drawn("Blade")));
        Assert.True(GameObject.Find(Lobby + "/Lobby_BladeHead(Clone)") != null && GameObject.Find(Lobby + "/Lobby_RosaHead(Clone)") != null);

        Click(Lobby + "/Lobby_RosaHead(Clone)");
        Assert.True(RunUntil(() => Drawn("Rosa") && !Drawn("Blade")));
    }

    [Fact]
    public void StartJoinsARoundAndTheStartNotifyConnectsTheRelayAndLoadsTheBattle()
    {
        ToLobbyWithHeroes();
        Click(Lobby + "/Lobby_SamuraiHead(Clone)");
        Click(Lobby + "/BtnStart");
        Assert.True(Waiting());
        Assert.True(GameObject.Find(Lobby + "/BtnStart/Waiting1") != null);

        Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == "MainScene"));
        GameStateCenter gs = GameStateCenter.Instance;
        Assert.Equal(GameStateCenter.GameState.enumGameState_Playing, gs.enumGameState);
        Assert.Equal(1003, gs.iCurrentHeroID);
        Assert.Equal(gs.ullRoundID, Rounds.Unfinished(gs.uiMyUIN).Id);
        Assert.Equal((ushort)GameServer.RelayPort, Assert.Single(gs.lstRelaySvrHost).ports[0]);
    }

    [Fact]
    public void ARelayThatCannotBeReachedShowsTheFailureTipAndANewJoinIsRefusedWhileThatRoundRuns()
    {
        GameServer.RelayPort = ClosedPort();
        try
        {
            ToLobbyWithHeroes();
            Click(Lobby + "/BtnStart");
            Assert.True(RunUntil(() => Warning() != null && Warning().Contains("加入游戏失败")));
            Assert.False(Waiting());
            Assert.Equal(GameStateCenter.GameState.enumGameState_InLobby, GameStateCenter.Instance.enumGameState);

            Click(Lobby + "/BtnStart");
            Assert.True(RunUntil(() => Warning().StartsWith("加入队列失败：")));
            Assert.False(Waiting());
        }
        finally { GameServer.RelayPort = RelayPort; }
    }

    [Fact]
    public void WithoutAStartNotifyTheJoinTimesOutAfterThirtySeconds()
    {
        GameServer.RoundWait = 1000;
        try
        {
            ToLobbyWithHeroes();
            Click(Lobby + "/BtnStart");
            Assert.True(RunUntil(() => GameStateCenter.Instance.enumGameState == GameStateCenter.GameState.enumGameState_InQueue));
            float start = Time.time;
            RunUntil(() => Warning() != null || Time.time > start + 25, 5, 0.5f);
            Assert.Null(Warning());
            Assert.True(RunUntil(() => Warning() == "加入游戏超时", 10, 0.5f));
            Assert.False(Waiting());
            Assert.Equal(GameStateCenter.GameState.enumGameState_InLobby, GameStateCenter.Instance.enumGameState);
        }
        finally { GameServer.RoundWait = RoundWait; }
    }

    [Fact]
    public void StartIsRefusedWhileThePreviousRoundsResultIsAwaited()
    {
        ToLobbyWithHeroes();
        GameStateCenter.Instance.enumGameState = GameStateCenter.GameState.enumGameState_WaitingResult;
        Click(Lobby + "/BtnStart");
        Assert.Equal("正在等待上一局游戏的结算信息,请稍等一会儿", Warning());
        Assert.False(Waiting());
        Assert.False(RunUntil(() => GameStateCenter.Instance.ullRoundID != 0, 1));
    }

    [Fact]
    public void SettingsShowTheUinToggleMusicAndSoundEffectsAndOpenFeedback()
    {
        ToLobbyWithHeroes();
        Click(Lobby + "/BtnSetting");
        const string Setting = "Canvas/PanelSetting(Clone)";
        Assert.Equal(GameStateCenter.Instance.uiMyUIN.ToString(), GameObject.Find(Setting + "/TxtUIN").GetComponent<Text>().text);

        Click(Setting + "/BtnMusic");
        Click(Setting + "/BtnSoundEffect");
        Assert.Null(GameObject.Find(Setting + "/BtnMusic/Image"));
        Assert.True(RunUntil(() => !GameStateCenter.Instance.bMusicEnable && !GameStateCenter.Instance.bSoundEffectEnable, 3));

        Click(Setting + "/BtnFeedback");
        Assert.NotNull(GameObject.Find("Canvas/PanelFeedback(Clone)"));
        Click("Canvas/PanelFeedback(Clone)/BtnClose");
        Assert.Null(GameObject.Find("Canvas/PanelFeedback(Clone)"));

        Click(Setting + "/BtnMusic");
        Click(Setting + "/BtnClose");
        Assert.Null(GameObject.Find(Setting));
        Assert.True(GameStateCenter.Instance.bMusicEnable);
    }

    [Fact]
    public void HonourShowsTheProfileFromTheSignInService()
    {
        ToLobbyWithHeroes();
        Click(Lobby + "/BtnHonor");
        Assert.True(RunUntil(() => GameObject.Find("Canvas/PanelHonor(Clone)/TxtRoundCount") != null
            && GameObject.Find("Canvas/PanelHonor(Clone)/TxtRoundCount").GetComponent<Text>().text == "0"));
        Click("Canvas/PanelHonor(Clone)/BtnClose");
        Assert.Null(GameObject.Find("Canvas/PanelHonor(Clone)"));
    }

    [Fact]
    public void TheDebugPanelListsTheFlagsAndAToggleWritesOneBack()
    {
        ToLobbyWithHeroes();
        const string Flag = "Canvas/PanelDebug(Clone)/BoolControl(Clone)";
        Assert.Equal("IsRelay", GameObject.Find(Flag + "/Text").GetComponent<Text>().text);
        Click(Flag);
        Assert.True(GameStateCenter.Instance.IsRelay);
    }

    static void ToBattle()
    {
        ToLobbyWithHeroes();
        Click(Lobby + "/BtnStart");
        Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == "MainScene"));
    }

    [Fact]
    public void WhenTheRelayAsksForARelogin_TheClientGoesBackToTheLoginScene()
    {
        ToBattle();
        GameStateCenter gs = GameStateCenter.Instance;
        using (Join(gs.uiMyUIN, gs.nRelayToken, Rounds.Find(gs.ullRoundID)))
            Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == "LoginScene"));
    }

    [Fact]
    public void AClientStartedAgainDuringItsRoundRejoinsIt()
    {
        ToBattle();
        string device = EngineLoop.DeviceId;
        ulong round = GameStateCenter.Instance.ullRoundID;
        Restart();

        StartGame(device);
        Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == "MainScene"));
        Assert.Equal(round, GameStateCenter.Instance.ullRoundID);
        Assert.Equal(GameStateCenter.GameState.enumGameState_Playing, GameStateCenter.Instance.enumGameState);
    }
}
