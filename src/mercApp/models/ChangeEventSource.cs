/*
 * Gives each subclass T a static singleton and a static Changed event. SetData swaps in the new
 * instance and returns the previous one, and MaybeFireChanged then raises Changed with both. A
 * listener that subscribes after data exists is called at once, with a null Old and the current
 * instance.
 */
using System;

namespace mercApp.models
{
    public abstract class ChangeEventSource<T> where T : ChangeEventSource<T>
    {
        protected static EventHandler<ChangedArgs<T>> _changed;

        public static T instance { get; protected set; }

        public static event EventHandler<ChangedArgs<T>> Changed
        {
            add
            {
                _changed += value;
                //trigger stored instance after attaching listener
                if (instance != null)
                {
                    // Only the newly attached listener receives this replay, not those already
                    // subscribed.
                    value(null, new ChangedArgs<T>(null, instance));
                }
            }
            remove
            {
                _changed -= value;
            }
        }

        //update singleton instance, return previous
        public static T SetData(T now)
        {
            var old = instance;
            instance = now;
            return old;
        }

        public static void MaybeFireChanged(T old, T now)
        {
            // New data that is null raises nothing, so listeners can rely on Now being non-null.
            if (now == null)
            {
                return;
            }
            // Copying the delegate first keeps a listener removed between the check and the call
            // from causing a null invocation.
            var changed = _changed;
            if (changed == null) return;
            changed(null, new ChangedArgs<T>(old, now));
        }

        protected ChangeEventSource()
        {
        }
    }

    public class ChangedArgs<T> : EventArgs where T : ChangeEventSource<T>
    {
        private T _old;
        private T _now;

        public ChangedArgs(T old, T now)
        {
            _old = old;
            _now = now;
        }

        public T Old
        {
            get { return _old; }
        }

        public T Now
        {
            get { return _now; }
        }
    }
}
