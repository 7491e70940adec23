/*
 * Helpers over the legacy Animation component: DeleteAnim removes a clip from an animation so that it
 * no longer plays.
 */
using UnityEngine;

public static class AnimMgr
{
    public static void DeleteAnim(Animation anim, string clipName)
    {
        if (anim != null && !string.IsNullOrEmpty(clipName))
        {
            anim.RemoveClip(clipName);
        }
    }
}
