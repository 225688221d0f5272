using System;
using System.Collections.Generic;

namespace AppInfoViewer
{
    /// <summary>The server's list of apps to preinstall, as the WAS config keeps it (JSON).</summary>
    class PreinstallAppDataResponse
    {
        public PreinstallAppResponse Response { get; set; }
    }

    class PreinstallAppResponse
    {
        public string Status { get; set; }
        public ErrorData ErrorData { get; set; }
        public List<PreinstallAppData> AppList { get; set; } = new List<PreinstallAppData>();
    }

    class ErrorData
    {
        public string Code { get; set; }
        public string Message { get; set; }
    }

    class PreinstallAppData
    {
        public string Id { get; set; }
        public string Featured { get; set; }
        public string Forced { get; set; }
        public string PreInstall { get; set; }
    }

    /// <summary>The server answered with status "fail".</summary>
    class FailedResponseException : Exception
    {
        public FailedResponseException(string message) : base(message)
        {
        }
    }
}
