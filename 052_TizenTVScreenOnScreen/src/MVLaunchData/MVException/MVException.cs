/*
 * Exception types that each store the one offending value passed to their constructor and build
 * Message from it when it is read. None passes a message or inner exception to the base Exception,
 * so the overridden Message is the only place the value appears.
 */
using Tizen.TV.ScreenOnScreen.MMOSaveData;
using System;

namespace Tizen.TV.ScreenOnScreen.MVLaunchData.MVException
{
    /// <summary>
    /// Invalid index exception.
    /// </summary>
    public class InvalidIndexException: Exception
    {
        private int index;
        public InvalidIndexException(int index)
        {
            this.index = index;
        }

        /// <summary>
        /// For example, InvalidIndexException(3) reports "SavedIndex(3) is invalid".
        /// </summary>
        public override string Message => string.Format("SavedIndex({0}) is invalid", index);
    }

    public class SavedNameNotFoundException: Exception
    {
        private String savedName;
        public SavedNameNotFoundException(String savedName)
        {
            this.savedName = savedName;
        }

        /// <summary>
        /// A null savedName concatenates as empty text, giving "SavedName: is not found".
        /// </summary>
        public override string Message => "SavedName:" + savedName + " is not found";
    }

    public class InvalidMultiViewTypeException : Exception
    {
        private string type;
        public InvalidMultiViewTypeException(string type)
        {
            this.type = type;
        }
        /// <summary>
        /// The same Type(...) pattern is used by the three classes below, differing only in the
        /// trailing phrase.
        /// </summary>
        public override string Message => "Type(" + type + ") is not MultiView type";
    }

    public class InvalidMultiHDMITypeException : Exception
    {
        private string type;
        public InvalidMultiHDMITypeException(string type)
        {
            this.type = type;
        }
        public override string Message => "Type(" + type + ") is not MultiHDMI type";
    }

    public class InvalidMVScreenTypeException : Exception
    {
        private string type;
        public InvalidMVScreenTypeException(string type)
        {
            this.type = type;
        }
        public override string Message => "Type(" + type + ") is invalid ScreenPosition type";
    }

    public class InvalidSourceInfoException : Exception
    {
        private string type;
        public InvalidSourceInfoException(string type)
        {
            this.type = type;
        }
        public override string Message => "Type(" + type + ") is invalid SourceInfo.";
    }
}
