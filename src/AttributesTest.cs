/*
 * After each frame's updates, writes the local hero's health, speed, damage, crit rate and stun
 * rate into UI text fields. If there is no local hero, nothing is updated. If the crit or stun
 * ability is missing, its rate shows as 0.
 */
using Lockstep;
using UnityEngine;
using UnityEngine.UI;

public class AttributesTest : MonoBehaviour 
{
    [SerializeField]
    Text Life;

    [SerializeField]
    Text Velocity;

    [SerializeField]
    Text Damage;
    
    [SerializeField]
    Text CritProp;

    [SerializeField]
    Text StunProp;


    AgentManager mgr ;
    void Start()
    {
        mgr = ManagerContext.GetManager(Managers.AgentManager) as AgentManager;

    }

    void LateUpdate()
    {
        HeroAgent localAgent = mgr.GetLocalAgent() as HeroAgent;
        if (localAgent != null)
        {
            // Current health is rounded up and maximum health is rounded to the nearest integer,
            // so 99.2 of 150 shows as 100/150.
            Life.text = "生命值:"+ FixedMath.CeilToInt( localAgent.HP.CurrentHealth )+ "/"+FixedMath.RoundToInt(localAgent.HP.Value);
            Velocity.text = "移动速度:" + FixedMath.ToFloat(localAgent.Velocity.Value)*LockstepManager.FrameRate; 
            Damage.text = "攻击力:" + FixedMath.RoundToInt(localAgent.Damage.Value);

            // Both lookups cast the enum member to int and so match abilities by the values
            // PassiveAbilitiesID assigns.
            AttackCritAbility attackcrit = localAgent.FindPassiveAbility((int)PassiveAbilitiesID.AttackCrit) as AttackCritAbility;
            if (attackcrit!=null)
            {
                CritProp.text = "暴击率:" + attackcrit.Prop;
            }
            else
            {
                CritProp.text = "暴击率:0";
            }
           
             StunAbility stun = localAgent.FindPassiveAbility((int)PassiveAbilitiesID.AttackStun) as StunAbility;
             if (stun!=null)
             {
                 StunProp.text = "眩晕率:" + stun.Probability;
             }
             else
             {
                 StunProp.text = "眩晕率:0";
            }
            
        }
       
    }
}
