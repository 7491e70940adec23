/*
 * Blade attack that picks an attack index on each cast and applies co as normal damage on entering
 * Effect. With the ThreeAttacks passive the index cycles 0, 1, 2. The first two hits run with
 * cooldown 0, and the third restores the saved cooldown and gets +100 crit modifier for its
 * damage. Without the passive the index comes from RandRange.RangedRandom(0,3).
 */
using UnityEngine ;
using Lockstep;
namespace Lockstep
{
    public class BladeAttackAbility : AttackDamageAbility
    {
        [SerializeField]private bool _ThreeAttacks;
        [SerializeField, FixedNumberAttribute()]
        private long _Crit;
        public int IndexOfAttack
        {
            get{
                return _indexOfAttack;
            }
        }
        /// <summary>
        /// The configured _cooldown, saved when ThreeAttacks is obtained. It is restored on index 2
        /// and when the passive is lost.
        /// </summary>
        int _cachedCD ;
        protected override void OnSetup()
        {
            _agent.RegisterLogicEvent<HeroAgent.OnObtainSkill>(AgentLogicEvent.OnObtainSkill, OnObtainSkill);
            _agent.RegisterLogicEvent<HeroAgent.OnLoseSkill>(AgentLogicEvent.OnLoseSkill, OnLoseSkill);
        }
        int _indexOfAttack;
        protected override bool OnEnterPrepare()
        {
            if (_ThreeAttacks)
            {
                // OnObtainSkill sets the index to -1, so casts run 0, 1, 2, 0 and so on. Index 1
                // leaves _cooldown at the 0 that index 0 set.
                _indexOfAttack = (_indexOfAttack + 1) % 3;
                if (_indexOfAttack == 2)
                {
                    _cooldown = _cachedCD;
                }
                else if (_indexOfAttack == 0)
                {
                    _cooldown = 0;
                }
            }
            else
            {
                _indexOfAttack = RandRange.RangedRandom(0,3);
            }
            _agent.ViewEventMgr.DispatchEvent(ViewEvent.OnAttack, this);
            return true;
        }
        protected override void OnEnterEffect()
        {
            base.OnEnterEffect();
            long damge = _agent.Damage.Value; 
            if (_ThreeAttacks)
            {
                if (_indexOfAttack == 2)
                {
                    // The crit bonus is raised only around Apply and removed after it with the
                    // same condition, so it affects just this hit.
                    _agent.CritProp._modifier += 100;
                }
            }
            co.Setup(_agent, damge, _agent.Body.Position, _agent.Body.Forward, DamageType.Normal, null, 0, null);
            co.Apply();
            if (_ThreeAttacks)
            {
                if (_indexOfAttack == 2 )
                {
                    _agent.CritProp._modifier -= 100;
                }
            }
        }

        private void OnObtainSkill(int id)
        {
            if (id == (int)PassiveAbilitiesID.ThreeAttacks)
            {
                _ThreeAttacks = true;
                _indexOfAttack = -1;
                _cachedCD = _cooldown;
            }
        }

        private void OnLoseSkill(int id)
        {
            if (id == (int)PassiveAbilitiesID.ThreeAttacks)
            {
                _ThreeAttacks = false;
                _cooldown = _cachedCD;
            }
        }
    }
}
