/*
 * Singleton event hub for networking events, reached through NetworkEventManager.Instance.
 */
using Lockstep;

public class NetworkEventManager : EventDispatcher<NetworkEventManager> {
    public bool DispatchEvent(uint eventType, object data) { return DispatchEvent((int)eventType, data); }

}
