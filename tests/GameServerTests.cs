/*
 * Drives CGI sign-in and the game server's TCP login through LoginModel and ConnectionModel.
 * Connected builds an AppRoot holding CGIManager and ConnectMgr, found by type name in
 * ConnectionModel's assembly. It signs a new device in, then connects. LogIn has to run after
 * Connected, and it returns the error text. The second test points the game server address at a
 * closed port and expects a failed connect that ends in a logged timeout.
 */
using System;
using CGI;
using UnityEngine;
using Xunit;

public class GameServerTests : StandIns
{
    /// <summary>Signs a new device in through LoginModel and connects ConnectMgr through ConnectionModel, as the login screen does.</summary>
    static LoginModel Connected()
    {
        var root = new GameObject("AppRoot");
        root.AddComponent<CGIManager>();
        root.AddComponent(typeof(ConnectionModel).Assembly.GetType("TCPConnect.ConnectMgr"));
        var login = new LoginModel();
        login.Initial();
        LoginModel.MVCCGILoginResult? signedIn = null;
        login.onCGILoginReqResult = (r, e) => signedIn = r;
        // A new Guid for each call, so every test signs in as a new device.
        login.ReqCGILogin(Guid.NewGuid().ToString("N"), -1);
        Assert.True(RunUntil(() => signedIn != null));
        Assert.Equal(LoginModel.MVCCGILoginResult.MVCCGI_Login_Success, signedIn);

        var connection = new ConnectionModel();
        connection.Initial();
        bool connected = false;
        connection.onConnectResult = r => connected = r;
        connection.Connect();
        Assert.True(RunUntil(() => connected));
        return login;
    }

    /// <summary>Logs in to the game server through LoginModel; answers the error ("" on success).</summary>
    static string LogIn(LoginModel login)
    {
        string error = null;
        login.onLoginReqResult = (r, e) => error = e;
        login.ReqLogin();
        // The result of the wait is ignored, so a login that never answers returns null.
        RunUntil(() => error != null);
        return error;
    }

    [Fact]
    public void LoginWithTheIssuedSessionSucceedsAndAnUnknownSessionIsRefused()
    {
        LoginModel login = Connected();

        Assert.Equal("", LogIn(login));
        // The player id is the uin cast to int.
        Assert.Equal((int)GameStateCenter.Instance.uiMyUIN, GameStateCenter.Instance.iPlayerID);

        // A session key the server never issued is refused with EN_CODE_CLIENT_INVALID_UIN,
        // followed by ":".
        GameStateCenter.Instance.skey = Convert.ToBase64String(new byte[16]);
        Assert.Equal((int)TCPConnect.EnCodeResult.EN_CODE_CLIENT_INVALID_UIN + ":", LogIn(login));
    }

    [Fact]
    public void ARefusedConnectIsNoConnectionAndEndsInTheConnectTimeout()
    {
        new GameObject("AppRoot").AddComponent(typeof(ConnectionModel).Assembly.GetType("TCPConnect.ConnectMgr"));
        // Nothing listens on this port; ResetIPPool is called after the address changes.
        GameStateCenter.Instance.gameSvrAddr = "127.0.0.1:" + ClosedPort();
        GameStateCenter.Instance.ResetIPPool();
        var connection = new ConnectionModel();
        connection.Initial();
        bool? connected = null;
        connection.onConnectResult = r => connected = r;
        connection.Connect();
        Assert.True(RunUntil(() => connected != null, 10, 0.5f));
        Assert.False(connected);
        // The timeout handler is logged exactly once.
        Assert.Equal(1, Logged("OnConnectTimeout"));
    }
}
