using System;

namespace SmartView
{
    /// <summary>An error of a SmartView call: a code, a name and the message.</summary>
    public class Error
    {
        private Error(long code, string name, string message)
        {
            Code = code;
            Name = name;
            Message = message;
        }

        public long Code { get; }

        public string Name { get; }

        public string Message { get; }

        public static Error Create(string message)
        {
            return new Error(-1, "error", message);
        }

        public static Error Create(Exception e)
        {
            return new Error(e.HResult, e.GetType().Name, e.Message);
        }

        /// <summary>An error under a name of its own: a service lookup's error is named after the host it asked.</summary>
        public static Error Create(long code, string name, string message)
        {
            return new Error(code, name, message);
        }
    }
}
