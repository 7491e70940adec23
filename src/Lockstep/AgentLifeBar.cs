/*
 * Drives one hero's overhead HUD. Initialize moves the widget under the players' canvas, fills in
 * name, level, experience and health, places it, and subscribes to the agent's view events;
 * UnInitialize must remove those same handlers before the widget is destroyed. Health events
 * rescale the bar, experience events refresh the level and experience sector, death hides the
 * widget and rebirth shows it again. Each frame LateVisualize reprojects the anchor from the main
 * camera into the canvas through the UI camera.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lockstep
{
public class AgentLifeBar : MonoBehaviour
{
    [SerializeField]
    private Image playerLifebar;
    [SerializeField]
    private Text playLevelText;
    [SerializeField]
    private SectorProgressBar sectorExp;
    [SerializeField]
    private Image imgExpSector;
    [SerializeField]
    private Text playerNameText;

    private RectTransform myTransform;
    private Transform anchorTransform;
    private Camera _uiCamera;
    /// <summary>
    /// Looked up by the object name UICamera on first use and cached afterwards.
    /// </summary>
    private Camera UICamera
    {
        get
        {
            if (_uiCamera == null)
            {
                _uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();
            }
            return _uiCamera;
        }
    }

    public LSAgent _agent;

    public void Initialize(LSAgent agent, Transform anchor)
    {
        _agent = agent;

        // The false argument keeps the prefab's local layout values instead of its world position,
        // and the scale is reset after reparenting.
        transform.SetParent(transform.Find("/Canvas/Hud_Players"), false);
        transform.localScale = Vector3.one;

        myTransform = transform as RectTransform;
        anchorTransform = anchor;
        playerNameText.text = _agent.AgentName;
        UpdateExpAndLevel();
        UpdateLifebar(FixedMath.ToFloat(agent.HP.CurrentHealth), FixedMath.ToFloat(agent.HP.Value));
        UpdateLifeBarPos(true);
        _agent.ViewEventMgr.AddEventListener(GameEvents.HpHit, OnAgentHpHit);
        _agent.ViewEventMgr.AddEventListener(GameEvents.BeKilled, OnAgentBeKilled);
        _agent.ViewEventMgr.AddEventListener(GameEvents.Reborn, OnAgentReborn);
        _agent.ViewEventMgr.AddEventListener(GameEvents.ExpChanged, OnAgentExpChanged);
        _agent.ViewEventMgr.AddEventListener(GameEvents.LevelUp, OnAgentLevelUp);
    }

    public void UnInitialize()
    {
        _agent.ViewEventMgr.RemoveEventListener(GameEvents.HpHit, OnAgentHpHit);
        _agent.ViewEventMgr.RemoveEventListener(GameEvents.BeKilled, OnAgentBeKilled);
        _agent.ViewEventMgr.RemoveEventListener(GameEvents.Reborn, OnAgentReborn);
        _agent.ViewEventMgr.RemoveEventListener(GameEvents.ExpChanged, OnAgentExpChanged);
        _agent.ViewEventMgr.RemoveEventListener(GameEvents.LevelUp, OnAgentLevelUp);
    }

    void OnAgentLevelUp(IEvent evt)
    {
        UpdateLifebar(FixedMath.ToFloat(_agent.HP.CurrentHealth), FixedMath.ToFloat(_agent.HP.Value));  
    }

    void OnAgentReborn(IEvent evt)
    {
        gameObject.SetActive(true);
        UpdateLifebar(FixedMath.ToFloat(_agent.HP.CurrentHealth), FixedMath.ToFloat(_agent.HP.Value));
        // Switching the bar off and on makes Unity run its OnDisable and OnEnable callbacks again.
        playerLifebar.gameObject.SetActive(false); playerLifebar.gameObject.SetActive(true);
    }
    void OnAgentHpHit(IEvent evt) {

        UpdateLifebar(FixedMath.ToFloat(_agent.HP.CurrentHealth), FixedMath.ToFloat(_agent.HP.Value));
    }
    void OnAgentBeKilled(IEvent evt) {
        gameObject.SetActive(false);
    }
    void OnAgentExpChanged(IEvent evt) {
        UpdateExpAndLevel();
    }

    /// <summary>
    /// Current health is rounded before dividing, and the ratio has a floor of 0.01: 49.6 of 200
    /// gives 50/200 = 0.25, and 0 gives 0.01 rather than a zero-width bar.
    /// </summary>
    void UpdateLifebar(float actualHP, float totalHP)
    {
        actualHP = Mathf.Round(actualHP);
        Vector3 theScale = playerLifebar.transform.localScale;
        theScale.x = actualHP / totalHP;
        if (theScale.x < 0.01f)
        {
            theScale.x = 0.01f;
        }
        playerLifebar.transform.localScale = theScale;
    }
    void UpdateLifeBarPos(bool force = false)
    {
        Camera cam = Camera.main;
        if (cam != null)
        {
            Vector3 screenPos = Camera.main.WorldToScreenPoint(anchorTransform.position);
            Vector2 anchoredPos;
            RectTransform rectparent = transform.parent.transform as RectTransform;
            // Returns without moving the widget when the screen point can't be mapped into the
            // parent rectangle, so it keeps its last position.
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(rectparent, screenPos, UICamera, out anchoredPos))
                return;
            myTransform.anchoredPosition = anchoredPos;
        }    

    }
    public void LateVisualize() {
        UpdateLifeBarPos();
    }

    void UpdateExpAndLevel()
    {
        var agent = _agent as HeroAgent;
        if (null == agent)
            return;
        if (playLevelText != null)
        {
            playLevelText.text = agent.Level.ToString();
        }
        // The next level's data gives the experience needed to reach it; character is only read
        // below MaxLevel.
        Character character = CharacterManager.Instance.GetCharacter(agent.AgentID, agent.Level + 1);
        if (imgExpSector != null)
        {
            // Fill is progress within the current level: 30 of a next-level requirement of 120
            // gives 0.25. At MaxLevel the sector stays full.
            if (agent.Level < agent.MaxLevel)
                imgExpSector.fillAmount = (float)agent.ExpOfLevel / character.exp;
            else
                imgExpSector.fillAmount = 1;
        }
    }
}
}
