/*
 * Singleton event hub for global game events, reached through GameGlobalEventManager.Instance.
 */
using Lockstep;

public class GameGlobalEventManager : EventDispatcher<GameGlobalEventManager> {
    public enum E_EVT_TYPE { EVT_TYPE_GameOver = (int)GameGlobalEvent.GameOver }
}
