/*
 * Keeps the game server connection alive. Initial links ConnectionModel and connects at once. A
 * successful connect starts a repeating Breath heartbeat. A failed connect is retried with a
 * doubling delay up to three times; after that the next IP from GameStateCenter is tried, and when
 * none is left a warning dialog and an error string are dispatched. After the app resumes, it
 * reconnects only if the pause lasted more than 60 seconds.
 */
using Lockstep;
using System;
using UnityEngine;

public class ConnectionControl : BaseControl, IControl
{
    /// <summary>
    /// Counts failed attempts in a row on the current IP; reset on success and when the limit of 3
    /// is reached.
    /// </summary>
    public int nCurrentReconnectGameSvrTimes = 0;
    private bool bConnected = false;
    private const int nMaxReconnectGameSvrTimes = 3;
    /// <summary>
    /// Doubled before each retry, so retries wait 2, 4 and then 8 seconds.
    /// </summary>
    private float fReconnectGameSvrDelay = 1f;
    private float _pauseTime = 0;

    /// <summary>
    /// One reused handle, cancelled before each reschedule, so only one heartbeat timer is active
    /// at a time.
    /// </summary>
    VPTimer.Handle hHelloTimerHandle = new VPTimer.Handle();
    public void Initial()
    {
        Log.Debug("[ConnectionControl]Initial");
        LinkModel<ConnectionModel>();

        Connect();

        EventDispatcher<MVCEventDispatcher>.Instance.AddEventListener((int)MVCEventDefineEnum.APPLICATION_PAUSE, (e) =>
        { 
            _pauseTime = getNewSecond();
        });
        EventDispatcher<MVCEventDispatcher>.Instance.AddEventListener((int)MVCEventDefineEnum.APPLICATION_RESUME, (e) =>
        {
            // Times are seconds since midnight; adding 86400 before the modulo handles a pause
            // that crosses midnight. Example: paused at 86390 and resumed at 50 gives (50 - 86390
            // + 86400) % 86400 = 60, which is not over 60, so there is no reconnect. A _pauseTime
            // of 0 counts as no pause recorded.
            if (_pauseTime != 0 && (getNewSecond() - _pauseTime + 86400) % 86400 > 60)
			{
				Log.Debug ("reconnect");
				Connect();
			} else
			{
				Log.Debug ("too fast");
			}

			_pauseTime = 0;
        });
    }

    public void Connect()
    {
        ConnectionModel model = GetModel<ConnectionModel>();
        if (model != null)
        {
            model.Connect();
        }
    }

    public void WakeUpView()
    {
        WakeUpUI(this);
    }

    [MVCModelSink(Name = "onConnectResult")]
    public void OnConnectResult(bool bResult)
    {
        if (bResult)
        {
            //连上了，就开始发心跳包
            Log.Debug("连接成功");
            bConnected = true;
            nCurrentReconnectGameSvrTimes = 0;
            fReconnectGameSvrDelay = 1f;

            if (hHelloTimerHandle != null)
            {
                hHelloTimerHandle.Cancel();
            }
            // Breath is scheduled on the shared handle. It only sends while bConnected is true, so
            // ticks after a connection loss send nothing.
            VPTimer.In(10, Breath, 0, 10, hHelloTimerHandle);
        }
        else
        {
            if (nCurrentReconnectGameSvrTimes < nMaxReconnectGameSvrTimes)
            {
                nCurrentReconnectGameSvrTimes++;
                // Example: the first failure retries after 2 seconds, the second after 4 and the
                // third after 8; a fourth failure takes the branch below.
                fReconnectGameSvrDelay = fReconnectGameSvrDelay * 2;
                VPTimer.In(fReconnectGameSvrDelay, Connect);
                Log.Debug("连接失败，" + fReconnectGameSvrDelay + "秒后重试");
                
            }
            else
            {
                // The counter and delay are reset before switching, so the next IP gets its own
                // three retries starting from 1 second.
                nCurrentReconnectGameSvrTimes = 0;
                fReconnectGameSvrDelay = 1f;
                if (GameStateCenter.Instance.UseNextIP())
                {
					Log.Debug("连接失败，" + fReconnectGameSvrDelay + "秒后更换IP重试");
					VPTimer.In(fReconnectGameSvrDelay, Connect);
				}
                else
                {
                    GameStateCenter.Instance.ResetIPPool();
                    Log.Debug("连接失败，失败次数过多,结束重连");

                    EventDispatcher<MVCEventDispatcher>.Instance.DispatchEvent((int)MVCEventDefineEnum.SHOW_WARNING_DIALOG);
                    EventDispatcher<MVCEventDispatcher>.Instance.DispatchEvent((int)MVCEventDefineEnum.ERROR_STRING_CHNAGED, "连接失败");
                }
            }
        }
    }

    [MVCModelSink(Name = "onConnectLostCallback")]
    public void OnConnectLost()
    {
        Log.Debug("连接丢失");
        bConnected = false;

        // A lost connection reconnects through the model straight away, without the retry delay.
        // The exception is when the game state says the CGI login has not happened.
        if(GameStateCenter.Instance.enumGameState != GameStateCenter.GameState.enumGameState_CGINotLogin)
        {
            ConnectionModel model = GetModel<ConnectionModel>();
            if (model != null)
            {
                model.Connect();
            }
        }
        else
        {
            Log.Debug("因为CGI没有登陆不进行重连");
        }
    }

    public void Breath()
    {
        if (bConnected)
        {
            ConnectionModel model = GetModel<ConnectionModel>();
            if (model != null)
            {
                model.Breath();
            }
        }
    }

	/// <summary>
	/// Local clock time as seconds since midnight, from 0 to 86399; the date is ignored.
	/// </summary>
	float getNewSecond ()
	{
		DateTime dt = System.DateTime.Now;

		float seconds = ((dt.Hour *60) + dt.Minute)*60 + dt.Second;
		Log.Debug("getNewSecond " + seconds);
		return seconds;
	}
}
