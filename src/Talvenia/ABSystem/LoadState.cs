/*
 * Four load states: none yet, loading, failed, or complete.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Talvenia.ABSystem
{
    public enum LoadState
    {
        State_None,
        State_Loading,
        State_Error,
        State_Complete,
    }
}
