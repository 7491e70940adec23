/*
 * An agent's animation states; each name is an Animator bool of the hero models (Idling is also a state
 * name), and Max is their count.
 */
namespace Lockstep
{
    public enum LSAgentAnimState
    {
        Idling,
        Moving,
        Attacking,
        Casting,
        Attacked,
        Stuned,
        Dying,
        Max,
    }
}
