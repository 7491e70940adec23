/*
 * Drives the fixed-step simulation at 20 steps per second. Simulate runs one step for each
 * received frame that FrameManager lets it advance to, calling the managers in a fixed order, and
 * stops after 10 steps unless simulateAll is set. Visualize derives LerpTime, how far rendering is
 * between steps, from real frame time. Execute sends each frame action to the executor whose id
 * matches. Initialize fetches the other managers, so it must run after ManagerContext.Setup, and
 * InitializeExecutors must run before any frame executes.
 */
using UnityEngine;

public class LockstepManager : Lockstep.LockstepComponent
{
    public const int FrameRate = 20;
    /// <summary>
    /// 1 / 20 = 0.05 seconds of game time per simulation step.
    /// </summary>
    public const float BaseDeltaTime = (float)1 / FrameRate;
    public const int MaxSimulateCount = 10;

    public int FrameCount { get; private set; }

    /// <summary>
    /// InfuenceFrameCount counts steps that ran a received frame, and its value 0 marks the first
    /// step, which starts the game.
    /// </summary>
    public int InfuenceFrameCount { get; private set; }
    /// <summary>
    /// Incremented by each PreSimulate and reduced by the number of steps each Simulate runs, never
    /// below 0.
    /// </summary>
    public int PreInfuenceFrameCount { get; private set; }

    public bool GameStarted { get; private set; }

    private bool Stalled;

    private Lockstep.PhysicsManager PhysicsManager;
    private Lockstep.FrameManager FrameManager;
    private Lockstep.GridManager GridManager;
    private Lockstep.BehaviourHelperManager BehaviourHelperManager;
    private Lockstep.AgentManager AgentManager;
    private Lockstep.HudManager HudManager;
    private Lockstep.ProjectileManager ProjectileManager;
    private Lockstep.MagicFieldManager MagicFieldManager;
    private CoreTimerManager CoreTimerManager;
    private Lockstep.CommandManager CommandManager;

    private Lockstep.ICommandExecutor[] CommandExecutors;

    public bool PoolingEnabled = true;

    private Lockstep.GameMainCamera MainCamera;

    public static float LerpTime { get; private set; }

    private float AccumilatedTime;

    /// <summary>
    /// Set when at least one step ran since the last Visualize, which tells Visualize to restart
    /// its time accumulator.
    /// </summary>
    private bool bSimulate;

    public LockstepManager()
    {

    }

    public void Setup()
    {
    }

    public void Initialize()
    {
        PhysicsManager = Lockstep.ManagerContext.GetManager(Lockstep.Managers.PhysicsManager) as Lockstep.PhysicsManager;
        FrameManager = Lockstep.ManagerContext.GetManager(Lockstep.Managers.FrameManager) as Lockstep.FrameManager;
        GridManager = Lockstep.ManagerContext.GetManager(Lockstep.Managers.GridManager) as Lockstep.GridManager;
        BehaviourHelperManager =
            Lockstep.ManagerContext.GetManager(Lockstep.Managers.BehaviourHelperManager) as
                Lockstep.BehaviourHelperManager;
        AgentManager = Lockstep.ManagerContext.GetManager(Lockstep.Managers.AgentManager) as Lockstep.AgentManager;
        HudManager = Lockstep.ManagerContext.GetManager(Lockstep.Managers.HudManager) as Lockstep.HudManager;
        ProjectileManager =
            Lockstep.ManagerContext.GetManager(Lockstep.Managers.ProjectileManager) as Lockstep.ProjectileManager;
        MagicFieldManager =
            Lockstep.ManagerContext.GetManager(Lockstep.Managers.MagicFieldManager) as Lockstep.MagicFieldManager;
        CoreTimerManager =
            Lockstep.ManagerContext.GetManager(Lockstep.Managers.CoreTimerManager) as CoreTimerManager;
        CommandManager = Lockstep.ManagerContext.GetManager(Lockstep.Managers.CommandManager) as Lockstep.CommandManager;

        FrameCount = 0;
        InfuenceFrameCount = 0;

        Stalled = true;

        // Resets the global time scale to normal speed.
        Time.timeScale = 1;
    }

    public void LateInitialize()
    {
    }

    public void Deactivate()
    {
    }

    public void InitializeExecutors(Lockstep.ICommandExecutor[] executors)
    {
        CommandExecutors = executors;
        for (int i = 0; i < CommandExecutors.Length; i++)
        {
            CommandExecutors[i].Setup();
        }
    }

    public void SetGameMainCamera(Lockstep.GameMainCamera camera)
    {
        MainCamera = camera;
    }

    private void InfuenceSimulate()
    {
    }

    public void PreSimulate()
    {
        PhysicsManager.PreSimulate();
        ProjectileManager.PreSimulate();

        PreInfuenceFrameCount++;
    }

    /// <summary>
    /// </summary>
    /// <param name="simulateAll"></param>
    /// <returns></returns>
    public bool Simulate(bool simulateAll = false)
    {
        int count = 0;

        // The loop continues while a received frame is waiting, so a missing frame stalls the
        // simulation here.
        while (FrameManager.CanAdvanceFrame)//从网络帧中获取最新指令
        {
            if (InfuenceFrameCount == 0)
            {
                GameStart();
            }

            // Timers advance before this step's commands apply, and commands apply before the
            // agents, fields, physics and projectiles update.
            CoreTimerManager.Simulate();

            FrameManager.Simulate();
            InfuenceFrameCount++;

            BehaviourHelperManager.Simulate();

            AgentManager.Simulate();
            MagicFieldManager.Simulate();
            PhysicsManager.Simulate();
            ProjectileManager.Simulate();

            LateSimulate();

            FrameCount++;
            count++;

            bSimulate = true;
            // With 25 frames waiting and simulateAll false, three successive calls run 10, 10 and
            // 5 steps.
            if (count >= MaxSimulateCount && !simulateAll)// 切后台时超过10次
            {
                break;
            }
        }

        if (simulateAll)
        {
            // LerpOverReset is called only after a simulateAll catch-up.
            PhysicsManager.LerpOverReset();
        }

        // If PreInfuenceFrameCount is 3 and 5 steps ran, it becomes -2 and is clamped to 0.
        if (PreInfuenceFrameCount > 0)
        {
            PreInfuenceFrameCount -= count;

            if (PreInfuenceFrameCount < 0)
            {
                PreInfuenceFrameCount = 0;
            }
        }

        return count > 0;
    }

    private void LateSimulate()
    {
        BehaviourHelperManager.LateSimulate();
        AgentManager.LateSimulate();
        PhysicsManager.LateSimulate();
    }

    /// <summary>
    /// important
    /// </summary>
    public void Visualize()
    {
        // Right after a step the accumulator restarts from this frame's deltaTime; otherwise it
        // keeps growing.
        if (bSimulate)
        {
            AccumilatedTime = Time.deltaTime;
        }
        else
        {
            AccumilatedTime += Time.deltaTime;
        }

        // LerpTime is the accumulated time over 0.05 plus 0.01. With deltaTime 0.016 it is 0.33 on
        // the first frame after a step and 0.65 on the next frame.
        LerpTime = AccumilatedTime / BaseDeltaTime;

        LerpTime += 0.01f;

        // A value just below 1, within 0.001, snaps to exactly 1.
        if (LerpTime < 1 && Mathf.Abs(LerpTime - 1) <= 0.001f)
        {
            LerpTime = 1;
        }

        BehaviourHelperManager.Visualize();
        PhysicsManager.LateVisualize();
        ProjectileManager.Visualize();

        // Clearing the flag makes the next Visualize accumulate time until another step runs.
        if (bSimulate)
            bSimulate = false;
    }

    public void LateVisualize()
    {
        MainCamera.LateVisualize();
        HudManager.LateVisualize();
    }

    public void GameStart()
    {
        GameStarted = true;
        BehaviourHelperManager.GameStart();
    }

    public void GameEnd()
    {
        GameStarted = false;
    }

    /// <summary>
    /// Runs the first executor whose GetExcecuteID equals the command id. An action that no
    /// executor matches is ignored.
    /// </summary>
    public void Execute(Lockstep.FrameAction action)
    {
        for (int i = 0; i < CommandExecutors.Length; i++)
        {
            if (CommandExecutors[i].GetExcecuteID() == (int)action.com.comId)
            {
                CommandExecutors[i].ExecuteCommand(action);
                break;
            }
        }
    }

}
