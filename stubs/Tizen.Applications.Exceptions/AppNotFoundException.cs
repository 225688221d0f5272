// Stand-in for the app framework's exception when a launch names no installed app.
using System;

namespace Tizen.Applications.Exceptions
{
    public class AppNotFoundException : ArgumentException
    {
        public AppNotFoundException(string message) : base(message)
        {
        }
    }
}
