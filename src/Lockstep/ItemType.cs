/*
 * Kinds of map item. The exp kinds double as ItemManager's pool keys, so they come first.
 */
namespace Lockstep
{
    public enum ItemType
    {
        Exp1Item = 0,
        Exp2Item = 1,
        HPItem,
        SpeedUpItem,
        ExpItem = Exp1Item,
    }
}
