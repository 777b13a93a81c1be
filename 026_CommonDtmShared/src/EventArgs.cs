/*
 * Event argument classes that carry one or three typed values. The constructor sets them once, and
 * private setters keep outside code from changing them.
 */
using System;

namespace CommonDtmShared
{
    public class EventArgs<T1> : EventArgs
    {
        public EventArgs(T1 value)
        {
            Value = value;
        }
        public T1 Value { get; private set; }
    }

    public class EventArgs<T1, T2, T3> : EventArgs
    {
        public EventArgs(T1 value, T2 state, T3 index)
        {
            Value = value;
            State = state;
            Index = index;
        }
        public T1 Value { get; private set; }
        public T2 State { get; private set; }
        public T3 Index { get; private set; }
    }

}
