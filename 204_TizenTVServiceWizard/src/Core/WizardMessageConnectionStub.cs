/*
 * Runs a two-way message-port link with the "org.tizen.wizard" app. The constructor opens the
 * local "WizardPort" and starts listening. OnMessageReceived accepts only that app's messages and
 * dispatches on the "cmd" item: page moves update WizardContext, step info, window activation and
 * move flags, and then navigate. "finishLoading" writes the flag, stores the data and shows the
 * wizard. "exitApp" asks ServiceManager to terminate. SendMessage sends the other way, always to
 * the same app and port, with a bundle holding "cmd" and "data".
 */
using System;
using Tizen.Applications;
using Tizen.Applications.Messages;

using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using FSLogger = Tizen.TV.Service.CoBA.Common.FSLogger;
namespace Tizen.TV.Service.Wizard.Core
{
    internal class WizardMessageConnectionStub
    {
        /// <summary>
        /// Used both as the only accepted sender in OnMessageReceived and as the destination of
        /// every SendMessage.
        /// </summary>
        string remoteAppId = "org.tizen.wizard";
        string remotePortName = "WizardPort";

        /// <summary>
        /// These fields are overwritten by each received message, so they hold only the latest
        /// command and pages.
        /// </summary>
        string cmd;

        string curPage;
        string prevPage;

        MessagePort messagePort;
        RemotePort _remotePort;
        /// <summary>
        /// Created on the first GetInstance call. Every later call returns the same object and the
        /// same listening port.
        /// </summary>
        private static WizardMessageConnectionStub instance = null;

        public WizardMessageConnectionStub()
        {
            try
            {
                messagePort = new MessagePort("WizardPort", false);
                if (messagePort == null)
                {
                    FSLogger.Error("----- messagePort == null, error !!! return !!! ");
                    return;
                }

                FSLogger.Info("MessageConnection... ");

                // The handler is attached before Listen, so the first message that arrives is
                // handled.
                messagePort.MessageReceived += OnMessageReceived;
                messagePort.Listen();
            }
            catch (Exception e)
            {
                // If opening or listening fails, the error is logged and the object is still
                // returned. Later Send or Unregister calls then use whatever state messagePort was
                // left in.
                FSLogger.Error("listenMessagePort Exception : " + e.ToString());
            }
        }
        public static WizardMessageConnectionStub GetInstance()
        {
            if (instance == null)
            {
                instance = new WizardMessageConnectionStub();
            }
            return instance;
        }
        void OnMessageReceived(object sender, MessageReceivedEventArgs e)
        {
            try
            {
                FSLogger.Info("OnMessageReceived");

                string senderAppId = (string)e.Remote?.AppId;
                // An ordinal, exact match. A message with no remote info gives a null AppId and is
                // dropped here.
                if (!string.Equals(senderAppId, remoteAppId, StringComparison.Ordinal))
                {
                    FSLogger.Error("Ignore message from unexpected app : " + senderAppId);
                    return;
                }

                Bundle recvMessage = e.Message;
                recvMessage.TryGetItem("cmd", out cmd);

                // Records the sender's port. SendMessage resets it to "WizardPort" before each
                // send, so replies do not go to this value.
                remotePortName = (string)e.Remote?.PortName;
                FSLogger.Info("[cmd] " + cmd.ToString());
                // Commands outside the four cases are logged and ignored.
                switch (cmd.ToString())
                {
                    case "notifyNextPage":
                        FSLogger.Info("Wizard notifyNextPage.");

                        recvMessage.TryGetItem("cur", out curPage);
                        recvMessage.TryGetItem("prev", out prevPage);
                        FSLogger.Info("cur: " + curPage + " prev: " + prevPage);

                        ProcessReceivedNotifyPageMove(curPage, prevPage, PageMovingDirections.Next);
                        break;

                    case "notifyPrevPage":
                        FSLogger.Info("Wizard notifyPrevPage.");

                        recvMessage.TryGetItem("cur", out curPage);
                        recvMessage.TryGetItem("prev", out prevPage);
                        FSLogger.Info("cur: " + curPage + " prev: " + prevPage);

                        ProcessReceivedNotifyPageMove(curPage, prevPage, PageMovingDirections.Previous);

                        break;

                    case "finishLoading":
                        FSLogger.Info("Wizard finishLoading.");

                        // Order for finishLoading: the flag file is written first (only for the
                        // allowed setup types), then the data is stored in MemoryRegistered, and
                        // then the wizard is shown.
                        Singleton<WizardLoadingManager>.GetInstance().FinishLoading();

                        string data;
                        recvMessage.TryGetItem("data", out data);
                        FSLogger.Info("data : " + data);

                        Singleton<WizardContext>.GetInstance().MemoryRegistered.Add("finishLoading", data);
                        
                        Singleton<WizardAppManager>.GetInstance().ShowWizard();

                        break;

                    case "exitApp":
                        FSLogger.Info("Wizard exitApp.");
                        // Termination goes through the "terminate_wizard" service instead of
                        // closing this port directly.
                        Singleton<ServiceManager>.GetInstance().InvokeService("terminate_wizard");
                        break;
                }
            }
            catch(Exception ex)
            {
                // Any exception in dispatch is logged and swallowed, so one bad message does not
                // stop later ones.
                FSLogger.Error("[Error]" + ex);
            }
        }
        /// <summary>
        /// Detaches the handler and stops listening. It needs the port opened by the constructor.
        /// </summary>
        public void Unregister()
        {
            messagePort.MessageReceived -= OnMessageReceived;
            messagePort.StopListening();
            FSLogger.Info("Unregister...");
        }
        /// <summary>
        /// Returns true once Send returns without throwing, and false if Send throws.
        /// </summary>
        public bool SendMessage(string cmdType, string data)
        {
            Bundle sendMessage = new Bundle();
            sendMessage.AddItem("cmd", cmdType);
            sendMessage.AddItem("data", data);

            FSLogger.Info("cmd : " + cmdType + " data : " + data);
            try
            {
                remotePortName = "WizardPort";
                FSLogger.Info("Send message to " + remoteAppId + ", port:" + remotePortName);
                messagePort.Send(sendMessage, remoteAppId, remotePortName);
                return true;
            }
            catch (Exception e)
            {
                FSLogger.Error("[Error]" + e);
            }

            return false;
        }

        /// <summary>
        /// Steps run in a fixed order: shared page state, window activation, move flags, then
        /// navigation. PageMovingDirections.Jump or any other direction does the first three steps
        /// and skips navigation.
        /// </summary>
        void ProcessReceivedNotifyPageMove(string curPage, string prevPage, PageMovingDirections direction)
        {
            FSLogger.Info("ProcessReceivedNotifyPageMove");

            NotifiedPageChanged(curPage, prevPage);
            FSLogger.Info("NotifiedPageChanged done");

            CheckActivateWindow(curPage);
            FSLogger.Info("CheckActivateWindow done");

            CheckEnableMoveForDotnetPage(curPage, prevPage);
            FSLogger.Info("CheckEnableMoveForDotnetPage done");

            if (direction == PageMovingDirections.Next)
            {
                FSLogger.Info("GotoNextPage");
                WizardPageControl.GotoNextPage();
                FSLogger.Info("GotoNextPage done");
            }
            else if (PageMovingDirections.Previous == direction)
            {
                FSLogger.Info("GotoPrevPage");
                WizardPageControl.GotoPrevPage();
                FSLogger.Info("GotoPrevPage done");
            }
        }

        private void NotifiedPageChanged(string curPage, string prevPage)
        {
            FSLogger.Info("curPage : " + curPage + " prevPage : " + prevPage);
            // Page listeners are told first. The context names and the step info are updated after
            // them.
            Singleton<WizardPageManager>.GetInstance().PageChangedAll(curPage, prevPage);

            Singleton<WizardContext>.GetInstance().CurrentPageName = curPage;
            Singleton<WizardContext>.GetInstance().BeforePageName = prevPage;
            Singleton<WizardStepControlManager>.GetInstance().UpdateStepInfo(curPage, prevPage);
        }

        /// <summary>
        /// Scans every entry in AllPageList whose page_name equals curPage. It returns true as soon
        /// as a match's activity style is "dotnet". It returns false only if some entry matched and
        /// none was "dotnet". It also returns true when no entry matches, for example for a null or
        /// unknown page name.
        /// </summary>
        private bool IsCurDotnetPage(string curPage)
        {
            FSLogger.Info("curPage : " + curPage);
            bool isFind = false;
            foreach (var page in Singleton<WizardAppManager>.GetInstance().AllPageList)
            {
                FSLogger.Info("page.Value.page_name : " + page.Value.page_name);
                FSLogger.Info("style : " + Singleton<WizardAppManager>.GetInstance().AllActivityList[page.Value.activity_name]);
                if (page.Value.page_name == curPage)
                {
                    isFind = true;
                    if (Singleton<WizardAppManager>.GetInstance().AllActivityList[page.Value.activity_name] == "dotnet")
                    {
                        FSLogger.Info("found dotnet style curPage : " + curPage);
                        return true;
                    }
                }
            }
            if (!isFind)
            {
                //If can't find the page in the list. just do the default dotnet wizard.
                FSLogger.Info("not found, default dotnet");
                return true;
            }
            return false;
        }

        private void CheckActivateWindow(string curPage)
        {
            FSLogger.Info("CheckActivateWindow");

            if (IsCurDotnetPage(curPage))
            {
                // Only dotnet-style pages bring the NUI window forward. Native pages leave it as
                // it is.
                Tizen.NUI.Window.Instance.Activate();
                FSLogger.Info("Wizard Activate done");
            }
        }

        private void CheckEnableMoveForDotnetPage(string curPage, string prevPage)
        {
            FSLogger.Info("CheckEnableMoveForDotnetPage");

            // set move flags in each cases.
            if (IsCurDotnetPage(curPage) || (IsCurDotnetPage(prevPage) == false && IsCurDotnetPage(curPage) == false))
            {
                // Flags are set when the current page is dotnet, or when neither page is dotnet.
                // For example, dotnet to native leaves both flags unchanged, while native to
                // dotnet or native to native sets them to true.
                Singleton<WizardContext>.GetInstance().EnableToMove = true;
                Singleton<WizardContext>.GetInstance().EnableToMoveForDifferStylePage = true;
                FSLogger.Info("EnableToMove : cur page is dotnet / native pages moving cases(dotnet hided)");
            }
        }
    }
}
