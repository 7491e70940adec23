/*
 * Runs the match loop for the battle scene. Awake reads the round length, sets the local agent ID
 * and subscribes to network frame, loading-finished and agent-created events. InitGame seeds the
 * shared random generator, replays the frames already loaded, and asks to join if there is no
 * local agent. Each Update fetches newly ready frames and steps the lockstep simulation on a 0.05
 * s beat, switching to back-to-back steps while frames are pending. The game ends once the
 * influenced frame count reaches iFPS × iRoundDuration. When the local hero is created, the attack
 * and skill buttons are attached.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using FastCollections;
using Lockstep;

public class GameControl : GameManager
{
    private float BeginSimulateTime;
    /// <summary>
    /// Seconds per simulation step; 0.05 matches the 20-frames-per-second maths in the cooldown
    /// text and the countdown.
    /// </summary>
    private float FrameLength;


    [SerializeField]
    private SelectSkillPanel selectSkillPanel;
    [SerializeField]
    private SelectedSkillPanel selectedSkillPanel;

    [SerializeField]
    private Text countDownTime;
    [SerializeField]
    private Text TestRotation;
    /// <summary>
    /// The frame at which the round ends; for example, iFPS 20 and iRoundDuration 180 give 3600.
    /// </summary>
    private int _MaxFrameNum = 0;

    private GameState _GameState = GameState.None;
    /// <summary>
    /// True while the loop steps on every Update to catch up; false while it waits a full
    /// FrameLength between steps.
    /// </summary>
    private bool bForceSimulate = true; 
    private bool bEnableLocalRotation = false;
    /// <summary>
    /// Guards the Update fallback, which builds a load command from the relay when no
    /// loading-finished event has arrived.
    /// </summary>
    private bool _hasLoadingFrameFinish = false;
    private BehaviourHelper[] _helpers;
    void Awake()
    {
        base.Awake();

        _hasLoadingFrameFinish = false;

        _MaxFrameNum = GameStateCenter.Instance.iFPS * GameStateCenter.Instance.iRoundDuration;
        FrameLength = LockstepManager.BaseDeltaTime;

        PassiveSkillManager psm = ResourcesManager.ResourcesLoad("Asset/PassiveSkillDatas") as PassiveSkillManager;
        psm.Initialize();

        AgentManager am = ManagerContext.GetManager(Managers.AgentManager) as AgentManager;
        am.LocalAgentId = GameStateCenter.Instance.nSeatID;
        Log.Debug("Local AgentId:" + am.LocalAgentId);
        EventDispatcher<NetworkEventManager>.Instance.AddEventListener((int)NetworkEvent.FrameData, OnFrameData);
        EventDispatcher<NetworkEventManager>.Instance.AddEventListener((int)NetworkEvent.LoadingFrameFinish, OnLoadingFrameFinish);
        EventDispatcher<NetworkEventManager>.Instance.AddEventListener((int)NetworkEvent.ResumeFinish, OnResumeFinish);
        EventDispatcher<GameGlobalEventManager>.Instance.AddEventListener((int)GameEvent.CreateAgent, OnCreateAgent);

        _GameState = GameState.None;
    }

    void OnDestroy()
    {
        base.OnDestroy();
        VPTimer.CancelAll("UpdateWiff");
        EventDispatcher<NetworkEventManager>.Instance.RemoveEventListener((int)NetworkEvent.FrameData, OnFrameData);
        EventDispatcher<NetworkEventManager>.Instance.RemoveEventListener((int)NetworkEvent.LoadingFrameFinish, OnLoadingFrameFinish);
        EventDispatcher<NetworkEventManager>.Instance.RemoveEventListener((int)NetworkEvent.ResumeFinish, OnResumeFinish);
        EventDispatcher<GameGlobalEventManager>.Instance.RemoveAllEventListeners();
        FrameDataWrapper.DisConnectRelaySvr();
    }

    private void CatchUp(ref TCMD_LOAD_FRAME stCmd)
    {
        // All loaded frames are fetched first, and then Simulate(true) runs once to process them.
        for (uint i = 0; i < stCmd.m_uiAllLoadFrameNum; i++)
        {
            FrameDataWrapper.FetchFrameData();
        }
        Simulate(true);
    }

    private void OnResumeFinish(IEvent evt)
    {
        _GameState = GameState.Playing;
        // Resume reuses the catch-up path; the event data carries the number of frames to fetch.
        TCMD_LOAD_FRAME stCmd = (TCMD_LOAD_FRAME)evt.data;
        CatchUp(ref stCmd);
    }

    #region Test

    /// <summary>
    /// Spawns an AI hero facing up at a random free grid cell, or at the origin when no cell is
    /// free. It then attaches BaseAILogic and dispatches CreateAgent, just as a player spawn would.
    /// </summary>
    private void BaseAddAi(int seatID, int HeroID, int PlayerID, string name)
    {
        AgentManager am = ManagerContext.GetManager(Managers.AgentManager) as AgentManager;
        BehaviourHelperManager bhm = ManagerContext.GetManager(Managers.BehaviourHelperManager) as BehaviourHelperManager;
        GridManager gm = ManagerContext.GetManager(Managers.GridManager) as GridManager;

        int count = gm.AvailableGridsCount;
        Vector2d pos ;
        pos = new Vector2d();
        Vector2d rot = Vector2d.up;

        if (count > 0)
        {
            // The index is drawn from RandRange, which InitGame seeds from the frame data, so this
            // draw uses the shared sequence.
            int randIndex = RandRange.RangedRandom(0, count);
            var node = gm.AvailableGrids[randIndex];
            pos.x = gm.GetWorldX(node.GridX);
            pos.y = gm.GetWorldY(node.GridY);
        }
        LSAgent aiAgent = am.CreateHero(seatID, PlayerID, HeroID , 0, name, pos, rot);
        if (aiAgent != null)
        {
            am.AddAgent(aiAgent as HeroAgent);
            var aiHelper = aiAgent.gameObject.AddComponent<BaseAILogic>();
            aiHelper.Initialize(aiAgent);
            EventDispatcher<GameGlobalEventManager>.Instance.DispatchEvent((int)GameEvent.CreateAgent, aiAgent);
        }
        else
        {
            Log.Debug("Create Agent error:" + HeroID);
        }
    }

    private void AddAi()
    {
    }
    #endregion

    private void InitGame(ref TCMD_LOAD_FRAME frame)
    {
        // Seeding must come before AddAi and the catch-up replay, since both can draw from
        // RandRange.
        RandRange.InitState(FrameDataWrapper.GetRandomSeed());
        AddAi();
        CatchUp(ref frame);
        AgentManager am = ManagerContext.GetManager(Managers.AgentManager) as AgentManager;
        // The replay runs first so that a local agent created by earlier frames is found here; a
        // join request is sent only when there is none.
        if (am.GetLocalAgent() == null)
        {
            //发送加入请求
            EventDispatcher<GameGlobalEventManager>.Instance.DispatchEvent((int)GameEvent.JoinGameRequest);
            Log.Debug("send join command");
        }
        else
        {
            Log.Debug("Local User has exit, do not send join command");
        }

        // Update stays in its waiting branch until the state switches to Playing here.
        _GameState = GameState.Playing;

        if (BGMAudioPlayer.Instance != null)
        {
            BGMAudioPlayer.Instance.EnterScene("MainScene");
        }
        EventDispatcher<MVCEventDispatcher>.Instance.DispatchEvent((int)MVCEvent.ShowGuide);
    }

    private void OnLoadingFrameFinish(IEvent evt)
    {
        if (_hasLoadingFrameFinish)
        {
            return;
        }
        _hasLoadingFrameFinish = true;
        TCMD_LOAD_FRAME stCmd = (TCMD_LOAD_FRAME)evt.data;
        InitGame(ref stCmd);
    }

    private void OnCreateAgent(IEvent evt)
    {
        // In relay mode the buttons are not wired at all.
        if (GameStateCenter.Instance.IsRelay)
        {
            return;
        }
        var agent = evt.data as LSAgent;
        AgentManager am = ManagerContext.GetManager(Managers.AgentManager) as AgentManager;
        // Only the local player's hero gets the on-screen buttons and the skill panels.
        if (agent.GlobalID == am.LocalAgentId)
        {
            GameObject btnAttack = this.transform.Find("/Canvas/BtnAttack").gameObject;
            AttackInputControl attackInputControl = btnAttack.AddComponent<AttackInputControl>();
            attackInputControl.Initialize(agent);
            attackInputControl.RegisterCDEvent(agent.AttackAbility);

            GameObject btnSkill = this.transform.Find("/Canvas/BtnSkill").gameObject;
            SkillInputControl skillInputControl = null;
            // Blade skills get the specialised button subclass; every other skill ability gets the
            // plain SkillInputControl.
            if (agent.SkillAbility as BladeSkillAbility)
            {
                skillInputControl = btnSkill.AddComponent<BladeSkillInputControl>();
            }
            else
            {
                skillInputControl = btnSkill.AddComponent<SkillInputControl>();
            }
            // Initialize must come before RegisterCDEvent, because it looks up the CDMask and
            // CDText children that the cooldown callbacks use.
            skillInputControl.Initialize(agent);
            skillInputControl.RegisterCDEvent(agent.SkillAbility);
            selectSkillPanel.Initialize(agent as HeroAgent);
            selectedSkillPanel.Initialize(agent as HeroAgent);
        }
    }

    #region IEvent Callback
    private void OnFrameData(IEvent evt)
    {
        FrameData data = evt.data as FrameData;

        CommandManager cm = ManagerContext.GetManager(Managers.CommandManager) as CommandManager;
        cm.ProcessPacket(data.FrameCount, data.Data, data.nDataLen);
    }
    #endregion


    void Update()
    {
        // Before play starts, Update only triggers the relay-side initial load, once, and then
        // waits.
        if (_GameState != GameState.Playing)
        {
            if (_hasLoadingFrameFinish == false)//relay
            {
                TCMD_LOAD_FRAME load;
                load = new TCMD_LOAD_FRAME();
                load.m_uiCurLoadFrameNum = RelaySvr.GetLoadReadyFrameNum();
                load.m_uiAllLoadFrameNum = load.m_uiCurLoadFrameNum;
                InitGame(ref load);
                _hasLoadingFrameFinish = true;
            }
            return;
        }
        FrameManager fm = ManagerContext.GetManager(Managers.FrameManager) as FrameManager;
        int readyFrameNum = (int)FrameDataWrapper.GetLoadReadyFrameNum();
        // Pulls every frame reported ready, starting one before fm.NextFrame.
        for (int i = fm.NextFrame - 1; i < readyFrameNum; i++)
        {
            FrameDataWrapper.FetchFrameData();
        }

        if (bForceSimulate)
        {
            // In catch-up mode Simulate is called on every Update. A false return keeps catch-up
            // on, and PreSimulate runs at most once per FrameLength while it lasts.
            bForceSimulate = !Simulate();
            if (bForceSimulate)
            {
                float elapsed = Time.time - BeginSimulateTime;
                // The 0.001 s tolerance lets a step fire when Update lands just short of
                // FrameLength, for example at 0.0495 s.
                if (elapsed >= FrameLength || FrameLength - elapsed <= 0.001f)
                {
                    PreSimulate();
                    BeginSimulateTime = Time.time;
                }
            }
            else
            {
                // Even after a successful step, pending influence frames send the loop back into
                // catch-up mode.
                if (_LockstepManager.PreInfuenceFrameCount > 0)
                {
                    bForceSimulate = true;
                    BeginSimulateTime = Time.time;
                }
                else
                    BeginSimulateTime = Time.time;
            }
        }
        else
        {
            float elapsed = Time.time - BeginSimulateTime;
            if (elapsed >= FrameLength || FrameLength - elapsed <= 0.001f)
            {
                // In paced mode one step runs per FrameLength; a failed step calls PreSimulate and
                // switches to catch-up.
                if (Simulate())
                {
                    if (_LockstepManager.PreInfuenceFrameCount > 0)
                    {
                        bForceSimulate = true;
                        BeginSimulateTime = Time.time;
                    }
                    else
                    {
                        BeginSimulateTime = Time.time;
                        bForceSimulate = false;
                    }
                }
                else
                {
                    PreSimulate();
                    bForceSimulate = true;
                    BeginSimulateTime = Time.time;
                }
            }
        }
        
        Visualize();

        
        // Once the influenced frame count reaches _MaxFrameNum the state becomes Over, and later
        // Updates return early without simulating.
        if(_LockstepManager.InfuenceFrameCount >= _MaxFrameNum)
        {
            EventDispatcher<GameGlobalEventManager>.Instance.DispatchEvent((int)GameEvent.GameOver);
            _LockstepManager.GameEnd();
            _GameState = GameState.Over;
            Log.Debug("OnGameEnd");
        }
    }

    void LateUpdate()
    {
        // EndTick is sent every frame, even before play starts and after the game is over.
        EventDispatcher<GameGlobalEventManager>.Instance.DispatchEvent((int)GameEvent.EndTick);
        LateVisualize();
    }

    BehaviourHelper[] Helpers
    {
        get { return _helpers; }
    }

    /// <summary>
    /// The components are rescanned on every call, so helpers added since the last call are
    /// included.
    /// </summary>
    public void GetBehaviourHelpers(FastList<BehaviourHelper> output)
    {
        ScanForHelpers();
        if (Helpers != null)
        {
            for (int i = 0; i < Helpers.Length; i++)
            {
                output.Add(Helpers[i]);
            }
        }
    }

    public void ScanForHelpers()
    {
        _helpers = gameObject.GetComponents<BehaviourHelper>();
    }


    void OnApplicationPause(bool pauseStatus)
    {
        Log.Debug("OnApplicationPause:" + pauseStatus);
        if (pauseStatus == false)
        {
            // Only resuming is handled; pausing just logs.
            FrameDataWrapper.Resume();
        }
    }

    /// <summary>
    /// Toggles local rotation on both the local agent's body and the command manager, and relabels
    /// the button. A local agent must already exist.
    /// </summary>
    public void EnableLocalRotation()
    {
        if (bEnableLocalRotation == false)
        {
            bEnableLocalRotation = true;
            AgentManager am = ManagerContext.GetManager(Managers.AgentManager) as AgentManager;
            am.GetLocalAgent().Body.LocalRotation = true;
            CommandManager cm = ManagerContext.GetManager(Managers.CommandManager) as CommandManager;
            cm.LocalRotation = true;
            TestRotation.text = "关闭本地表现";
        }
        else
        {
            AgentManager am = ManagerContext.GetManager(Managers.AgentManager) as AgentManager;
            am.GetLocalAgent().Body.LocalRotation = false;
            CommandManager cm = ManagerContext.GetManager(Managers.CommandManager) as CommandManager;
            cm.LocalRotation = false;
            bEnableLocalRotation = false;
            TestRotation.text = "开启本地表现";
        }
    }
}
