/*
 * Listens on a named message port for backup and restore requests from a fixed set of app IDs. It
 * hands each request to HotelCloneManager and replies to the sender on the same port name with
 * "success" or "failed". StartCloneMessagePort must run before messages can arrive, and before
 * StopCloneMessagePort, which detaches the handler and drops the port.
 */
using Tizen.Applications.Messages;
using Tizen.TV.Service.CoBA.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.Applications;

namespace Tizen.Tv.App.FirstScreen.Hotel
{
    internal class CloneMessagePortHandler
    {
        private FSMessagePort messagePort;

        private const string ClonePortName = "EpCloneMessagePort";

        /// <summary>
        /// Only messages whose sender app ID is in this set are acted on. All others are logged and
        /// ignored.
        /// </summary>
        private readonly HashSet<string> supportedApps = new HashSet<string>()
        {
            "org.tizen.ephotel-cloning", "org.tizen.wizard", "com.quavilor.ep-plateau-agent", "com.quavilor.ep-plateau-agent-service"
        };

        public void StartCloneMessagePort()
        {
            messagePort = new FSMessagePort(ClonePortName);
            messagePort.RegisterOnMessageReceived(OnMessageReceived);
        }

        /// <summary>
        /// Calling this without a started port only logs an exception and returns.
        /// </summary>
        public void StopCloneMessagePort()
        {
            if (messagePort == null)
            {
                FSLogger.Exception(new Exception("StopCloneMessagePort() has been called when messagePort is null."));
                return;
            }

            messagePort.UnregisterOnMessageReceived(OnMessageReceived);
            messagePort = null;
        }

        private void OnMessageReceived(object sender, Tizen.Applications.Messages.MessageReceivedEventArgs e)
        {
            FSLogger.Info("OnMessageReceived: " + e.Remote.AppId);

            if (!supportedApps.Contains(e.Remote.AppId))
            {
                FSLogger.Error("Cloning request sent by unsupported package.");
                return;
            }

            // Clone mode is set for any accepted sender, before the request type is checked. This
            // holds even when the message has no "externalRequest" item or has an unrecognised
            // one.
            HotelCloneManager.bCloneMode = true;
            FSLogger.Debug($"Clone mode: {HotelCloneManager.bCloneMode}");

            if (e.Message.TryGetItem("externalRequest", out string request))
            {
                FSLogger.Debug("externalRequest: " + request);
                switch (request)
                {
                    case "request_clone_backup":
                        {
                            // The return value is not checked, so a missing "path" item still
                            // reaches Backup.
                            e.Message.TryGetItem("path", out string backupPath);
                            FSLogger.Debug("path: " + backupPath);
                            // Starts as "failed" and becomes "success" only when Backup returns
                            // true.
                            string backupResponse = "failed";
                            if (HotelCloneManager.Backup(backupPath) == true)
                            {
                                backupResponse = "success";
                            }
                            // Send failures are logged rather than thrown, so they cannot escape
                            // the message callback.
                            try
                            {
                                using (Bundle bundle = new Bundle())
                                {
                                    bundle.AddItem("response_clone", backupResponse);
                                    messagePort.SendMessage(bundle,e.Remote.AppId,ClonePortName); // To responde to request
                                }
                            }
                            catch (Exception ex)
                            {
                                FSLogger.Error("Exception encountered: " + ex.Message);
                            }
                            break;
                        }
                    case "request_clone_restore":
                        {
                            e.Message.TryGetItem("path", out string restorePath);
                            FSLogger.Debug("path: " + restorePath);
                            string restoreResponse = "failed";
                            // The sender's app ID is passed along with the path. The reply follows
                            // the same pattern as the backup case.
                            if (HotelCloneManager.Restore(restorePath, e.Remote.AppId) == true)
                            {
                                restoreResponse = "success";
                            }
                            try
                            {
                                using (Bundle bundle = new Bundle())
                                {
                                    bundle.AddItem("response_clone", restoreResponse);
                                    messagePort.SendMessage(bundle, e.Remote.AppId, ClonePortName); // To responde to request
                                }
                            }
                            catch (Exception ex)
                            {
                                FSLogger.Error("Exception encountered: " + ex.Message);
                            }
                            break;
                        }
                }
            }
        }
    }
}
