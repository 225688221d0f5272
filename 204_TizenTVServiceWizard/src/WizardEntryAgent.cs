/*
 * Hosts the wizard's app lifecycle. WizardManager sets up logging, events, the database and worker
 * threads when it is constructed. It waits for the first app control to build the page, view,
 * command and app managers, because that control carries the wizard type, JSON uri and start page
 * they read from the shared WizardContext. Lifecycle and app-control calls reach the
 * WizardAppManager singleton only after that setup. WizardActivityVersionManager keeps one agent
 * per activity id under a lock, and a newer API version replaces an older one.
 */
using System;
using System.Collections.Generic;
using System.Xml.Schema;

using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.Service.Wizard.Core;
using Tizen.TV.Service.Wizard.Core.Utils;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.Wizard
{
    /// <summary>
    /// WizardActivity의 Version Manager용.
    /// <para>관리 목적으로 사용되는 사용한 CoBA Activity API 버전이 포함되어 있다.</para>
    /// </summary>
    public class WizardActivityAgent
    {
        public DelegateFork function;
        public int version;

        internal string packageId;

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="function">Wizard Activity의 접근인자</param>
        /// <param name="version">CoBA의 API 버전</param>
        public WizardActivityAgent(DelegateFork function, int version)
        {
            this.function = function;
            this.version = version;
        }
    }

    /// <summary>
    /// Wizard Activity Versioning Management.
    /// <para>자동으로 최적의 버전으로 자동으로 설정하는 기능을 제공한다.</para>
    /// </summary>
    public class WizardActivityVersionManager
    {
        /// <summary>
        /// Keyed by activity id. Every member also locks on this dictionary, so concurrent Add,
        /// Remove, Data and Clear calls see a consistent map.
        /// </summary>
        internal Dictionary<string, WizardActivityAgent> hashs = new Dictionary<string, WizardActivityAgent>();
        public bool Add(string activityId, WizardActivityAgent agent, string doxygen = null)
        {
            lock (hashs)
            {
                if (hashs.ContainsKey(activityId))
                {
                    WizardActivityAgent info = hashs[activityId];
                    // Only a strictly higher version replaces the entry. With version 2
                    // registered, adding 3 removes it and continues, while adding 2 or 1 logs and
                    // returns false and keeps the old agent.
                    if (info.version < agent.version)
                        hashs.Remove(activityId);
                    else
                    {
                        FSLogger.Debug(activityId + " was not added because the version is low");
                        return false;
                    }
                }

                // The description is used only for the log line, and a null description adds
                // without logging.
                if (doxygen != null)
                {
                    FSLogger.Debug(string.Format(">{0} (Ver{1}) is added.\n@{2}",
                        activityId, agent.version, doxygen));
                }
                hashs.Add(activityId, agent);
            }

            return true;
        }

        public void Remove(string activityId)
        {
            lock (hashs)
            {
                if (hashs.ContainsKey(activityId)) hashs.Remove(activityId);
            }
        }

        public DelegateFork Data(string activityId)
        {
            lock (hashs)
            {
                if (hashs.ContainsKey(activityId))
                    return hashs[activityId].function;
            }
            // Null means the activity id is unknown, so callers must check it before invoking the
            // delegate.
            return null;
        }

        public void Clear()
        {
            lock (hashs)
            {
                hashs.Clear();
            }
        }
    }

    public sealed class WizardManager
    {
        private const string LOG_TAG = "Wizard";
        private const string LOG_FILEPATH = "/run/user/5001/Wizard.log";

        /// <summary>
        /// True until the first app control finishes setup, and set back to true by OnTerminate. It
        /// gates every call into WizardAppManager.
        /// </summary>
        private bool firstAppControl = true;
        
        public WizardManager(string packageId)
        {
            FSEventManager.Initialize();
            FSLogger.Initialize(packageId, LOG_TAG, LOG_FILEPATH);
            FSDebug.Initialize();
            DB.Initialize(packageId);
            FSParallelThread.Initialize(8);

            WizardMessageConnectionStub.GetInstance();
            Singleton<WizardContext>.GetInstance();
        }

        public void OnCreate()
        {
            FSLogger.Info("OnCreate Start");
            FLUX.Component.ComponentEntry.Initialize();
            Initialize();
            FSLogger.Info("OnCreate End");
        }

        public void OnPreCreate()
        {
        }
        
        public void OnResume()
        {
            // Pause and resume events that arrive before setup are ignored, because the app
            // manager has not been initialized yet.
            if (!firstAppControl)
            {
                Singleton<WizardAppManager>.GetInstance().Resume();
            }
        }

        public void OnPause()
        {
            if (!firstAppControl)
            {
                Singleton<WizardAppManager>.GetInstance().Pause();
            }
        }

        public void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            // If the first control has no extra data, the flag stays true: nothing is set up, the
            // event is not forwarded, and setup waits for a later control.
            if (e.ReceivedAppControl != null && e.ReceivedAppControl.ExtraData != null)
            {
                if (firstAppControl)
                {
                    string type;
                    if (e.ReceivedAppControl.ExtraData.TryGet("type", out type))
                    {
                        FSLogger.Info("type: " + type);
                        Singleton<WizardContext>.GetInstance().WizardTypeStr = type;
                    }
                    else
                    {
                        FSLogger.Error("There is no type");
                        // A missing type falls back to PNP_SETUP, which also starts the loading
                        // screen below.
                        Singleton<WizardContext>.GetInstance().WizardTypeStr = "PNP_SETUP";
                    }

                    string uri;
                    if (e.ReceivedAppControl.ExtraData.TryGet("uri", out uri))
                    {
                        FSLogger.Info("uri: " + uri);
                        Singleton<WizardContext>.GetInstance().JsonUri = uri;
                    }

                    string page;
                    if (e.ReceivedAppControl.ExtraData.TryGet("start_page", out page))
                    {
                        FSLogger.Info("page: " + page);
                        Singleton<WizardContext>.GetInstance().StartPageParam = page;
                    }

                    // The order matters. These managers read the context values stored above, and
                    // the command manager receives the app manager instance before the app
                    // manager's own Initialize runs.
                    Singleton<WizardDataParser>.GetInstance().Initialize();
                    Singleton<WizardActivityManager>.GetInstance().Init();
                    Singleton<WizardViewManager>.GetInstance().Initialize();
                    Singleton<WizardCommandManager>.GetInstance().Initialize(Singleton<WizardAppManager>.GetInstance());
                    Singleton<WizardAppManager>.GetInstance().Initialize();
                    if (Singleton<WizardContext>.GetInstance().WizardTypeStr == "PNP_SETUP")
                    {
                        Singleton<WizardLoadingManager>.GetInstance().LaunchLoading();
                    }

                    // Cleared only after setup, so this same first event then reaches the
                    // forwarding below.
                    firstAppControl = false;
                }
            }

            if (!firstAppControl)
            {
                Singleton<WizardAppManager>.GetInstance().AppControlReceived(e);
            }
        }

        public void OnTerminate()
        {
            if (!firstAppControl)
            {
                Singleton<WizardAppManager>.GetInstance().Terminate();
            }
            // Resetting the flag lets the next app control rebuild the managers with a fresh type,
            // uri and start page.
            firstAppControl = true;
        }

        public void Initialize()
        {
            FSLogger.Info("Initialize");
            Window.Instance.KeyEvent += OnKey;
        }

        private void OnKey(object source, Window.KeyEventArgs e)
        {
            FSLogger.Info("OnKey : " + e.Key.KeyPressedName);
            if (e.Key.State == Key.StateType.Down)
            {
                // The Exit key closes the app only on key-down, and only when the context's type
                // has resolved to something other than None.
                if (e.Key.KeyPressedName == "XF86Exit" && Singleton<WizardContext>.GetInstance().WizardType != SetupTypes.None)
                {
                    Singleton<WizardAppManager>.GetInstance().ExitApp();
                }
            }
        }
    }

}
