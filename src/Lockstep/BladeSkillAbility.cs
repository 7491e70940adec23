/*
 * Leap skill. On prepare it finds a landing point _jumpDistance ahead, stepping back by _precision
 * until the grid cell is valid and walkable, and falls back to the agent's position if the search
 * passes behind it. During Effect the body is placed along a lerp from the start point to that
 * target each frame, with damage immunity on. Entering Post applies AOE skill damage _damgeOffset
 * ahead. With the RefreshCDWhenKill passive, a kill resets the cooldown and makes the next Post
 * skip its damage once.
 */
using Lockstep;
using UnityEngine;
namespace Lockstep
{
public class BladeSkillAbility : SkillAbility
{
    [SerializeField, FixedNumberAttribute()]
    private long _jumpDistance;
    [SerializeField, FixedNumberAttribute()]
    private long _precision;
    [SerializeField, FixedNumberAttribute()]
    private long _damgeRange;
    [SerializeField, FixedNumberAttribute()]
    private long _damageCoefficients;
    [SerializeField]
    private DamageEffect _damageEffect;
    [SerializeField, FixedNumberAttribute()]
    private long _damgeOffset;
    public long DamageOffset
    {
        get { return _damgeOffset; }
    }
    protected override void OnSetup()
    {
        base.OnSetup();
        _agent.RegisterLogicEvent<HeroAgent.OnObtainSkill>(AgentLogicEvent.OnObtainSkill, OnObtainSkill);
        _agent.RegisterLogicEvent<HeroAgent.OnLoseSkill>(AgentLogicEvent.OnLoseSkill, OnLoseSkill);
        _agent.RegisterLogicEvent<LSAgent.OnKillTargetFunction>(AgentLogicEvent.KillTarget, OnKillTarget);
    }
    Vector2d _targetPosition;
    Vector2d _sourcePosition;
    protected override bool OnEnterPrepare()
    {
        base.OnEnterPrepare();
        // The landing point starts at full jump distance along the facing.
        _targetPosition = _agent.Body.Position + _agent.Body.Forward * _jumpDistance;
        _sourcePosition = _agent.Body.Position; ;  
        GridManager grid = ManagerContext.GetManager(Managers.GridManager) as GridManager;
        int x = grid.GetGridX(_targetPosition.x);
        int y = grid.GetGridY(_targetPosition.y);
        while (!grid.CheckValid(x, y) || grid.Grids[x,y].Unwalkable)
        {
            _targetPosition = _targetPosition - _agent.Body.Forward * _precision;
            // A negative dot product means the backed-off point is now behind the agent, so the
            // search stops at the agent's own position.
            if ((_targetPosition - _agent.Body.Position).Dot(_agent.Body.Forward) < 0 )
            {
                _targetPosition = _agent.Body.Position;
                break;
            }
            x = grid.GetGridX(_targetPosition.x);
            y = grid.GetGridY(_targetPosition.y);
        }
        return true;
    }
        
    protected override void OnEnterEffect()
    {
        base.OnEnterEffect();
        long dis = _targetPosition.Distance(_agent.Body.Position);
        float distance = FixedMath.ToFloat(dis);
        // Example: a distance of 4 with _duration 20 gives 4 / (20 × 0.05) = 4. This speed value
        // is set on the body alongside the frame-by-frame placement.
        float speed = distance / (_duration * 0.05f);
        
        _agent.Body.speed = speed;
        this._agent.IsDamageImmunity = true;
    }
    
    

    protected override void OnContinuousCasting()
    {
        base.OnContinuousCasting();
        Vector2d position = _sourcePosition;
        // The lerp runs on a copy of _sourcePosition. With _effectDuration 10, the first Effect
        // frame has _duration 10 and gives fraction 1/10. The last frame has _duration 1 and gives
        // 10/10, landing exactly on the target.
        position.Lerp(_targetPosition, FixedMath.Div(_effectDuration - _duration + 1, _effectDuration));
        _agent.Body.Position = position;
    }

    [SerializeField]
    bool _canJumpWhenKilled;
    bool _isTwoStage;
    protected override void OnEnterPost()
    {
        base.OnEnterPost();
        // Set by OnKillTarget, so this Post entry skips its damage once and clears the flag.
        if (_isTwoStage)
        {
            _isTwoStage = false;
        }
        else
        {
            _damageEffect.Setup(_agent, FixedMath.Mul(_agent.Damage.Value, _damageCoefficients), _agent.Body.Position + _agent.Body.Forward*_damgeOffset, _agent.Body.Forward, DamageType.Skill, null, _damgeRange, null);
            _damageEffect.IsAOE = true;
            _damageEffect.Apply();
        }
        // Immunity ends when Post begins. OnInterrupted clears it too, since an interrupted cast
        // never reaches Post.
        this._agent.IsDamageImmunity = false;
    }

    protected override void OnInterrupted()
    {
        base.OnInterrupted();
        _agent.IsDamageImmunity = false;
    }

    void OnObtainSkill(int id)
    {
        if (id == (int)PassiveAbilitiesID.RefreshCDWhenKill)
        {
            _canJumpWhenKilled = true;
        }
    }
    void OnLoseSkill(int id)
    {
        if (id == (int)PassiveAbilitiesID.RefreshCDWhenKill)
        {
            _canJumpWhenKilled = false;
        }
    }

    void OnKillTarget(LSAgent target)
    {
        if (_canJumpWhenKilled)
        {
            CurrentCoolDown = 0;
            if (onCDChanged != null)
                onCDChanged(0);
            _isTwoStage = true;
        }
    }

    /// <summary>
    /// Repeats the landing search from the current body without touching _targetPosition. It
    /// returns the 3D point where Post damage would land, _damgeOffset ahead along the body's
    /// rotation.
    /// </summary>
    public Vector3 DamagePosition()
    {
        Vector2d newTargetPosition = _agent.Body.Position + _agent.Body.Forward * _jumpDistance;
        GridManager grid = ManagerContext.GetManager(Managers.GridManager) as GridManager;
        int x = grid.GetGridX(newTargetPosition.x);
        int y = grid.GetGridY(newTargetPosition.y);
        while (!grid.CheckValid(x, y) || grid.Grids[x, y].Unwalkable)
        {
            newTargetPosition = newTargetPosition - _agent.Body.Forward * _precision;
            if ((newTargetPosition - _agent.Body.Position).Dot(_agent.Body.Forward) < 0)
            {
                newTargetPosition = _agent.Body.Position;
                break;
            }
            x = grid.GetGridX(newTargetPosition.x);
            y = grid.GetGridY(newTargetPosition.y);
        }
        return newTargetPosition.ToVector3() + _agent.Body.RotationalTransform.rotation * Vector3.forward * FixedMath.ToFloat(_damgeOffset);
    }
}
}
