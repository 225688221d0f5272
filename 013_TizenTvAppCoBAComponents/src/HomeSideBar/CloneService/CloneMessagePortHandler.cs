/*
 * Listens on a named message port for clone requests from other apps, runs a backup or restore
 * through HotelCloneManager, and replies to the sender. StartCloneMessagePort creates the port and
 * subscribes the handler, and StopCloneMessagePort unsubscribes it and drops the port. Each
 * message must first come from one of a fixed set of app IDs. It then switches the shared
 * clone-mode flag on and dispatches on its "externalRequest" item, answering "success" or "failed"
 * over the same port name.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.Applications.Messages;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.HomeSideBar.CloneService
{
    class CloneMessagePortHandler
    {
        /// <summary>
        /// This is null until StartCloneMessagePort runs and again after StopCloneMessagePort; the
        /// reply path reads it.
        /// </summary>
        private FSMessagePort messagePort;

        private const string ClonePortName = "EpCloneMessagePort";

        public void StartCloneMessagePort()
        {
            // The same name is used as the remote port name for replies, so the requesting app
            // must listen on a port with this name.
            messagePort = new FSMessagePort(ClonePortName);
            messagePort.RegisterOnMessageReceived(OnMessageReceived);
        }

        public void StopCloneMessagePort()
        {
            if (messagePort == null)
            {
                FSLogger.Exception(new Exception("StopCloneMessagePort() has been called when messagePort is null."), nameof(StopCloneMessagePort));
                return;
            }

            messagePort.UnregisterOnMessageReceived(OnMessageReceived);
            messagePort = null;
        }

        private void OnMessageReceived(object sender, MessageReceivedEventArgs e)
        {
            FSLogger.Info("OnMessageReceived");

            if (e.Remote == null || e.Remote.AppId == null)
            {
                FSLogger.Error("e.Remote.AppId is null");
                return;
            }
            string strRemoteAppId = e.Remote.AppId;

            FSLogger.Info("Cloning request sent by %s1.", strRemoteAppId);

            if (supportedApps.Contains(strRemoteAppId) == false)
            {
                FSLogger.Error("Cloning request sent by unsupported package.");
                return;
            }

            // This is set before the request type is read, so even a message with no
            // "externalRequest" item, or an unknown one, turns clone mode on; nothing in this
            // handler sets it back.
            HotelCloneManager.bCloneMode = true;
            FSLogger.Debug("Clone mode: % s1", HotelCloneManager.bCloneMode);

            // A message without this item, or with a value other than the two cases below, gets no
            // reply.
            if (e.Message.TryGetItem("externalRequest", out string strExternalReq))
            {
                FSLogger.Debug("externalRequest: %s1", strExternalReq);
                switch (strExternalReq)
                {
                    case "request_clone_backup":
                        {
                            // If "path" is absent, strPath stays null; Backup then throws inside
                            // its own try block, returns false, and "failed" is sent back.
                            e.Message.TryGetItem("path", out string strPath);
                            FSLogger.Debug("path: %s1", strPath);
                            string result = "failed";
                            if (HotelCloneManager.Backup(strPath) == true)
                            {
                                result = "success";
                            }
                            SendCloneResponseMessage(strRemoteAppId, result);
                        }
                        break;
                    case "request_clone_restore":
                        {
                            e.Message.TryGetItem("path", out string strPath);
                            FSLogger.Debug("path: %s1", strPath);
                            string result = "failed";
                            if (HotelCloneManager.Restore(strPath, strRemoteAppId) == true)
                            {
                                result = "success";
                            }

                            SendCloneResponseMessage(strRemoteAppId, result);
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        private void SendCloneResponseMessage(string appId, string msg)
        {
            FSLogger.Error("SendCloneResponseMessage");
            Bundle bundle = new Bundle();
            try
            {
                bundle.AddItem("response_clone", msg);
                // A failed send is logged and swallowed, so the requester simply gets no answer;
                // the finally block disposes the bundle on both paths.
                messagePort.SendMessage(bundle, appId, ClonePortName);
            }
            catch (Exception ex)
            {
                FSLogger.Error("Exception encountered  %s1.",ex.Message);
            }
            finally
            {
                bundle.Dispose();
            }


        }

        /// <summary>
        /// The sender's AppId must match one of these entries exactly, including case.
        /// </summary>
        private readonly HashSet<string> supportedApps = new HashSet<string>() { "org.tizen.ephotel-cloning", "org.tizen.wizard", "com.quavilor.ep-plateau-agent", "com.quavilor.ep-plateau-agent-service" };
    }
}
