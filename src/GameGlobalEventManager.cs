/*
 * Singleton event hub for global game events, reached through GameGlobalEventManager.Instance.
 */
using Lockstep;

public class GameGlobalEventManager : EventDispatcher<GameGlobalEventManager> {

}
