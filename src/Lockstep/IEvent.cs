/*
 * Carries one event's numeric type, the dispatcher that sent it and an optional payload to
 * listeners.
 */
namespace Lockstep {
    public class IEvent {
        public IEvent() {
        }

        /// <summary>
        /// Defines the basic type of the event.
        /// </summary>
        public int type {
            get;
            set;
        }

        /// <summary>
        /// The receiver which portrayed the event
        /// </summary>
        public object target {
            get;
            set;
        }

        public object data {
            get;
            set;
        }

        /// <summary>
        /// Wraps t so that a value can be passed as the data payload.
        /// </summary>
        public static BaseDataWrapper<T> makeData<T>(T t) {
            return new BaseDataWrapper<T>(t);
        }
    }
}
