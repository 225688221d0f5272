// Stand-in for the app framework's exceptions (Tizen.Applications.Exceptions) that callers catch
// around launch requests: the launcher stand-in never refuses a launch, so nothing throws them yet.
using System;

namespace Tizen.Applications.Exceptions
{
    public class LaunchRejectedException : InvalidOperationException
    {
        public LaunchRejectedException(string message) : base(message)
        {
        }
    }

    public class PermissionDeniedException : InvalidOperationException
    {
        public PermissionDeniedException(string message) : base(message)
        {
        }
    }
}
