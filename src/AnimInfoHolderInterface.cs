/*
 * Marks the components that play a view's named UI animations (AnimationInfoHolder, AnimatorInfoHolder).
 */
public interface AnimInfoHolderInterface
{
}
