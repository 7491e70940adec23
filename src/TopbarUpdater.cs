/*
 * Keeps the top bar's kill and death counters and latency indicator current. Start subscribes to
 * the global agent-created event, and the first time a local agent with a view event manager
 * exists, the kill and be-killed handlers are attached to it. Each of those events adds one to its
 * counter and updates the matching label. Latency is read from FrameDataWrapper once at start and
 * then again on a VPTimer schedule, and OnDestroy detaches the listeners.
 */
using UnityEngine;
using UnityEngine.UI;
using Lockstep;

public class TopbarUpdater : MonoBehaviour {
	public Text txtKill;
	public Text txtDeath;
	public int nKill = 0;
	public int nDeath = 0;
    public GameObject Wifi_green;
    public GameObject Wifi_yellow;
    public GameObject Wifi_red;
    public Text Wifi_Text;
    /// <summary>
    /// Stops the kill handlers from being attached twice, since OnCreateAgent can run once for each
    /// agent that is created.
    /// </summary>
    private bool bAttachWithLocal = false;
	/// <summary>
	/// Round-trip thresholds in milliseconds: 40 or less shows green, 100 or more shows red, and
	/// anything in between (41 to 99) shows yellow.
	/// </summary>
	private int nWifiGoodLine = 40;
	private int nWifiBadLine = 100;
	// Use this for initialization
	void Start () {
		Lockstep.EventDispatcher<GameGlobalEventManager>.Instance.AddEventListener ((int)GameEvent.AGENT_CREATED, OnCreateAgent);
		UpdateWiff ();
		VPTimer.In (1f, UpdateWiff, 0, 1f);
	}
	void OnDestroy ()
	{
		EventDispatcher<GameGlobalEventManager>.Instance.RemoveEventListener((int)GameEvent.AGENT_CREATED, OnCreateAgent);
		AgentManager agentManager = ManagerContext.GetManager(Managers.AgentManager) as AgentManager;
		if (agentManager != null)
		{
			LSAgent localAgent = agentManager.GetLocalAgent ();
			if(localAgent != null && localAgent.ViewEventMgr != null)
			{
				bAttachWithLocal = true;
				localAgent.ViewEventMgr.RemoveEventListener ((int)ViewEventType.OnKillAgent, OnKillAgent);
				localAgent.ViewEventMgr.RemoveEventListener ((int)ViewEventType.OnByKill, OnBeKilled);
			}
		}
	}
	
	void OnCreateAgent(IEvent evt)
	{
		if (!bAttachWithLocal)
		{
			AgentManager agentManager = ManagerContext.GetManager (Managers.AgentManager) as AgentManager;
			LSAgent localAgent = agentManager.GetLocalAgent ();
			if (localAgent != null && localAgent.ViewEventMgr != null) 
			{
				bAttachWithLocal = true;
				localAgent.ViewEventMgr.AddEventListener ((int)ViewEventType.OnKillAgent, OnKillAgent);
				localAgent.ViewEventMgr.AddEventListener ((int)ViewEventType.OnByKill, OnBeKilled);
			}
		}
	}

	void OnKillAgent(IEvent evt)
	{
		nKill++;
		if (txtKill != null) 
		{
			txtKill.text = nKill.ToString ();
		}
	}

	void OnBeKilled(IEvent evt)
	{
		nDeath++;
		if (txtDeath != null) 
		{
			txtDeath.text = nDeath.ToString ();
		}
	}

	void UpdateWiff()
	{
		int nRtt = FrameDataWrapper.GetRTT();
		Wifi_Text.text = nRtt.ToString() + "ms";
		// All three icons are cleared first so that exactly one is active after the branch below.
		Wifi_green.SetActive (false);
		Wifi_red.SetActive (false);
		Wifi_yellow.SetActive (false);

		if (nRtt <= nWifiGoodLine) {
			Wifi_Text.color = Color.green;
			Wifi_green.SetActive (true);
		} else if (nRtt >= nWifiBadLine) {
			Wifi_Text.color = Color.red;
			Wifi_red.SetActive (true);
		} else {
			Wifi_Text.color = Color.yellow;
			Wifi_yellow.SetActive (true);
		}
	}

    public void OnSettingClicked()
    {
        ControlContainer container = ControlContainer.Instance;
        if (container != null)
        {
            container.GetControl<SettingControl>(false);
        }
        Lockstep.EventDispatcher<MVCEventDispatcher>.Instance.DispatchEvent((int)ControlEvent.ShowPanel, null);
    }
}
