/*
 * Abstract pickup base: a type tag plus two virtual hooks, for placing and picking up, that do
 * nothing by default.
 */
using System;

namespace Lockstep
{
    public abstract class Item : BehaviourHelper
    {       
        public ItemType Type { get; set; }
        public virtual void OnPicked(LSAgent agent) { }
        public virtual void Initialize(Vector3d position) { }
    }
}
