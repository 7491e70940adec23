// Stand-in for NsEffectManager of the FXMaker particle-effects asset, written from the game's calls. Art is
// absent, so an effect is an object with nothing to draw: readied for replay it stays hidden, a replay shows
// it afresh, and it is hidden or shown with all its children.
using UnityEngine;

public static class NsEffectManager
{
    public static void SetReplayEffect(GameObject effect)
    {
        SetActiveRecursively(effect, false);
    }

    /// <summary>Shows the effect from its start; clearOld first ends a run still showing.</summary>
    public static void RunReplayEffect(GameObject effect, bool clearOld)
    {
        if (clearOld) SetActiveRecursively(effect, false);
        SetActiveRecursively(effect, true);
    }

    public static void SetActiveRecursively(GameObject target, bool active)
    {
        foreach (Transform child in target.transform) SetActiveRecursively(child.gameObject, active);
        target.SetActive(active);
    }
}
