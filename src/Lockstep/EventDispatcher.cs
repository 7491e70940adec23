/*
 * Keeps one lazily created instance per subclass, mapping integer event types to ordered lists of
 * listener records. DispatchEvent calls every listener of a type in registration order. It then
 * removes the SINGLE_SHOT ones after the loop, so the list does not change under the running
 * index.
 */
using System.Collections;

namespace Lockstep {
    public delegate void EventDelegate(IEvent aEvent);

    public abstract class EventDispatcher<T> where T : new() {
        protected static T _instance;

        public static T Instance {
            get {
                // Created by new T() on first access; static fields are per closed generic type,
                // so each subclass keeps its own instance.
                if (EventDispatcher<T>._instance == null) {
                    EventDispatcher<T>._instance = new T();
                }
                return EventDispatcher<T>._instance;
            }
        }
        // 保存要派发的事件的数组
        private Hashtable _eventListenerDatas_hashtable = new Hashtable();
        /// <summary>
        /// One event object is reused for every dispatch, so listeners see it rewritten by the next
        /// DispatchEvent.
        /// </summary>
        private IEvent cachedEvent = new IEvent();

        protected EventDispatcher() {
        }

        public bool AddEventListener(int nEventType, EventDelegate aEventDelegate) {
            return AddEventListener(nEventType, aEventDelegate, EventDispatcherAddMode.DEFAULT);
        }

        public bool AddEventListener(int nEventType, EventDelegate aEventDelegate, EventDispatcherAddMode aEventDispatcherAddMode) {
            var result = false;
            object argumentsCallee = _getArgumentsCallee(aEventDelegate);
            System.Collections.Generic.List<EventListenerData> eventListenerData_linklist = null;
            // The first registration for a type creates its list; later ones append, so adding
            // order is calling order.
            if (!_eventListenerDatas_hashtable.ContainsKey(nEventType)) {
                _eventListenerDatas_hashtable.Add(nEventType, eventListenerData_linklist = new System.Collections.Generic.List<EventListenerData>());
            } else {
                eventListenerData_linklist = _eventListenerDatas_hashtable[nEventType] as System.Collections.Generic.List<EventListenerData>;
            }
            var listenerData = new EventListenerData(argumentsCallee, nEventType, aEventDelegate, aEventDispatcherAddMode);
            eventListenerData_linklist.Add(listenerData);
            return result;
        }

        public void RemoveEventListener(int nEventType, EventListenerData listener) {
            if (_eventListenerDatas_hashtable.ContainsKey(nEventType)) {
                System.Collections.Generic.List<EventListenerData> eventListenerData_linklist = _eventListenerDatas_hashtable[nEventType] as System.Collections.Generic.List<EventListenerData>;
                // Matches the record by reference; an unknown type or record does nothing.
                eventListenerData_linklist.Remove(listener);
            }
        }

        public void RemoveEventListener(int nEventType, EventDelegate aEventDelegate) {
            if (_eventListenerDatas_hashtable.ContainsKey(nEventType)) {
                var eventListenerData_linklist = _eventListenerDatas_hashtable[nEventType] as System.Collections.Generic.List<EventListenerData>;
                int removeIndex = -1;
                // Removes just the first record whose delegate compares equal, so one of two
                // identical registrations stays.
                for (int i = 0; i < eventListenerData_linklist.Count; ++i) {
                    if (eventListenerData_linklist[i].eventDelegate == aEventDelegate) {
                        removeIndex = i;
                        break;
                    }
                }
                if (removeIndex >= 0) {
                    eventListenerData_linklist.RemoveAt(removeIndex);
                }
            }
        }

        public void RemoveAllEventListeners() {
            _eventListenerDatas_hashtable.Clear();
        }
        //由我们自己调用的派发事件的函数
        public bool DispatchEvent(int eventType, object data = null) {
            bool result = false;
            cachedEvent.target = this;
            cachedEvent.type = eventType;
            cachedEvent.data = data;
            int eventName = eventType;
            int invokeCount = 0;
            if (_eventListenerDatas_hashtable.ContainsKey(eventName)) {
                System.Collections.Generic.List<EventListenerData> eventListenerData_linklist = _eventListenerDatas_hashtable[eventName] as System.Collections.Generic.List<EventListenerData>;
                // Each dispatch keeps its own removal list, so a dispatch from inside a callback
                // leaves the outer one's single-shot records in place.
                ArrayList toBeRemoved_arraylist = new ArrayList();
                // Count is read on each pass, so a listener of this type added from inside a
                // callback is also called in this pass. A callback that removes a record at or
                // before its own shifts the list, and the index steps back with it.
                for (int i = 0; i < eventListenerData_linklist.Count; ++i) {
                    EventListenerData called = eventListenerData_linklist[i];
                    called.eventDelegate(cachedEvent);
                    if (called.eventListeningMode == EventDispatcherAddMode.SINGLE_SHOT) {
                        toBeRemoved_arraylist.Add(called);
                    }
                    if (i >= eventListenerData_linklist.Count || eventListenerData_linklist[i] != called) {
                        --i;
                    }
                    result = true;
                    ++invokeCount;
                }
                // Single-shot records are removed by type and delegate after all calls. For
                // example, listeners A (SINGLE_SHOT) and B (DEFAULT) both run, then only A is
                // dropped.
                for (int i = toBeRemoved_arraylist.Count - 1; i >= 0; --i) {
                    EventListenerData listenerData = toBeRemoved_arraylist[i] as EventListenerData;
                    RemoveEventListener(listenerData.eventType, listenerData.eventDelegate);
                }
            }
            // True when at least one listener was called; false for a type with no list or an
            // empty one.
            return result;
        }

        /// <summary>
        /// Delegate.Target is the object the method is bound to, or null for a static method.
        /// </summary>
        public object _getArgumentsCallee(EventDelegate aEventDelegate) {
            return aEventDelegate.Target;
        }
    }
}
