/*
 * The simulation events an agent's abilities listen for (LSAgent/HeroAgent.RegisterLogicEvent), each with
 * its own delegate type.
 */
namespace Lockstep
{
    public enum AgentLogicEvent
    {
        OnSimulate,
        HitTarget,
        OnHit,
        OnKilled,
        KillTarget,
        OnHealHP,
        OnAddExp,
        OnObtainSkill,
        OnLostExp,
        OnLoseSkill,
    }
}
