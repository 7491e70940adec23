/*
 * Calls CGIManager.RunHttpGet against the local CGI service. One test signs a fresh user id in,
 * registers a nickname and signs in again; the other asks for a service that doesn't exist. Each
 * call answers through a callback that sets a local, which RunUntil polls.
 */
using System;
using System.Text;
using CGI;
using UnityEngine;
using Xunit;

public class CGITests : StandIns
{
    const string Cgi = "/cgi-bin/CommonMobileCGI/";

    [Fact]
    public void ANewPlayerSignsInRegistersANicknameAndGetsItBack()
    {
        var cgi = new GameObject("AppRoot").AddComponent<CGIManager>();
        // Format "N" gives 32 hex digits without dashes, so every run signs in as a new player.
        string user = Guid.NewGuid().ToString("N");
        CGILoginResult first = null, second = null;
        NormalResult registered = null;

        cgi.RunHttpGet<CGILoginResult>(Cgi + "TaptapLogin?userid=" + user + "&clientversion=16777216", (ok, error, r) => first = r);
        Assert.True(RunUntil(() => first != null));
        // The nickname is sent as UTF-8, then Base64, then URL-escaped.
        cgi.RunHttpGet<NormalResult>(Cgi + "IOGameRegister?uin=" + first.myuin + "&nick=" +
            WWW.EscapeURL(Convert.ToBase64String(Encoding.UTF8.GetBytes("剑客 one"))), (ok, error, r) => registered = r);
        Assert.True(RunUntil(() => registered != null));
        cgi.RunHttpGet<CGILoginResult>(Cgi + "TaptapLogin?userid=" + user + "&clientversion=16777216", (ok, error, r) => second = r);
        Assert.True(RunUntil(() => second != null));

        Assert.Equal(new[] { 0, 1, 0 }, new[] { first.result, first.newplayer, registered.result });
        Assert.Equal("127.0.0.1:" + GamePort, first.svr_addr);
        // The issued encryption key decodes to 16 bytes.
        Assert.Equal(16, Convert.FromBase64String(first.enckey).Length);
        Assert.Equal(first.myuin, second.myuin);
        // Each sign-in gets a new skey, while the uin stays the same for the same user id.
        Assert.NotEqual(first.skey, second.skey);
        Assert.Equal(0, second.newplayer);
        // The returned nick is read back by Base64-decoding, reading it as UTF-8, and then
        // unescaping.
        Assert.Equal("剑客 one", WWW.UnEscapeURL(Encoding.UTF8.GetString(Convert.FromBase64String(second.nick))));
    }

    [Fact]
    public void AFailedRequestReachesTheCallbackAsAnError()
    {
        var cgi = new GameObject("AppRoot").AddComponent<CGIManager>();
        string error = null;
        bool? ok = null;
        // The result starts non-null, so the final null shows that the callback really did
        // overwrite it.
        NormalResult result = new NormalResult();

        cgi.RunHttpGet<NormalResult>(Cgi + "NoSuchService", (b, e, r) => { ok = b; error = e; result = r; });

        Assert.True(RunUntil(() => ok != null));
        Assert.False(ok);
        // The HTTP status text reaches the callback as the error string, and ok is false.
        Assert.Contains("404", error);
        Assert.Null(result);
    }
}
