/*
 * Base class for passive abilities. Setup binds the agent and runs OnSetup. Initialize sets level
 * 1 and applies that level's parameters, and LevelUp and Reset reapply the parameters for the
 * current Level. Deactivate runs OnDeactivate, and subclasses override these hooks.
 */
using UnityEngine;

namespace Lockstep
{
    //被动技能接口
    public abstract class PassiveAbility : MonoBehaviour
    {
        public int Level { get; set; }

        public int ID { get; private set; }

        protected LSAgent _agent;

        public LSAgent Agent
        {
            get { return _agent; }
        }

        internal void Setup(LSAgent agent)
        {
            _agent = agent;
            OnSetup();
        }

        protected virtual void OnSetup()
        {
        }

        /// <summary>
        /// Subclasses read _agent inside OnLevelChanged, so Setup must run before this.
        /// </summary>
        public void Initialize(int id)
        {
            Level = 1;
            ID = id;

            PassiveSkill skill = PassiveSkillManager.Instance.GetSkillParam(ID, Level);
            OnLevelChanged(skill);
        }

        internal void Deactivate()
        {
            OnDeactivate();
        }

        protected virtual void OnDeactivate()
        {
        }

        /// <summary>
        /// LevelUp reads Level as it stands and never increments it, so the caller must set Level
        /// before calling it.
        /// </summary>
        public void LevelUp()
        {
            PassiveSkill skill = PassiveSkillManager.Instance.GetSkillParam(ID, Level);
            OnLevelChanged(skill);
        }

        public void Reset()
        {
            PassiveSkill skill = PassiveSkillManager.Instance.GetSkillParam(ID, Level);
            // OnReset runs first so that subclasses clear their stored bonus before the parameters
            // are applied again.
            OnReset();
            OnLevelChanged(skill);
        }

        protected virtual void OnLevelChanged(PassiveSkill param)
        {
        }

        protected virtual void OnReset()
        {
        }
    }
}
