using System;

using static Interop.UtteranceRecommender;

namespace Tizen.TV.Service.UtteranceRecommender
{
    /// <summary>
    /// Provides methods for hint service by voice
    /// </summary>
    public class UtteranceRecommender : IDisposable
    {
        private const string logTag = "UTTERANCE-API";
        private const string dataSharingPrivilege = "http://tizen.org/privilege/datasharing";
        private const string appLaunchPrivilege = "http://tizen.org/privilege/appmanager.launch";
        private StatusCallbackType statusEventCallback;
        private event EventHandler<StatusEventArgs> statusEventHandlers;

        /// <summary>
        /// Occurs when utterance recommendation service is necessary for hint.
        /// </summary>
        /// <privilege>http://tizen.org/privilege/datasharing</privilege>
        /// <privlevel>public</privlevel>
        /// <privilege>http://tizen.org/privilege/appmanager.launch</privilege>
        /// <privlevel>partner</privlevel>
        /// <feature>http://tizen.org/feature/speech.voice_agent</feature>
        /// <exception cref="InvalidOperationException">Thrown when the service is not available.</exception>
        /// <exception cref="MethodAccessException">Thrown when an application does not have a required privilege.</exception>
        public event EventHandler<StatusEventArgs> StatusUpdateEvent
        {
            // Subscribing or unsubscribing only changes the managed handler list; registration
            // with the service happens once, in the constructor, whatever the subscriber count.
            add
            {
                statusEventHandlers += value;
            }
            remove
            {
                statusEventHandlers -= value;
            }
        }

        /// <summary>
        /// Called through the registered native callback; wraps the service status and hint id into
        /// event arguments.
        /// </summary>
        private void OnStatusUpdate(ServiceStatus status, int hintid)
        {
            StatusEventArgs statusArgs = new StatusEventArgs();
            statusArgs.status = status;
            statusArgs.hintId = hintid;

            Tizen.Log.Debug(logTag, "OnStatusUpdate(" + status.ToString() + "," + hintid.ToString() + ")");
            // With no subscribers the update is logged and dropped.
            statusEventHandlers?.Invoke(this, statusArgs);
        }

        /// <summary>
        /// Codes not listed here map to "Unknown"; the result is used only for log and exception
        /// messages.
        /// </summary>
        private string GetErrorString(Error errorCode)
        {
            string result = "Unknown";

            switch (errorCode)
            {
                case Error.Ok:
                    result = "Ok";
                    break;
                case Error.InvalidParameter:
                    result = "InvalidParameter";
                    break;
                case Error.OutOfMemory:
                    result = "OutOfMemory";
                    break;
                case Error.PermissionDenied:
                    result = "PermissionDenied";
                    break;
                case Error.ServiceDisabled:
                    result = "ServiceDisabled";
                    break;
                case Error.IPCDisconnected:
                    result = "IPCDisconnected";
                    break;
            }

            return result;
        }

        /// <summary>
        /// Intialize an instance of the UtteranceRecommender class.
        /// </summary>
        /// <privilege>http://tizen.org/privilege/datasharing</privilege>
        /// <privlevel>public</privlevel>
        /// <privilege>http://tizen.org/privilege/appmanager.launch</privilege>
        /// <privlevel>partner</privlevel>
        /// <exception cref="InvalidOperationException">Thrown when the service is not available.</exception>
        /// <exception cref="MethodAccessException">Thrown when an application does not have a required privilege.</exception>
        public UtteranceRecommender()
        {
            Tizen.Log.Debug(logTag, "Contruct");

            // Both privileges are checked before registering, so a missing privilege throws before
            // anything is handed to the native service.
            if (false == PrivilegeChecker.IsAllowed(dataSharingPrivilege))
            {
                throw new MethodAccessException(dataSharingPrivilege + "needed");
            }

            if (false == PrivilegeChecker.IsAllowed(appLaunchPrivilege))
            {
                throw new MethodAccessException(appLaunchPrivilege + "needed");
            }

            // The delegate is kept in a field so the garbage collector cannot collect it while the
            // native service still holds it as the status callback.
            statusEventCallback = new StatusCallbackType(OnStatusUpdate);

            /* Register a descriptor to the Utterance interface */
            Error ret = utterance_recommender_register(statusEventCallback);
            // A failed registration is logged and thrown, so no unregistered instance is returned.
            if (Error.Ok != ret)
            {
                Tizen.Log.Error(logTag, GetErrorString(ret));
                throw new InvalidOperationException(GetErrorString(ret));
            }
        }

        private bool disposedValue = false;

        /// <summary>
        /// Dispose this instance
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public void Dispose()
        {
            Dispose(true);
            // Deregistration has already happened, so the finalizer must not run it again.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose internal data
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        /// <remarks>
        /// If disposing equals true, it will be disposed internal data.
        /// </remarks>
        protected virtual void Dispose(bool disposing)
        {
            // Logged on every call, including repeated calls and finalization.
            Tizen.Log.Debug(logTag, "Dispose");

            // The flag makes deregistration run at most once, however often Dispose is called.
            if (!disposedValue)
            {
                // Managed fields are cleared only on an explicit Dispose; the native
                // deregistration below runs on both paths.
                if (disposing)
                {
                    /* Dispose managed data */
                    statusEventCallback = null;
                    statusEventHandlers = null;
                }

                /* Deregister a descriptor to the Utterance interface */
                utterance_recommender_deregister();
                disposedValue = true;
            }
        }

        ~UtteranceRecommender()
        {
            // Passing false leaves managed fields alone during finalization and only deregisters
            // from the native service.
            Dispose(false);
        }

        /// <summary>
        /// Request a command to control hints service visibility.
        /// </summary>
        /// <param name="command">The Command.</param>
        /// <param name="hintid">The identifier of the hint.</param>
        /// <privilege>http://tizen.org/privilege/datasharing</privilege>
        /// <feature>http://tizen.org/feature/speech.voice_agent</feature>
        /// <exception cref="ArgumentException">Thrown when the given parameter is invalid.</exception>
        /// <exception cref="InvalidOperationException">Thrown when the service is not available.</exception>
        public void ControlHints(Command command, int hintid)
        {
            Tizen.Log.Debug(logTag, "ControlHints(" + command.ToString() + "," + hintid.ToString() + ")");
            Error ret = utterance_recommender_control_hints(command, hintid);
            if (Error.Ok != ret)
            {
                // Every non-Ok code, InvalidParameter included, surfaces as
                // InvalidOperationException whose message is the code's name.
                throw new InvalidOperationException(GetErrorString(ret));
            }
        }

        /// <summary>
        /// Report current app's status.
        /// </summary>
        /// <param name="status">The application status as a json string.</param>
        /// <example>
        /// <code>
        /// Bundle bundle = new Bundle();
        /// bundle.AddItem("status", "screen");
        /// bundle.AddItem("origin", "com.example.Gallery");
        /// bundle.AddItem("name_tag", "addr(photo)");
        /// bundle.AddItem("text", "Gallery");
        /// bundle.AddItem("synonym_tag1", "Gallery App");
        /// bundle.AddItem("synonym_tag2", "photo gallery");
        /// bundle.AddItem("disamb_id", "com.example.Gallery");
        /// bundle.AddItem("disamb_label", "Gallery");
        /// System.Collections.IEnumerator icon = new System.Collections.Generic.List sString {
        ///     "http://server.example/gallery_icon1.png", "http://server.example/gallery_icon2.png"
        /// }.GetEnumerator();
        /// bundle.AddItem("icon", icon);
        /// System.Collections.IEnumerator external_apps = new System.Collections.Generic.List sString {
        ///     "app1", "app2", "app3", "app4"
        /// }.GetEnumerator();
        /// bundle.AddItem("external_apps", external_apps);
        /// bundle.AddItem("detail", "android.onAttachFragment(android.content.Intent externalIntent, android.net.Uri externalUri, android.net.Uri cachedUri, android.net.Uri externalThumbUri, boolean video, final long t, final int mediaType)");
        ///
        /// UtteranceRecommender ur = new UtteranceRecommender();
        /// ur.ReportAppStatus(bundle.encode());
        /// </code>
        /// </example>
        /// <privilege>http://tizen.org/privilege/datasharing</privilege>
        /// <privilege>http://tizen.org/privilege/appmanager.launch</privilege>
        /// <feature>http://tizen.org/feature/speech.voice_agent</feature>
        /// <exception cref="ArgumentException">Thrown when the given parameter is invalid.</exception>
        /// <exception cref="InvalidOperationException">Thrown when the service is not available.</exception>
        public void ReportAppStatus(string status)
        {
            // The whole status string is written to the debug log.
            Tizen.Log.Debug(logTag, "ReportAppStatus(" + status + ")");
            Error ret = utterance_recommender_report_app_status(status);
            if (Error.Ok != ret)
            {
                // Every non-Ok code, InvalidParameter included, surfaces as
                // InvalidOperationException whose message is the code's name.
                throw new InvalidOperationException(GetErrorString(ret));
            }
        }
    }
}
