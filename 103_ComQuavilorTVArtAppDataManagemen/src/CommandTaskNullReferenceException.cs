using System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// Exceptions that occur when entering an empty value in a parameter.
    /// </summary>
    public class CommandTaskNullReferenceException : Exception
    {
        /// <summary>
        /// Constructor of <see cref="CommandTaskNullReferenceException"/> class.
        /// </summary>
        public CommandTaskNullReferenceException()
        {
        }

        /// <summary>
        /// Constructor of <see cref="CommandTaskNullReferenceException"/> class
        /// </summary>
        /// <param name="message">The message of the Exception to be thrown.</param>
        public CommandTaskNullReferenceException(string message) : base(message)
        {
        }

        /// <summary>
        /// Constructor of <see cref="CommandTaskNullReferenceException"/> class
        /// </summary>
        /// <param name="message">The message of the Exception to be thrown.</param>
        /// <param name="inner">The exception that was the basis.</param>
        public CommandTaskNullReferenceException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
