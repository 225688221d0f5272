/*
 * Defines StException and the exceptions derived from it. The message-taking constructors log
 * through Logger.Error while the exception is being built, and every subclass here passes its
 * message to StException(string), so creating any of them writes an error log even if it is caught
 * at once or never thrown.
 */
using System;

namespace Tizen.TV.GarvaVel
{
    public class StException : Exception
    {
        /// <summary>
        /// Internal and logs nothing, so only code in this assembly can create a StException with
        /// no message and no log entry.
        /// </summary>
        internal StException()
        {
        }

        public StException(string message) : base(message)
        {
            Logger.Error($"Exception: " + message);
        }
        
        public StException(string message, Exception inner) : base(message, inner)
        {
            // Calls inner.ToString(), so inner must not be null here or a NullReferenceException
            // replaces the intended exception.
            Logger.Error($"Exception: " + message + "inner: " + inner.ToString());
        }
    }

    /// <summary>
    /// Inside this namespace the name resolves to this class ahead of System.NotSupportedException
    /// from the using directive, so catch blocks here do not catch the System type unless it is
    /// fully qualified.
    /// </summary>
    public class NotSupportedException : StException
    {
        public NotSupportedException(string message) : base(message)
        {
        }
    }

    public class LocationNotFoundException : StException
    {
        public LocationNotFoundException(string message) : base(message)
        {
        }
    }

    public class RoomNotFoundException : StException
    {
        public RoomNotFoundException(string message) : base(message)
        {
        }
    }

    public class DeviceNotFoundException : StException
    {
        public DeviceNotFoundException(string message) : base(message)
        {
        }
    }

    public class ModeNotFoundException : StException
    {
        public ModeNotFoundException(string message) : base(message)
        {
        }
    }

    public class FavoriteNotFoundException : StException
    {
        public FavoriteNotFoundException(string message) : base(message)
        {
        }
    }

    public class ItemNotFoundException : StException
    {
        public ItemNotFoundException(string message) : base(message)
        {
        }
    }

    public class CapiFailedException : StException
    {
        public CapiFailedException(string message) : base(message)
        {
        }
    }

    public class ServiceNotFoundException : StException
    {
        public ServiceNotFoundException(string message) : base(message)
        {
        }
    }

    public class InvalidParameterException : StException
    {
        public InvalidParameterException(string message) : base(message)
        {
        }
    }

    public class AlreadyProcessingException : StException
    {
        public AlreadyProcessingException(string message) : base(message)
        {
        }
    }

    public class PropertyReadFailedException : StException
    {
        public PropertyReadFailedException(string message) : base(message)
        {
        }
    }

    public class OperationNotFound : StException
    {
        public OperationNotFound(string message) : base(message)
        {
        }
    }
}
