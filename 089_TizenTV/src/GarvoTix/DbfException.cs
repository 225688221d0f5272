using System;
using static Tizen.Log;

// All DBF APIs are contained in the Tizen.TV.SmartThings namespace
namespace Tizen.TV.GarvoTix
{
    /// <summary>
    /// DbfException is thrown when there is an error in a SmartThings API call.
    ///
    /// Occurs if the signaling of error code from the Native API layer to C#.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Errors may include the following types:
    /// <ul>
    ///     <li>OutOfMemory</li>
    ///     <li>PermissionDenied</li>
    ///     <li>PeerDoesNotExist</li>
    ///     <li>TimedOut</li>
    ///     <li>IoError</li>
    ///     <li>InvalidParameter</li>
    ///     <li>Unknown</li>
    /// </ul>
    /// </para>
    /// </remarks>
    public class DbfException : Exception
    {
        /// <summary>
        /// Parameterless and internal, so it is the only constructor that writes nothing to the log
        /// and has no message.
        /// </summary>
        internal DbfException() {}

        /// <summary>
        /// Initializes a new instance of the DbfException class with a specified error message.
        /// </summary>
        /// <param name="message">Message containing details about an exception</param>
        public DbfException(string message) : base(message)
        {
            // Every public construction logs at error level under the shared tag, so creating an
            // exception is logged even if it is never thrown.
            Log.Error(Definition.LogTag, "Exception: " + message);
        }

        /// <summary>
        /// Initializes a new instance of the DbfException class with a specified error message and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">Message containing details about an exception</param>
        /// <param name="inner">The exception that is the cause of the current exception</param>
        public DbfException(string message, Exception inner) : base(message, inner)
        {
            // The null-conditional keeps a null inner exception from throwing here; the inner text
            // is appended with no space before "inner:".
            Log.Error(Definition.LogTag, "Exception: " + message + "inner: " + inner?.ToString());
        }
    }
}
