using FrontierSvr;
using tsf4g_tdr_csharp;
using Xunit;

public class MessageTests
{
    static T RoundTrip<T>(tsf4g_csharp_interface msg, out byte[] packed) where T : tsf4g_csharp_interface, new()
    {
        packed = new byte[1024];
        int used = 0;
        Assert.Equal(TdrError.ErrorType.TDR_NO_ERROR, msg.pack(ref packed, packed.Length, ref used));
        var back = new T();
        var src = new TdrReadBuf(ref packed, used);
        Assert.Equal(TdrError.ErrorType.TDR_NO_ERROR, back.unpack(ref src));
        Assert.Equal(used, src.getUsedSize());
        return back;
    }

    [Fact]
    public void TheLoginRequestRoundTripsInNetworkOrderAndAShortBufferIsAnError()
    {
        var req = new CReqLoginXGame { dwUin = 10001, nSessionLen = 3, szSession = new sbyte[] { 1, -2, 3 } };
        req.stClientInfo.szNick = new sbyte[] { 65, -26, -123 };
        req.stClientInfo.nNickLen = 3;
        req.stClientInfo.chGender = 70;
        req.stClientInfo.dwClientVersion = 0x01000000;

        byte[] packed;
        CReqLoginXGame back = RoundTrip<CReqLoginXGame>(req, out packed);

        Assert.Equal(new byte[] { 0, 0, 0x27, 0x11 }, packed[..4]);
        Assert.Equal(req.szSession, back.szSession);
        Assert.Equal(req.stClientInfo.szNick, back.stClientInfo.szNick);
        Assert.Equal(70, back.stClientInfo.chGender);
        Assert.Equal(0x01000000u, back.stClientInfo.dwClientVersion);
        var shortBuf = new TdrReadBuf(ref packed, 10);
        Assert.NotEqual(TdrError.ErrorType.TDR_NO_ERROR, new CReqLoginXGame().unpack(ref shortBuf));
    }

    [Fact]
    public void TheEnterRoundNotifyRoundTripsWithItsNestedArraysAndMessagesConstructOrLoadFreshOrUnpacked()
    {
        var notify = new CRspEnterRoundXGame
        {
            iPlayMode = 1, ullRoundID = 0x0102030405060708, nSeatID = 2, nRelayToken = -7,
            chRelayConnAddrNum = 1,
            astRelayConnAddr = new[] { new TGameRelayConnAddr { nProtocolType = 1, nIPLen = 3, szIP = new sbyte[] { 49, 46, 50 }, chPortNum = 2, Port = new ushort[] { 18082, 65535 } } },
            bCfgAttrNum = 3, CfgAttr = new[] { 6, 180, 20 },
            nEnterRoundNum = 2,
            astEnterRoundInfo = new[]
            {
                new TEnterRoundInfo { iPlayerID = 10001, bIntAttrNum = 1, IntAttr = new[] { 1002 } },
                new TEnterRoundInfo { iPlayerID = -1, bIntAttrNum = 1, IntAttr = new[] { 1003 } },
            },
        };

        byte[] packed;
        CRspEnterRoundXGame back = RoundTrip<CRspEnterRoundXGame>(notify, out packed);

        Assert.Equal(notify.ullRoundID, back.ullRoundID);
        Assert.Equal(new short[] { 2, -7 }, new[] { back.nSeatID, back.nRelayToken });
        Assert.Equal(new ushort[] { 18082, 65535 }, back.astRelayConnAddr[0].Port);
        Assert.Equal(notify.astRelayConnAddr[0].szIP, back.astRelayConnAddr[0].szIP);
        Assert.Equal(new[] { 6, 180, 20 }, back.CfgAttr);
        Assert.Equal(new[] { 1002, 1003 }, new[] { back.astEnterRoundInfo[0].IntAttr[0], back.astEnterRoundInfo[1].IntAttr[0] });
        Assert.Equal(-1, back.astEnterRoundInfo[1].iPlayerID);

        byte[] zeros = new byte[65536];
        int loaded = 0;
        Assert.Equal(TdrError.ErrorType.TDR_NO_ERROR, back.load(ref zeros, zeros.Length, ref loaded, 0));
        Assert.Equal(TdrError.ErrorType.TDR_NO_ERROR, new CRspEnterRoundXGame().load(ref zeros, zeros.Length, ref loaded, 0));
        Assert.Equal(TdrError.ErrorType.TDR_NO_ERROR, back.construct());
        Assert.Equal(TdrError.ErrorType.TDR_NO_ERROR, new CRspEnterRoundXGame().construct());
        Assert.Equal(TdrError.ErrorType.TDR_NO_ERROR, new CReqFinishRoundXGame().construct());
        var board = RoundTrip<CRspRoundBoardXGame>(new CRspRoundBoardXGame { nRoundBoardNum = 1, astRoundBoardInfo = new[] { new TBoardRoundInfo() } }, out packed);
        Assert.Equal(TdrError.ErrorType.TDR_NO_ERROR, board.construct());
    }
}
