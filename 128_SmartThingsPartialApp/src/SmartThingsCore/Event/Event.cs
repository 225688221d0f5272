/*
 * Defines an argument-free event marker and a generic event whose single read-only payload is set
 * when it is constructed.
 */
#region Using directives

using System;

#endregion

namespace SmartThingsPartialApp.SmartThingsCore.Event
{
    public class Event
    {
        public Event()
        {

        }
    }

    public class Event<T>
    {
        /// <summary>
        /// event parameter
        /// </summary>
        public T Args { get; private set; }

        public Event(T args)
        {
            Args = args;
        }

        /// <summary>
        /// make string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Doubled braces are literal braces, so an Args of 5 renders as {Args:5}.
            return String.Format("{{Args:{0}}}", Args);
        }


    }
}
