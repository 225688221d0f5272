// Stand-in for the usage-log library's exception: the stand-in's calls never fail, so nothing
// throws it.
using System;

namespace Tizen.TV.Logger
{
    public class LoggerException : Exception
    {
        public LoggerException(string message) : base(message)
        {
        }

        /// <summary>The library's error number.</summary>
        public int ErrorCode { get; set; }
    }
}
