/*
 * The attack button Animator's bool parameters, by index: Jiangji leads into the downgrade states,
 * Shengji into the upgrade state.
 */
public enum AttackBtnAnimationParam
{
    Jiangji,
    Shengji,
}
