/*
 * Checks listener order, single-shot removal, duplicate registrations and changes made during a
 * dispatch on three process-wide hubs: MVCEventDispatcher, NetworkEventManager and
 * GameGlobalEventManager. Because the hubs are shared Instances, the third test uses ids past
 * 9001. MvcLinkTests checks a LobbyControl's delegate links before and after a scene change.
 */
using System.Collections.Generic;
using Lockstep;
using Xunit;

public class EventDispatcherTests
{
    const int Evt = 9001;

    [Fact]
    public void ListenersRunInOrderAndASingleShotOneIsDroppedAfterItsCall()
    {
        var calls = new List<string>();
        EventDelegate once = e => calls.Add("once:" + e.data);
        EventDelegate always = e => calls.Add("always:" + e.data);
        var hub = MVCEventDispatcher.Instance;
        hub.AddEventListener(Evt, once, EventDispatcherAddMode.SINGLE_SHOT);
        hub.AddEventListener(Evt, always);

        // DispatchEvent returns true when a listener ran. After the single-shot listener has gone
        // and "always" is removed, dispatch 3 finds none and returns false.
        Assert.True(hub.DispatchEvent(Evt, 1));
        hub.DispatchEvent(Evt, 2);
        hub.RemoveEventListener(Evt, always);

        Assert.Equal(new[] { "once:1", "always:1", "always:2" }, calls);
        Assert.False(hub.DispatchEvent(Evt, 3));
    }

    [Fact]
    public void RemovingOneOfTwoEqualRegistrationsKeepsTheOther()
    {
        int count = 0;
        EventDelegate d = e => count++;
        var hub = NetworkEventManager.Instance;
        hub.AddEventListener(Evt, d);
        hub.AddEventListener(Evt, d);
        // Removing the delegate drops one of its two registrations, so the first dispatch counts 1
        // and the second, after the last removal, counts nothing.
        hub.RemoveEventListener(Evt, d);
        hub.DispatchEvent(Evt);
        hub.RemoveEventListener(Evt, d);
        hub.DispatchEvent(Evt);
        Assert.Equal(1, count);
    }

    [Fact]
    public void ACallbackThatRemovesItselfOrDispatchesAgainLeavesTheOtherListenersAndASingleShotRunsOnce()
    {
        var calls = new List<string>();
        var hub = GameGlobalEventManager.Instance;
        EventDelegate leaving = null;
        leaving = e => { calls.Add("leaving"); hub.RemoveEventListener(Evt + 1, leaving); };
        hub.AddEventListener(Evt + 1, leaving);
        hub.AddEventListener(Evt + 1, e => calls.Add("once"), EventDispatcherAddMode.SINGLE_SHOT);
        hub.AddEventListener(Evt + 1, e => hub.DispatchEvent(Evt + 2));
        hub.AddEventListener(Evt + 2, e => calls.Add("inner"));

        // First dispatch: leaving removes itself, once runs, and the third listener dispatches Evt
        // + 2, giving "inner". Second dispatch: only the nested dispatch is left.
        hub.DispatchEvent(Evt + 1);
        hub.DispatchEvent(Evt + 1);
        Assert.Equal(new[] { "leaving", "once", "inner", "inner" }, calls);
    }
}

public class MvcLinkTests : StandIns
{
    [Fact]
    public void AControlsSinksPointAtItsViewAndItsModelsAtTheControlUntilTheViewGoes()
    {
        StartToLobby();
        LobbyControl lobby = ControlContainer.Instance.QueryControl<LobbyControl>();
        // The control's result sink targets its view, and the model's sink targets the control.
        Assert.IsType<LobbyView>(lobby.onJoinGameResult.Target);
        Assert.Same(lobby, ModelContainer.Instance.GetModel<LobbyModel>().onJoinRoundReqResult.Target);

        ResourcesManager.LoadScene("LoginScene");
        // Leaving for LoginScene clears the view link, while the model's link to the control
        // stays.
        Assert.True(RunUntil(() => lobby.onJoinGameResult == null));
        Assert.Same(lobby, ModelContainer.Instance.GetModel<LobbyModel>().onJoinRoundReqResult.Target);
    }
}
