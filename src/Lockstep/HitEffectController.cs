/*
 * Listens for its agent's OnHitTarget view event and spawns a copy of HitEffect at each hit
 * target's position, then sets up and starts its LSEffect.
 */
using UnityEngine;

namespace Lockstep
{
    public class HitEffectController : MonoBehaviour
    {
        [SerializeField] protected GameObject HitEffect;

        public virtual void Initialize(LSAgent agent)
        {
            agent.ViewEventMgr.AddEventListener((int)AgentViewEvent.OnHitTarget, OnHitTarget);
        }

        private void OnHitTarget(IEvent evt)
        {
            LSAgent target = evt.data as LSAgent;
            // Hits whose event data is not an agent show no effect.
            if(null == target)
            {
                return;
            }

            GameObject go = Instantiate<GameObject>(HitEffect);
            go.transform.position = target.Body.Position3d.ToVector3();
            go.SetActive(true);
            LSEffect effect = go.GetComponent<LSEffect>();
            effect.Setup(string.Empty);
            effect.Initialize();
        }
    }
}
