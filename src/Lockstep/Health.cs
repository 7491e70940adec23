/*
 * Tracks an agent's current health in fixed point, alongside the maximum held in the base
 * property's Value. Damage lowers current health with a floor of zero. Max-health changes move the
 * modifier and current health together. Healing is refused at full health and otherwise capped at
 * Value.
 */
using UnityEngine;
using System.Collections.Generic; using Lockstep;

namespace Lockstep
{
    //给个初始值，设置给agent，每次agent的受伤过程会改变它；护盾和回血也是通过药水效果改变它
    [System.Serializable]
    public class Health : LSAgentProperty
    {
        [SerializeField]
		[FixedNumber]
		private long _currentHealth;

		public long CurrentHealth
		{
			get { return _currentHealth; }
		}
		//当前血量
		public long HealthAmount
		{
			get { return _currentHealth; }
			set
			{
				_currentHealth = value;
				// Any result at or below zero is stored as zero, so overkill damage never leaves
				// negative health.
				if (_currentHealth <= 0)
				{
					_currentHealth = 0;
				}
			}
		}

		//当前血量百分比
		public long HealthPercent
		{
			// Current over maximum in fixed point; for example, half health gives the fixed-point
			// value of 0.5.
			get { return FixedMath.Div(_currentHealth, Value); }
		}
 
        public void Initialize(long health)
        {
			Base = health;
			_modifier = 0;
			_currentHealth = health;
        }

		public void TakeDamage(long damage)
		{
            HealthAmount -= damage;
		}

        public void AddMaxHealth(long delta)
        {
             _modifier += delta;
			_currentHealth += delta;
        }
        public void MinusMaxHealth(long delta)
        {
            _modifier -= delta;
			_currentHealth -= delta;
        }

        //改变当前血量
        public bool AddHealth(long delta)
		{
			// Returns false without healing when already at or above the maximum; otherwise it
			// adds delta and clamps. For example, 90 of 100 plus 20 becomes 100 and returns true.
			if (_currentHealth >= Value)
			{
				return false;
			} 
			_currentHealth += delta;
			if (_currentHealth >= Value)
			{
				_currentHealth = Value;
			}
			return true;
		}
    }
}
