/*
 * Base for effects that subclasses carry out in Apply; the default does nothing.
 */
using UnityEngine;

namespace Lockstep
{
    public abstract class Effect : MonoBehaviour
    {
        public virtual void Apply()
        {
        }
    }
}
