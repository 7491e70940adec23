/*
 * Numeric IDs for the passive abilities, plus a helper that maps each ID to a fixed display label.
 * Any ID that is not listed gets a catch-all label.
 */
namespace Lockstep
{
    //1000-1999被动技能
    public enum PassiveAbilitiesID
    {
        /// <summary>
        /// These values are cast to int for lookups such as FindPassiveAbility in the stats
        /// readout. Changing a value breaks those lookups.
        /// </summary>
        IncreaseHP = 1001,
        RecoverHpWhenMotionless = 1002,
        RunFaster = 1003,
        AttackStun = 1004,
        IncreaseExp = 1005,
        VampiricAura = 1006,
        ReduceLoseOfExpWhenDead = 1007,
        IncreaseAttack = 1008,
        IncreaseSpeedWhenKill = 1009,
        AttackCrit = 1010,
        ThreeAttacks = 2001,
        RefreshCDWhenKill = 2002,
        ThreeFruitAttack = 2003,
        DetonateBuff = 2004,
        CounterAttack = 2005,
        BlinkAttack = 2006,

    }

    internal static class PassiveAbilitiesHelper
    {
        public static string GetName(PassiveAbilitiesID id)
        {
            switch(id)
            {
                case PassiveAbilitiesID.IncreaseHP:
                    return "增加生命";
                case PassiveAbilitiesID.RecoverHpWhenMotionless:
                    return "静止回血";
                case PassiveAbilitiesID.RunFaster:
                    return "增加移速";
                case PassiveAbilitiesID.AttackStun:
                    return "普攻眩晕";
                case PassiveAbilitiesID.IncreaseExp:
                    return "经验提升";
                case PassiveAbilitiesID.VampiricAura:
                    return "命中回血";
                case PassiveAbilitiesID.ReduceLoseOfExpWhenDead:
                    return "死亡减损";
                case PassiveAbilitiesID.IncreaseAttack:
                    return "增加攻击";
                case PassiveAbilitiesID.IncreaseSpeedWhenKill:
                    return "击倒加速";
                case PassiveAbilitiesID.AttackCrit:
                    return "普攻暴击";
                // Any other id, the hero skills' included, gets this default label.
                default:
                    return "神秘技能";
            }
        }
    }
}
