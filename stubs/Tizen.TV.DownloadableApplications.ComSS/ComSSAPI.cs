// Stand-in for the TV's common server service (Tizen.TV.DownloadableApplications.ComSS): the
// target group tag of a service comes from the run's settings, comss.tag.<service>=<tag>; a
// service without one fails with error code -4 (no tag), as the service reports it.
using System;
using StubHost;

namespace Tizen.TV.DownloadableApplications.ComSS
{
    public class ComSSAPIException : Exception
    {
        public ComSSAPIException(int errorCode, string errorMessage) : base(errorMessage)
        {
            ErrorCode = errorCode;
            ErrorMessage = errorMessage;
        }

        public int ErrorCode { get; }
        public string ErrorMessage { get; }
    }

    public class ComSSAPI
    {
        public void GetTargetGroupTagbyService(string service, out string tag)
        {
            tag = Host.Setting("comss.tag." + service);
            if (tag == null)
            {
                throw new ComSSAPIException(-4, "No target group tag for " + service);
            }
        }

        /// <summary>The service's last terms error code: setting comss.term_error, "" when none.</summary>
        public void GetTermError(out string error)
        {
            error = Host.Setting("comss.term_error", "");
        }

        /// <summary>The message of that error: setting comss.term_error_info, "" when none.</summary>
        public void GetTermErrorInfo(out string errorInfo)
        {
            errorInfo = Host.Setting("comss.term_error_info", "");
        }
    }
}
