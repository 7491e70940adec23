/*
 * One row of the passive skill table (Asset/PassiveSkillDatas): a skill at one level, the hero it
 * belongs to (0 for a general skill) and its effect values, read by each passive as it needs.
 */
using System;

namespace Lockstep
{
    public enum PassiveSkillType
    {
        Ability,    // general skills, learned at odd levels
        HeroSkill,  // a hero's own skills, learned at even levels
    }

    [Serializable]
    public class PassiveSkill
    {
        public int SkillID;
        public int Level;
        public int HeroID;
        public PassiveSkillType Type;
        public long Effect1;
        public long Effect2;
        public long Effect3;
    }
}
