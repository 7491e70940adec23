/*
 * How a listener stays registered: DEFAULT on every dispatch, SINGLE_SHOT removed after its first call.
 */
namespace Lockstep {
    public enum EventDispatcherAddMode {
        DEFAULT,
        SINGLE_SHOT
    }
}
