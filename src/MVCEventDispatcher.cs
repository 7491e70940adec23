using Lockstep;
using System;


public class MVCRequestStartGameInfo
{
    public int iHeroID;
}

public class MVCNotifyStartGameResult
{
    public bool bOK;
}

public class MVCNotifyShowTipsWithCallback
{
    public string strTips;
    public Action callback;
}

public class MVCEventDispatcher : EventDispatcher<MVCEventDispatcher>
{
}
