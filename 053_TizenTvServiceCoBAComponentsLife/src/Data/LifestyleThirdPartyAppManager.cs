/*
 * Keeps the user's order of third-party app launchers and stops launches of launchers whose app is
 * not installed. The ordered list of store IDs is loaded from CoBALifestyleLocalCache, changed
 * under a lock, and written back after every change. A component listener checks each child launch
 * under the app-launcher layer. If the app is missing, a chain of static calls runs: an install
 * confirmation, then an SSO sign-in prompt if the user is signed out, then the
 * "app_downloading_popup" service. The static TargetStoreId carries the store ID through that
 * chain of dialogs and callbacks.
 */
using System.Collections.Generic;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.CoBA.BPI;
using static Tizen.TV.Service.CoBA.BPI.MessageBox.Button;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.LifestyleHome.Util;
using Tizen.TV.Service.Sso;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle.Data{
    internal class LifestyleThirdPartyAppManager : Singleton<LifestyleThirdPartyAppManager>
    {
        private static AppManager appManagerHandler = new AppManager();
        /// <summary>
        /// Store IDs in display order; a launcher's index here is its position. This list is also
        /// the lock object for every read and write below.
        /// </summary>
        private static List<string> orderedAppLauncher = null;
        private LifestyleCompListener listener;
        /// <summary>
        /// Store ID of the app most recently offered for install. PopInstallConfirm sets it and
        /// ProcessAppInstallation reads it later, so a newer prompt replaces an older pending one.
        /// </summary>
        private static string TargetStoreId = string.Empty;

        private LifestyleThirdPartyAppManager()
        {
            orderedAppLauncher = CoBALifestyleLocalCache.GetInstance().GetAppLaunchersOrder();
        }

        /// <summary>
        /// Subscribes at most one listener; repeated calls do nothing until UnRegisterListener
        /// clears the field.
        /// </summary>
        public void RegisterListener()
        {
            if (listener == null)
            {
                listener = new LifestyleCompListener();
                ComponentObserver.GetInstance().SubscribeListener(listener, uint.MaxValue);
            }
        }

        public void UnRegisterListener()
        {
            if (listener != null)
            {
                ComponentObserver.GetInstance().UnsubscribeListener(listener, uint.MaxValue);
                listener = null;
            }
        }

        /// <summary>
        /// Returns the zero-based position, or -1 when the store ID is not in the list
        /// (List.IndexOf).
        /// </summary>
        public int GetAppLauncherOrder(string storeId)
        {
            lock (orderedAppLauncher)
            {
                return orderedAppLauncher.IndexOf(storeId);
            }
        }

        /// <summary>
        /// Reconciles the stored order with the current set of launchers. Existing entries keep
        /// their relative order, and new ones are appended in the order given. Example: stored
        /// [A,B,C], new [C,D,A] gives [A,C] after removing B, then [A,C,D].
        /// </summary>
        public bool UpdateAppLauncher(List<string> newLaunchers)
        {
            lock (orderedAppLauncher)
            {
                List<string> removedLaunchers = new List<string>();
                //1. remove the uninstalled launchers
                foreach (string launcher in orderedAppLauncher)
                {
                    if (newLaunchers.IndexOf(launcher) == -1)
                    {
                        removedLaunchers.Add(launcher);
                    }
                }

                // Removal happens after the loop because changing a List while enumerating it
                // throws InvalidOperationException.
                orderedAppLauncher.RemoveAll(l => removedLaunchers.Contains(l));

                //2. add the new launchers to the end of the list
                foreach (var launcher in newLaunchers)
                {
                    if (!orderedAppLauncher.Contains(launcher))
                    {
                        orderedAppLauncher.Add(launcher);
                    }
                }

                // The in-memory list is already changed whatever the cache returns; the bool
                // reports only the write-back.
                return CoBALifestyleLocalCache.GetInstance().UpdateAppLaunchersOrder(orderedAppLauncher);
            }
        }

        /// <summary>
        /// Moves one entry. Example: [A,B,C,D] with from=0, to=2 removes A to give [B,C,D], then
        /// inserts it at 2 to give [B,C,A,D].
        /// </summary>
        public bool UpdateAppLauncherOrder(int from, int to)
        {
            FSLogger.ErrorC("Move app launcher from %d1 to %d2", from, to);

            lock (orderedAppLauncher)
            {
                // Both indexes are checked against the count before removal. to=Count-1 stays
                // valid because Insert at the shortened list's end appends.
                if ((from >= orderedAppLauncher.Count) || from < 0 ||
                    (to >= orderedAppLauncher.Count) || to < 0)
                {
                    FSLogger.ErrorC("the from or to is invalid!");
                    return false;
                }

                string targetApp = orderedAppLauncher[from];
                orderedAppLauncher.RemoveAt(from);
                orderedAppLauncher.Insert(to, targetApp);

                return CoBALifestyleLocalCache.GetInstance().UpdateAppLaunchersOrder(orderedAppLauncher);
            }
        }

        private static bool IsAppInstalled(string storeID)
        {
            // GetAppInfo also returns null when AppDB throws, so a lookup failure counts as not
            // installed and leads to the install prompt.
            return GetAppInfo(storeID) != null;
        }

        private static DownloadableApp GetAppInfo(string storeID)
        {
            try
            {
                return new AppDB().GetDownloadableApp(storeID);
            }
            catch (global::System.Exception e)
            {
                FSLogger.ErrorC("exception: %s1", s1: e.Message);
            }
            return null;
        }

        /// <summary>
        /// Returns true when the login status is 0 and a sign-in confirmation was shown. The
        /// install then continues only through LaunchSSOCallback, after the user confirms and the
        /// account view reports back.
        /// </summary>
        private static bool NeedPopSso()
        {
            FSLogger.ErrorC("");

            if(Sso.Sso.GetLoginStatus() == 0)
            {
                MessageBoxWidget.Instance.ShowMessageBox(MessageBoxGUIUtil.GetSsoSigninConfirmMessageAttribute(
                    new ButtonSelectHandler(() =>
                    {
                        Sso.Sso.ShowAccountView(TVCommonUtil.FirstScreenType, LaunchSSOCallback);
                    })));
                return true;
            }

            return false;
        }

        private static void LaunchSSOCallback(global::System.IntPtr userData, int result, int state)
        {
            // Installation proceeds only if the status is 1 once the account view returns;
            // otherwise the flow ends silently.
            if(Sso.Sso.GetLoginStatus() == 1)
            {
                ProcessAppInstallation();
            }
        }

        private static void ProcessAppInstallation()
        {
            FSLogger.ErrorC("");

            // If the popup service is not ready, nothing is shown and the request is dropped.
            if (Singleton<ServiceManager>.GetInstance().IsServiceReady("app_downloading_popup"))
            {
                string title = ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.Installation);
                string message = ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.InstallDot);
                string buttonLabel = ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.Install);

                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("title", title);
                data.Add("message", message);
                data.Add("button_label", buttonLabel);
                data.Add("app_store_id", TargetStoreId);
                // Spoken text is the title, message and button label joined by commas, followed by
                // the localized button text and a final period.
                data.Add("tts_text", title + "," + message + "," + buttonLabel + "," + ResourceHelper.GetText(ResourceHelper.TextType.Button) + ".");

                Singleton<ServiceManager>.GetInstance().InvokeService("app_downloading_popup", data, null);
            }
        }

        /// <summary>
        /// The storeID argument is not read; ProcessAppInstallation takes the ID from
        /// TargetStoreId, which PopInstallConfirm set.
        /// </summary>
        private static void InstallApp(string storeID)
        {
            if (NeedPopSso())
            {
                FSLogger.ErrorC("No sso log in, pop sso login");
                return;
            }

            FSLogger.ErrorC("Sso log in, install and launch");
            ProcessAppInstallation();
        }

        private static void PopInstallConfirm(string storeID)
        {
            // Saved before the dialog opens, because the button handler takes no arguments and
            // reads this field.
            TargetStoreId = storeID;
            MessageBoxWidget.Instance.ShowMessageBox(MessageBoxGUIUtil.GetAppInstallConfirmMessageAttribute(new ButtonSelectHandler(AppInstallConfirmed)));
        }

        private static void AppInstallConfirmed()
        {
            LifestyleThirdPartyAppManager.InstallApp(TargetStoreId);
        }

        class LifestyleCompListener : IComponentListener
        {
            public void OnCompNotify(CompNotifyType notifyType, object obj)
            {
            }

            public void OnCompPostCondition(CompEventType eventType, object obj)
            {
            }

            /// <summary>
            /// Acts only on EV_LAUNCH_CHILD for an Element whose parent is a CompWebApp inside the
            /// app-launcher layer. That web app's InstanceID is used as the store ID.
            /// </summary>
            public bool OnCompPreCondition(CompEventType eventType, object obj)
            {
                if (eventType == CompEventType.EV_LAUNCH_CHILD)
                {
                    var childEl = obj as Element;
                    if (childEl != null)
                    {
                        var parentComp = childEl.Parent as CompWebApp;
                        if (parentComp != null)
                        {
                            if (parentComp.Parent?.ClassID == CompLifestyleAppLauncherLayer.CLASS_ID)
                            {
                                //only for app-launcher
                                if (!LifestyleThirdPartyAppManager.IsAppInstalled(parentComp.InstanceID))
                                {
                                    LifestyleThirdPartyAppManager.PopInstallConfirm(parentComp.InstanceID);
                                    // Returns true only when the install prompt was shown; every
                                    // other case returns false.
                                    return true;
                                }
                            }
                        }
                    }
                }

                return false;
            }
        }
    }
}
