using System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// Exceptions that occur when an already existing context is added.
    /// </summary>
    public class CommandTaskAlreadyExistException : Exception
    {
        /// <summary>
        /// Constructor of <see cref="CommandTaskAlreadyExistException"/> class.
        /// </summary>
        public CommandTaskAlreadyExistException()
        {
        }

        /// <summary>
        /// Constructor of <see cref="CommandTaskAlreadyExistException"/> class.
        /// </summary>
        /// <param name="message">The message of the Exception to be thrown.</param>
        public CommandTaskAlreadyExistException(string message) : base(message)
        {
        }

        /// <summary>
        /// Constructor of <see cref="CommandTaskAlreadyExistException"/> class.
        /// </summary>
        /// <param name="message">The message of the Exception to be thrown.</param>
        /// <param name="inner">The inner <see cref="Exception">exception</see>.</param>
        public CommandTaskAlreadyExistException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
