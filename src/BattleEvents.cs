/*
 * The ids of the battle's events. One event is often sent under one name and listened for under
 * another, so every name of an event carries the same value. Global events go through
 * GameGlobalEventManager, an agent's events through its LSAgentViewEventManager; the holders
 * passed to the dispatchers without a cast are int constants.
 */

/// <summary>Global battle events; the other global holders take their values from here.</summary>
public enum GameEvent
{
    CreateAgent = 1,
    AGENT_CREATED = CreateAgent,
    JoinGameRequest = 2,
    GameKeyControl_JoyStick_Move = 3,
    InputTouchMove = GameKeyControl_JoyStick_Move,
    GameKeyControl_JoyStick_Release = 4,
    InputTouchEnd = GameKeyControl_JoyStick_Release,
    GameKeyControl_JoyStick_Press = 5,
    InputAttackClicked = 6,
    /// <summary>The skill button: use the skill.</summary>
    OnSelectSkill = 7,
    InputSkillClicked = OnSelectSkill,
    /// <summary>A passive skill was chosen (payload SkillChangeInfo).</summary>
    SelectSkill = 8,
    /// <summary>The round's last frame was reached.</summary>
    GameOver = 9,
    EndTick = 10,
}

public enum GameGlobalEvent
{
    OnCreateAgent = (int)GameEvent.CreateAgent,
    AttackInputControlUp = (int)GameEvent.InputAttackClicked,
    GameEnd = (int)GameEvent.GameOver,
    /// <summary>The ranking is ready (payload: the heroes in rank order).</summary>
    GameOver = 11,
}

public enum LSGlobalEvent { JoinGameCommond = (int)GameEvent.JoinGameRequest }

public enum GobalEvents { CREATE_NEW_AGENT = (int)GameEvent.CreateAgent }

public enum CommonEvent { LateVisualize = (int)GameEvent.EndTick }

public static class GameGlobalEvents
{
    public const int AgentCreated = (int)GameEvent.CreateAgent;
    public const int LearnSkillPanelClosed = (int)GameEvent.SelectSkill;
    public const int AgentKilled = 12;
}

/// <summary>An agent's events; the other agent holders share these values or take their own.</summary>
public static class AgentViewEvent
{
    public const int OnMove = 1;
    public const int OnStopMove = 2;
    public const int Attacked = 3;
    public const int OnStun = 4;
    /// <summary>Back to idle (payload: the agent or the ability).</summary>
    public const int OnAttackOrSkillOver = 5;
    /// <summary>Payload: the killer.</summary>
    public const int Die = 6;
    public const int OnReborn = 7;
    /// <summary>The agent's health changed.</summary>
    public const int OnTakeDamage = 8;
    public const int OnHitTarget = 9;
    public const int OnExpChanged = 10;
    public const int OnLevelUp = 11;
    public const int OnSkillObtained = 12;
    public const int OnSkillDeleted = 13;
    public const int MasterKilledSomeone = 14;
}

public static class ViewEvent
{
    public const int OnIdle = AgentViewEvent.OnAttackOrSkillOver;
    public const int OnAttack = 15;
    public const int OnDash = 17;
    public const int OnBlinkAttack = 18;
    public const int OnCounterAttack = 19;
    public const int OnObtainPassiveSkill = AgentViewEvent.OnSkillObtained;
    public const int OnLosePassiveSkill = AgentViewEvent.OnSkillDeleted;
}

public static class GameEvents
{
    public const int HpHit = AgentViewEvent.OnTakeDamage;
    public const int BeKilled = AgentViewEvent.Die;
    public const int Reborn = AgentViewEvent.OnReborn;
    public const int ExpChanged = AgentViewEvent.OnExpChanged;
    public const int LevelUp = AgentViewEvent.OnLevelUp;
    public const int ObtainPassiveSkill = AgentViewEvent.OnSkillObtained;
    public const int LosePassiveSkill = AgentViewEvent.OnSkillDeleted;
}

public enum AgentBaseEvent
{
    Moveing = AgentViewEvent.OnMove,
    StopMove = AgentViewEvent.OnStopMove,
    Attacked = AgentViewEvent.Attacked,
    Stuned = AgentViewEvent.OnStun,
    Idle = AgentViewEvent.OnAttackOrSkillOver,
    Killed = AgentViewEvent.Die,
    Born = AgentViewEvent.OnReborn,
    Attacking = ViewEvent.OnAttack,
    Casting = 16,
}

public enum ActorEvents
{
    PROPERTY_CHANGED = AgentViewEvent.OnTakeDamage,
    BLINK = ViewEvent.OnDash,
    BLINKATTACK = ViewEvent.OnBlinkAttack,
    COUNTERATTACK = ViewEvent.OnCounterAttack,
}

public enum AgentEvent
{
    ObtainPassiveSkill = AgentViewEvent.OnSkillObtained,
    LosePassiveSkill = AgentViewEvent.OnSkillDeleted,
}

public enum GameEventType
{
    ObtainPassiveSkill = AgentViewEvent.OnSkillObtained,
    LosePassiveSkill = AgentViewEvent.OnSkillDeleted,
}

public enum ViewEventType
{
    OnKillAgent = AgentViewEvent.MasterKilledSomeone,
    OnByKill = AgentViewEvent.Die,
}
