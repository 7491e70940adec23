using System;
using System.IO;
using Servers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LoginTests : StandIns
{
    const string Panel = "Canvas/PanelEnterance(Clone)";
    const string Lobby = "Canvas/PanelLobby(Clone)";

    static string LobbyName()
    {
        GameObject name = GameObject.Find(Lobby + "/TxtName");
        return name == null ? null : name.GetComponent<Text>().text;
    }

    static void TypeNickname(string nick)
    {
        GameObject.Find(Panel + "/Panel_ChangeName/InputField").GetComponent<InputField>().text = nick;
        Click(Panel + "/Panel_ChangeName/BtnConfirm");
    }

    [Fact]
    public void ANewDeviceIsAskedForANicknameUntilItsLengthIsValidThenReachesTheLobby()
    {
        StartGame();
        Assert.True(RunUntil(() => GameObject.Find(Panel + "/Panel_ChangeName") != null));

        TypeNickname("ABCDEFGHIJKLMNO");
        GameObject alert = GameObject.Find(Panel + "/Panel_ChangeName/NicknameAlert");
        Assert.Equal("昵称长度非法", alert.GetComponentInChildren<Text>().text);
        Assert.True(RunUntil(() => !alert.activeSelf, 2));

        TypeNickname("ABCDEFGHIJKLMN");
        Assert.True(RunUntil(() => LobbyName() == "ABCDEFGHIJKLMN"));
        Assert.NotEqual(0u, GameStateCenter.Instance.uiMyUIN);
    }

    [Fact]
    public void ARegisteredDeviceSignsInOnItsOwnAndGoesStraightToTheLobby()
    {
        StartToLobby("Bob");
        string device = EngineLoop.DeviceId;
        uint uin = GameStateCenter.Instance.uiMyUIN;
        Restart();

        StartGame(device);
        Assert.True(RunUntil(() => LobbyName() == "Bob"));
        Assert.Equal(uin, GameStateCenter.Instance.uiMyUIN);
    }

    [Fact]
    public void TheDebugLoginSignsInAsAnAccountListedInLoginData()
    {
        StartToLobby("Carol");
        string carol = Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(EngineLoop.DeviceId));
        uint uin = GameStateCenter.Instance.uiMyUIN;
        Restart();
        EngineLoop.PersistentDataPath = Directory.CreateTempSubdirectory().FullName;
        File.WriteAllText(Path.Combine(EngineLoop.PersistentDataPath, "LoginData.txt"), "carol-phone " + carol + "\n");

        StartGame();
        Assert.True(RunUntil(() => GameObject.Find(Panel + "/Panel_ChangeName") != null));
        Click(Panel + "/LoginByTest/BtnDebugLogin");

        Assert.True(RunUntil(() => LobbyName() == "Carol"));
        Assert.Equal(uin, GameStateCenter.Instance.uiMyUIN);
    }

    [Fact]
    public void AfterTwoFailedSignInsTheEnterButtonSignsInByHand()
    {
        int port = ClosedPort();
        string setting = Path.Combine(EngineLoop.DataPath, "Resources", "Settings", "CGIBaseURL.txt");
        string url = File.ReadAllText(setting);
        File.WriteAllText(setting, "http://127.0.0.1:" + port);
        try
        {
            StartGame();
            Assert.True(RunUntil(() => GameObject.Find(Panel) != null));
            Transform enter = GameObject.Find(Panel).transform.Find("BtnEnter");
            Assert.True(RunUntil(() => enter.gameObject.activeSelf, 10));
            Assert.Equal("CGI登陆超时", Warning());

            SignInServer.Start(port, GamePort, 0);
            Click(Panel + "/BtnEnter");
            Assert.False(enter.gameObject.activeSelf);
            Assert.True(RunUntil(() => GameObject.Find(Panel + "/Panel_ChangeName") != null));
        }
        finally { File.WriteAllText(setting, url); }
    }

    [Fact]
    public void AnOldClientIsToldToUpdateAndOnOkOpensTheDownloadAndQuits()
    {
        SignInServer.MinVersion = uint.MaxValue;
        try
        {
            StartGame();
            Assert.True(RunUntil(() => Warning() == "有新版本,请点击确定,将为您跳转至下载链接"));
            Assert.False(EngineLoop.QuitRequested);
            Click("Canvas/PanelWarning2(Clone)/BtnClose");
            Assert.True(EngineLoop.QuitRequested);
        }
        finally { SignInServer.MinVersion = 0; }
    }

    [Fact]
    public void TheSessionSendsAHeartbeatAndReconnectsWhenTheLinkDrops()
    {
        StartToLobby();
        int hellos = Logged("Hello OK"), connects = Logged("OnConnectSucceed");
        Assert.True(RunUntil(() => Logged("Hello OK") >= hellos + 2, 20, 0.25f));

        GameServer.Drop(GameStateCenter.Instance.uiMyUIN);
        Assert.True(RunUntil(() => Logged("OnConnectSucceed") > connects, 20, 0.1f));
    }

    [Fact]
    public void TheGameServerAddressesAreTriedInOrderUntilUsedUp()
    {
        GameStateCenter gs = GameStateCenter.Instance;
        gs.gameSvrAddr = "10.0.0.1:81;127.0.0.1:82";
        gs.ResetIPPool();
        Assert.Equal("10.0.0.1:81", gs.gameSvrIP + ":" + gs.gameSvrPort);
        Assert.True(gs.UseNextIP());
        Assert.Equal("127.0.0.1:82", gs.gameSvrIP + ":" + gs.gameSvrPort);
        Assert.False(gs.UseNextIP());
    }
}
