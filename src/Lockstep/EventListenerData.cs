/*
 * Records one registration: the delegate's bound target, the event type, the delegate itself and
 * whether it fires once or on every dispatch.
 */
namespace Lockstep {

    public class EventListenerData {

        public EventListenerData(object aEventListener, int aEventType, EventDelegate aEventDelegate, EventDispatcherAddMode aEventListeningMode) {
            eventListener = aEventListener;
            eventType = aEventType;
            eventDelegate = aEventDelegate;
            eventListeningMode = aEventListeningMode;
        }

        /// <summary>
        /// Set from the delegate's Target, so it is null for a static method.
        /// </summary>
        public object eventListener {
            get;
            set;
        }

        public int eventType {
            get;
            set;
        }

        public EventDelegate eventDelegate {
            get;
            set;
        }

        public EventDispatcherAddMode eventListeningMode {
            get;
            set;
        }
    }
}
