/*
 * What a hit is (only a normal attack can crit, stun or heal its dealer) and the shape of the area a
 * DamageEffect strikes: a circle, or a sector of it ahead of the caster.
 */
namespace Lockstep
{
    public enum DamageType
    {
        Normal,
        Skill,
    }

    public enum DamgeRangeType
    {
        Circle,
        Sector,
    }
}
