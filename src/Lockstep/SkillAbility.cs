using System.Collections.Generic; using Lockstep;

/// <summary>
/// Why extended from another BaseSkill ?
/// A : This logic is unify across Hero
/// </summary>

namespace Lockstep
{
    public class SkillAbility : ActiveAbility
    {
        protected override bool OnEnterPrepare()
        {
             _agent.ViewEventMgr.DispatchEvent((int)AgentBaseEvent.Casting, this);  
            return true;
        }
    }
}
