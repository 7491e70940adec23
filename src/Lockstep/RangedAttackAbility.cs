/*
 * Projectile attack. On Effect it creates one projectile along the facing, or _FireProjectileNum
 * projectiles fanned by _FireAngle, and each projectile's hit callback deals damage once. The
 * ThreeFruitAttack passive sets three projectiles and a damage multiplier from passive data. The
 * DetonateBuff passive makes hits on targets with the RosaSlowDown buff detonate as AOE around the
 * projectile.
 */
using UnityEngine ;
using Lockstep;
namespace Lockstep
{
    public class RangedAttackAbility : AttackDamageAbility
    {
        [SerializeField]private Vector3d offset;
        [SerializeField]
        private ProjectileType projKey;
        [SerializeField]
        private DamageEffect _damageEffect;
        private ProjectileManager ProjectileManager;
        [SerializeField]
        private int _FireProjectileNum;
        [SerializeField, FixedNumberAngleAttribute()]
        private long _FireAngle;
        [SerializeField, FixedNumberAttribute()]
        private long _DetonateRaduis;
        [SerializeField, FixedNumberAttribute()]
        private long _damgeMulti;
        [SerializeField]
        private bool _DetonateBuff;
        [SerializeField, FixedNumberAttribute()]
        private long _DetonateDamage;
        protected override void OnSetup()
        {
            // Forces the multiplier to one at setup, replacing any serialized value.
            _damgeMulti = FixedMath.One;
            ProjectileManager = ManagerContext.GetManager(Managers.ProjectileManager) as ProjectileManager;
            _agent.RegisterLogicEvent<HeroAgent.OnObtainSkill>(AgentLogicEvent.OnObtainSkill, OnObtainSkill);
            _agent.RegisterLogicEvent<HeroAgent.OnLoseSkill>(AgentLogicEvent.OnLoseSkill, OnLoseSkill);
        }
        protected override void OnEnterEffect()
        {
            base.OnEnterEffect();
            // Exactly one projectile uses Body.Rotation directly. Any other count takes the fan
            // loop, and a count of 0 fires nothing.
            if (_FireProjectileNum == 1)
            {
                var proj = ProjectileManager.Create((int)projKey, _agent, offset, _agent.Body.Rotation );
                proj.OnHit = OnHitTarget;
            }
            else
            {
                // Example: with 3 projectiles and angle a, the rotations are -a, 0 and +a.
                long fireAngle = -_FireAngle;
                for (int i = 0; i < _FireProjectileNum; i++)
                {
                    Vector2d finalDir = _agent.Body._rotation;
                    var deltaRot = Vector2d.CreateRotation(fireAngle);
                    finalDir.Rotate(deltaRot.x, deltaRot.y);
                    var proj = ProjectileManager.Create((int)projKey, _agent, offset, finalDir);
                    proj.OnHit = OnHitTarget;
                    fireAngle += _FireAngle;
                }
            }
        }

        void OnHitTarget(LSAgent target,LSProjectile proj )
        {
            // A hit landing after the owner has died deals nothing.
            if (_agent.IsDead)
                return;
            // Clearing OnHit stops this projectile from dealing damage again.
            proj.OnHit = null;
            if (_DetonateBuff && target.IsHaveBuff(BuffType.RosaSlowDown))
            { 

                // Example: an agent damage of 100 with _DetonateDamage 1.5 gives 150 through
                // FixedMath.Mul.
                var finalDamage = FixedMath.Mul(_agent.Damage.Value, _DetonateDamage) ;
                _damageEffect.IsAOE = true;
                // The damage is centred on the projectile with no single target, covering radius
                // _DetonateRaduis.
                _damageEffect.Setup(_agent, finalDamage, proj.Body.Position, Vector2d.zero, DamageType.Normal, null,_DetonateRaduis , null);
                _damageEffect.Apply();
                _damageEffect.IsAOE = false;

                var go = (GameObject.Instantiate(ResourcesManager.ResourcesLoad("GameEffect/Rosa_skill02_aoe"))) as GameObject;
                // The visual effect is placed at the projectile's ground position and height.
                go.transform.position = proj.Body._position.ToVector3(FixedMath.ToFloat(proj.Body._heightPos));
                var effect = go.GetComponent<LSEffect>();
                effect.Setup(string.Empty);
                effect.Initialize();
            }
            else
            {

                var finalDamage = FixedMath.Mul(_agent.Damage.Value , _damgeMulti);
                _damageEffect.Setup(_agent, finalDamage, Vector2d.zero, Vector2d.zero, DamageType.Normal, target, 0, null);
                _damageEffect.IsAOE = false;
                _damageEffect.Apply();

                var go = (GameObject.Instantiate(ResourcesManager.ResourcesLoad("GameEffect/Rosa_qiu_effect03"))) as GameObject;
                go.transform.position = proj.Body._position.ToVector3(FixedMath.ToFloat(proj.Body._heightPos));
                
                var effect = go.GetComponent<LSEffect>();
                effect.Setup(string.Empty);
                effect.Initialize();
            }
        }

        void OnObtainSkill(int id)
        {
            if (id == (int)PassiveAbilitiesID.ThreeFruitAttack)
            {
                // Passive data is looked up by id × 100 + 1. Effect2 becomes the multiplier,
                // falling back to one when no data is found.
                PassiveSkill skill = PassiveSkillManager.Instance.GetScriptableData(id * 100 + 1);
                if (skill != null)
                {
                    _damgeMulti = skill.Effect2;
                }
                else
                {
                    _damgeMulti = FixedMath.One;
                }
                _FireProjectileNum = 3;
            }
            else if (id == (int)PassiveAbilitiesID.DetonateBuff)
            {
                _DetonateBuff = true;
                var para = PassiveSkillManager.Instance.GetSkillParam(id, 1);
                _DetonateRaduis = para.Effect1;
                _DetonateDamage = para.Effect2;  
            }
        }
        void OnLoseSkill(int id)
        {
            if (id == (int)PassiveAbilitiesID.ThreeFruitAttack)
            {
                // Losing a passive resets to fixed defaults (one projectile, multiplier one, no
                // detonation), not to the serialized values.
                _FireProjectileNum = 1;
                _damgeMulti = FixedMath.One;
            }
            else if (id == (int)PassiveAbilitiesID.DetonateBuff)
            {
                _DetonateBuff = false;
                _DetonateRaduis = 0;
                _DetonateDamage = 0;
            }
        }
    }
}
