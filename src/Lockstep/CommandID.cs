/*
 * The commands a frame carries, by the id written on the wire. 0 stays unused, so an unread id
 * matches no command.
 */
namespace Lockstep
{
    public enum CommandID
    {
        UserEnter = 1,
        Move = 2,
        Attack = 3,
        Casting = 4,
        SelectSkill = 5,
    }
}
