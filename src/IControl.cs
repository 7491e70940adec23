/*
 * A control of the MVC layer: ControlContainer creates it with new(), links it to its view and calls
 * Initial; SceneMonitor wakes its view when the scene it belongs to loads.
 */
public interface IControl
{
    void Initial();
    void WakeUpView();
    void OnUIUnlinked();
    void FinishLeave();
}
