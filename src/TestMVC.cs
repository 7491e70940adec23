/*
 * A test harness. Awake fetches ResultControl and subscribes its game-over listener. Start then
 * dispatches game over with six new HeroAgents, PlayerIds 0–5, and the local id set to 0, so the
 * local player gets rank 1.
 */
using System.Collections.Generic;
using UnityEngine;
using Lockstep;

public class TestMVC : MonoBehaviour
{
    void Awake()
    {
        // 分配UIN
        ResourcesManager.GetCharacterManager();

        // Registration must happen in Awake, before Start dispatches the event; otherwise
        // OnGameOver would not receive it.
        var control = ControlContainer.Instance.GetControl<ResultControl>(false);
        if (control != null)
        {
            control.RegistCallbacks();
        }
    }

    void Start()
    {
        List<HeroAgent> listHeroAgent = new List<HeroAgent>();
        for (int i = 0; i < 6; ++i)
        {
            HeroAgent agent = new HeroAgent();
            agent.PlayerId = i;
            listHeroAgent.Add(agent);
        }
        GameStateCenter.Instance.iPlayerID = 0;
        EventDispatcher<GameGlobalEventManager>.Instance.DispatchEvent((int)GameGlobalEventManager.E_EVT_TYPE.EVT_TYPE_GameOver, listHeroAgent);
    }

   
    void Update()
    {
    }
}
