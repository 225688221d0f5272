using System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// Exceptions that occur in the absence of context.
    /// </summary>
    public class CommandTaskNotExistException : Exception
    {
        /// <summary>
        /// Constructor of <see cref="CommandTaskNotExistException"/> class.
        /// </summary>
        public CommandTaskNotExistException()
        {
        }

        /// <summary>
        /// Constructor of <see cref="CommandTaskNotExistException"/> class.
        /// </summary>
        /// <param name="message">The message of the Exception to be thrown.</param>
        public CommandTaskNotExistException(string message) : base(message)
        {
        }

        /// <summary>
        /// Constructor of <see cref="CommandTaskNotExistException"/> class.
        /// </summary>
        /// <param name="message">The message of the Exception to be thrown.</param>
        /// <param name="inner">The inner exception.</param>
        public CommandTaskNotExistException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
