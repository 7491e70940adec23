/*
 * The projectiles a ranged attack fires, by their ProjectileManager key.
 */
namespace Lockstep
{
    public enum ProjectileType
    {
        RosaBall = 1,
    }
}
