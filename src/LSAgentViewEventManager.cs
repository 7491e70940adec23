/*
 * Singleton event hub for unit view events, reached through LSAgentViewEventManager.Instance.
 */
using Lockstep;

public class LSAgentViewEventManager : EventDispatcher<LSAgentViewEventManager> {

}
