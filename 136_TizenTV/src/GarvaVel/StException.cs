using System;

namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// Base class for exceptions that occur during SmartThings API operations.
    /// </summary>
    public class StException : Exception
    {
        /// <summary>
        /// Constructor of StException class.
        /// </summary>
        internal StException()
        {
        }

        /// <summary>
        /// Constructor of StException class.
        /// </summary>
        /// <param name="message">Message</param>
        public StException(string message) : base(message)
        {
            // Every construction with a message is logged, even when the exception is later
            // caught.
            Logger.Error($"Exception: {message}");
        }

        /// <summary>
        /// Constructor of StException class.
        /// </summary>
        /// <param name="message">Message</param>
        /// <param name="inner">Inner Exception</param>
        public StException(string message, System.Exception inner) : base(message, inner)
        {
            // The inner exception's ToString is written straight after the message with no
            // separator.
            Logger.Error($"Exception: {message}inner: {inner}");
        }
    }

    /// <summary>
    /// The exception that is thrown when Location Name request and there is no "NoName" location.
    /// </summary>
    public class NotSupportedException : StException
    {
        /// <summary>
        /// Constructor of NotSupportedException class.
        /// </summary>
        /// <param name="message">Message</param>
        public NotSupportedException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// The exception that is thrown when a Location with an ID does not exist.
    /// </summary>
    public class LocationNotFoundException : StException
    {
        /// <summary>
        /// Constructor of LocationNotFoundException class.
        /// </summary>
        /// <param name="message">Message</param>
        public LocationNotFoundException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// The exception that is thrown when a Room with an ID does not exist.
    /// </summary>
    public class RoomNotFoundException : StException
    {
        /// <summary>
        /// Constructor of RoomNotFoundException class.
        /// </summary>
        /// <param name="message">Message</param>
        public RoomNotFoundException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// The exception that is thrown when a Device with an ID does not exist.
    /// </summary>
    public class DeviceNotFoundException : StException
    {
        /// <summary>
        /// Constructor of DeviceNotFoundException class.
        /// </summary>
        /// <param name="message">Message</param>
        public DeviceNotFoundException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// The exception that is thrown when a Mode with an ID does not exist.
    /// </summary>
    public class ModeNotFoundException : StException
    {
        /// <summary>
        /// Constructor of ModeNotFoundException class.
        /// </summary>
        /// <param name="message">Message</param>
        public ModeNotFoundException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// The exception that is thrown when a Favorite with an ID does not exist.
    /// </summary>
    public class FavoriteNotFoundException : StException
    {
        /// <summary>
        /// Constructor of FavoriteNotFoundException class.
        /// </summary>
        /// <param name="message">Message</param>
        public FavoriteNotFoundException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// The exception that is thrown when there is no Data.
    /// </summary>
    public class ItemNotFoundException : StException
    {
        /// <summary>
        /// Constructor of ItemNotFoundException class.
        /// </summary>
        /// <param name="message">Message</param>
        public ItemNotFoundException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// The exception that is thrown when a CAPI call fails.
    /// </summary>
    public class CapiFailedException : StException
    {
        /// <summary>
        /// Constructor of CapiFailedException class.
        /// </summary>
        /// <param name="message">Message</param>
        public CapiFailedException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// The exception that is thrown when DBF service is not connected.
    /// </summary>
    public class ServiceNotFoundException : StException
    {
        /// <summary>
        /// Constructor of ServiceNotFoundException class.
        /// </summary>
        /// <param name="message">Message</param>
        public ServiceNotFoundException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// The exception that is thrown when an invalid argument value used.
    /// </summary>
    public class InvalidParameterException : StException
    {
        /// <summary>
        /// Constructor of InvalidParameterException class.
        /// </summary>
        /// <param name="message">Message</param>
        public InvalidParameterException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// The exception that is thrown when an operation is already processing.
    /// </summary>
    public class AlreadyProcessingException : StException
    {
        /// <summary>
        /// Constructor of AlreadyProcessingException class.
        /// </summary>
        /// <param name="message">Message</param>
        public AlreadyProcessingException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// The exception that is thrown when an property read error occurs.
    /// </summary>
    public class PropertyReadFailedException : StException
    {
        /// <summary>
        /// Constructor of PropertyReadFailedException class.
        /// </summary>
        /// <param name="message">Message</param>
        public PropertyReadFailedException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// The exception that is thrown when operation is missing.
    /// </summary>
    public class OperationNotFound : StException
    {
        /// <summary>
        /// Constructor of OperationNotFound class.
        /// </summary>
        /// <param name="message">Message</param>
        public OperationNotFound(string message) : base(message)
        {
        }
    }
}
