/*
 * Declares an internal SystemException subclass that carries a message string.
 */
using System;
using Newtonsoft.Json.Linq;
using ZenlaLix.Common;
using static RendaVan.Common.CommonUtility;

namespace RendaVan.Common
{
    internal class WeatherException : SystemException
    {
        /// <summary>
        /// Without an argument, the message defaults to the literal text WeatherException.
        /// </summary>
        public WeatherException() : base("WeatherException")
        {
        }

        public WeatherException(string message) : base(message)
        {
        }
    }
}
