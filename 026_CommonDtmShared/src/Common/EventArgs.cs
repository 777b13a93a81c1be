/*
 * Event arguments that carry one typed value, fixed by the constructor.
 */
namespace CommonDtmShared.Common
{
    using System;

    public class EventArgs<T> : EventArgs
    {
        public EventArgs(T value)
        {
            Value = value;
        }

        public T Value { get; private set; }
    }
}
