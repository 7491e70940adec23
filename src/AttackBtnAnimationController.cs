/*
 * Drives the attack button's Animator through two bool parameters. PlayJiangji and PlayShengji set
 * a bool to true. Each frame, once the base layer is not in a transition, the bool that led into
 * the current Jiangji or Shengji state is cleared, so each call plays the animation once.
 * Parameter and state hashes are computed once and shared by all instances.
 */
using UnityEngine;

public class AttackBtnAnimationController : MonoBehaviour
{
    /// <summary>
    /// Hashes of the AttackBtnAnimationParam names: index 0 drives both Jiangji states and index 1
    /// the Shengji state.
    /// </summary>
    protected static int[] _StateParams;

    protected static int _JiangjiAState;

    protected static int _JiangjiBState;

    protected static int _ShengjiState;

    [SerializeField]
    protected Animator _animator;

    public AttackBtnAnimationController()
    {
    }

    private void Awake()
    {
        this._animator = base.gameObject.GetComponent<Animator>();
        // Only the first instance to wake fills the static hashes; later instances reuse them.
        if (AttackBtnAnimationController._StateParams == null)
        {
            // The loop hashes the names of AttackBtnAnimationParam values 0 and 1, in that order.
            int paramCount = 2;
            AttackBtnAnimationController._StateParams = new int[paramCount];
            for (int i = 0; i < paramCount; i++)
            {
                string paramName = ((AttackBtnAnimationParam)i).ToString();
                AttackBtnAnimationController._StateParams[i] = Animator.StringToHash(paramName);
            }
            AttackBtnAnimationController._JiangjiAState = Animator.StringToHash("Base Layer.BtnAttack_JiangjiA");
            AttackBtnAnimationController._JiangjiBState = Animator.StringToHash("Base Layer.BtnAttack_JiangjiB");
            AttackBtnAnimationController._ShengjiState = Animator.StringToHash("Base Layer.BtnAttack_Shengji");
        }
    }

    protected virtual void InTransition(AnimatorStateInfo animatorState)
    {
        if (animatorState.fullPathHash == AttackBtnAnimationController._JiangjiAState || animatorState.fullPathHash == AttackBtnAnimationController._JiangjiBState)
        {
            this._animator.SetBool(AttackBtnAnimationController._StateParams[0], false);
        }
        else if (animatorState.fullPathHash == AttackBtnAnimationController._ShengjiState)
        {
            this._animator.SetBool(AttackBtnAnimationController._StateParams[1], false);
        }
    }

    protected void PlayJiangji()
    {
        this._animator.SetBool(AttackBtnAnimationController._StateParams[0], true);
    }

    protected void PlayShengji()
    {
        this._animator.SetBool(AttackBtnAnimationController._StateParams[1], true);
    }

    private void Update()
    {
        AnimatorStateInfo currentAnimatorStateInfo = this._animator.GetCurrentAnimatorStateInfo(0);
        // The bool is cleared only once the target state is current, not while the Animator is
        // still blending toward it.
        if (!this._animator.IsInTransition(0))
        {
            this.InTransition(currentAnimatorStateInfo);
        }
    }
}
