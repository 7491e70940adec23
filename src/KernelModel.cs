/*
 * Gives the local player's UIN and player ID from GameStateCenter, returning 0 when the checked
 * singleton is missing, and turns Unity's pause and resume callbacks into global MVC events.
 */
using CGI;
using UnityEngine;

public  class KernelModel : MonoBehaviour
{

    public uint GetUIN()
    {
        uint uin = 0;
        if (CGIManager.Instance != null)
        {
            uin = GameStateCenter.Instance.uiMyUIN;
        }
        return uin;
    }

    public int GetSelfPlayerID()
    {
        int id = 0;
        if (GameStateCenter.Instance != null)
        {
            id = GameStateCenter.Instance.iPlayerID;
        }
        return id;
    }

    /// <summary>
    /// Unity passes true on pause and false on resume; the dispatched events carry no payload.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            Log.Debug("pause");
            Lockstep.EventDispatcher<MVCEventDispatcher>.Instance.DispatchEvent((int)GameEventGlobal.LeaveToBackGround);
        }
        else
        { 
            Log.Debug("resume");
            Lockstep.EventDispatcher<MVCEventDispatcher>.Instance.DispatchEvent((int)GameEventGlobal.ResumeToForGround);
        }
    }
}
