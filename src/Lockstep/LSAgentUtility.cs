/*
 * Reads figures off an agent's abilities: the distance its basic attack reaches.
 */
namespace Lockstep
{
    public static class LSAgentUtility
    {
        /// <summary>The range of the agent's attack damage (fixed), or fallback when it has none.</summary>
        public static long GetAgentAttackRadio(LSAgent agent, long fallback)
        {
            var attack = agent.AttackAbility;
            if (attack == null || attack.Damage == null || attack.Damage.Range <= 0)
                return fallback;
            return attack.Damage.Range;
        }
    }
}
