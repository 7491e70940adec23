/*
 * Drives a battle button. Initialize finds the cooldown mask and text children, replaces the
 * button icon with a hero-specific sprite loaded from Resources, and then hands off to
 * OnInitialize for subclasses. Pointer down, up and exit set or clear isClicked and call virtual
 * hooks, so subclasses react only to a release that followed a press on this button.
 * RegisterCDEvent connects an ability's cooldown callbacks to OnEnterCD and OnCDChanged, which
 * show the mask and a seconds counter while the cooldown is above zero.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Lockstep;

public class InputControl : AttackBtnAnimationController, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    private Image CDMask;
    private Text CDText;
    protected Image InputImage;
    protected Sprite OrginSprite;

    protected bool isClicked = false;
    /// <summary>
    /// Subclasses override this to make Initialize use the skill icon set instead of the attack
    /// icon set.
    /// </summary>
    protected virtual bool bSuperSkill { get { return false; } }

    public void Initialize(LSAgent agent)
    {
        CDMask = this.transform.Find("CDMask").gameObject.GetComponent<Image>();
        CDText = this.transform.Find("CDText").gameObject.GetComponent<Text>();
        int heroId = GameStateCenter.Instance.iCurrentHeroID;
        string filePath = "UI/BattleScene/";
        if (bSuperSkill == true)
        {
            if (heroId == (int)CharactorType.BLADE_PANTHER)
            {
                filePath = filePath + "IC_Skills_Blade_Jump";
            }
            else if (heroId == (int)CharactorType.ROSA_FRY)
            {
                filePath = filePath + "IC_Skills_Rosa_Chanrao";
            }
            else if (heroId == (int)CharactorType.SKULL_SAMURAI)
            {
                filePath = filePath + "IC_Skills_Samura_Block";
            }
        }
        else
        {
            if (heroId == (int)CharactorType.BLADE_PANTHER)
            {
                filePath = filePath + "IC_Skills_Blade_Attack";
            }
            else if (heroId == (int)CharactorType.ROSA_FRY)
            {
                filePath = filePath + "IC_Skills_Rosa_Attack";
            }
            else if (heroId == (int)CharactorType.SKULL_SAMURAI)
            {
                filePath = filePath + "IC_Skills_Samura_Attack";
            }
        }

        GameObject InputImageChild = Utils.GetChild(gameObject, "Image1001");
        if (InputImageChild != null)
        {
            InputImage = InputImageChild.GetComponent<Image>();
            GameObject btnPrefab = Resources.Load<GameObject>(filePath);
            InputImage.sprite = btnPrefab.GetComponent<Image>().sprite;
            // The loaded icon is kept here so a subclass can restore it after swapping the sprite,
            // as SkillInputControl does when a passive skill is lost.
            OrginSprite = InputImage.sprite;
        }
        OnInitialize(agent);
    }

    protected virtual void OnInitialize(LSAgent agent) { }

    protected virtual void OnInputControlExit() { }
    protected virtual void OnInputControlDown() { }
    protected virtual void OnInputControlUp() { }
 
    public void OnPointerExit(PointerEventData eventData)
    {
        isClicked = false;
        OnInputControlExit();
    }
 
    public virtual void OnPointerDown(PointerEventData eventData)
    {
        isClicked = true;
        OnInputControlDown();
    }
 
    public void OnPointerUp(PointerEventData eventData)
    {
        // Exit clears isClicked, so dragging off the button and releasing does not fire the up
        // hook.
        if(isClicked == true) OnInputControlUp();
    }

    public void RegisterCDEvent(ActiveAbility ability)
    {
        ability.onEnterCD = new ActiveAbility.OnEnterCD(OnEnterCD);
        ability.onCDChanged = new ActiveAbility.OnCDChanged(OnCDChanged);
    }

    protected void OnEnterCD(int cd)
    {
        if(cd > 0)
        {
            this.CDText.gameObject.SetActive(true);
            // cd counts frames, and each frame lasts 0.05 s, so 60 frames shows 3.
            this.CDText.text = (LockstepManager.BaseDeltaTime * cd).ToString();
            this.CDMask.gameObject.SetActive(true);
        }
    }
    protected void OnCDChanged(int cd)
    {
        if(cd <= 0)
        {
            this.CDText.gameObject.SetActive(false);
            this.CDMask.gameObject.SetActive(false);
            return;
        }

        // This throttles text updates. Above 20 frames only every 20th frame refreshes, giving
        // whole seconds; at 20 or below every 2nd frame refreshes. For example, 40 updates, 39 is
        // skipped and 14 shows 0.7.
        if (cd <= LockstepManager.FrameRate)
        {
            if (cd % 2 != 0)
                return;
        }
        else if (cd % LockstepManager.FrameRate != 0)
            return;

        this.CDText.text = (LockstepManager.BaseDeltaTime * cd).ToString();
    }
	
}
