/*
 * Runs the home core app's lifecycle. OnCreate builds the app list manager, power manager, BPI
 * factory and image manager, then starts BPI; the show, hide, resume and terminate callbacks react
 * to later visibility changes. App-control requests are read key by key: they record KPI entry
 * points, enable or disable components, add apps or sources to home, show terms dialogs or save
 * performance logs, and are stored in Vdb. The contrast setting links OnHide, OnChange and OnShow
 * through prevContrast, which decides whether every component is refreshed on show. Locale changes
 * fan out into per-component updates on the event queue, and OnTerminate releases what OnCreate
 * built, so it expects OnCreate to have run.
 */
namespace Tizen.TV.Service.CoBA2.Core
{
    using System;
    using System.Collections.Generic;
    using Tizen.TV.Service.CoBA.Common;
    using Tizen.TV.Service.CoBA.BPI;
    using Tizen.TV.Service.CoBA.Core;
    using Tizen.TV.Service.CoBA.Core.Util;
    using Tizen.TV.Service.CoBA.Core.Manager;
    using Newtonsoft.Json;
    using Tizen.TV.Service.CoBA2.BPI;

    /// <summary>
    /// Receives the BPIMain lifecycle callbacks and, through IConfigIntListener, contrast changes
    /// once OnCreate has registered for them.
    /// </summary>
    internal class CoBAMain : BPIMain, IConfigIntListener
    {
        private static readonly uint TIMER_UPDATE = 30000;
        /// <summary>
        /// Stops OnCreate from running twice; StartBPI and the end of OnCreate set it, and StopBPI
        /// clears it.
        /// </summary>
        private bool flagStart = false;
        private AppListManager alm = null;
        private FSPowerManager powerManager = null;
        private string initialFocusID;
        private bool audioFeedback;
        private BPIImageManager imageManagerBPI = null;
        /// <summary>
        /// -1 means no contrast value is recorded; while it stays -1, OnShow skips its comparison.
        /// </summary>
        private int prevContrast = -1;
        /// <summary>
        /// Set when an app-control request has already added a source, so the following OnResume
        /// does not add it again; OnResume always clears it.
        /// </summary>
        private bool addSource = false;

        public CoBAMain(string initialFocusID, bool audioFeedback) : base()
        {
            FSLogger.DebugC("initialFocusID=%s1, audioFeedback=%s2", initialFocusID, audioFeedback ? "T" : "F");
            this.initialFocusID = initialFocusID;
            this.audioFeedback = audioFeedback;
        }

        public string Title
        {
            get
            {
                return "CoreMain";
            }
        }

        private int ckperf = 0;
        /// <summary>
        /// Re-queues itself at LOW priority until its third call, then sets COREAPP_READY to 1.
        /// OnCreate makes the first call, so the flag is set only after the low-priority queue has
        /// reached this callback three times. Trace: calls 1 and 2 resend, call 3 sets the key. The
        /// counter is never reset.
        /// </summary>
        private void CheckPerformance(FSEventManager.Object obj)
        {
            FSLogger.CheckTimeC("CheckPerformance - %d1", ++ckperf);
            if (ckperf == 3)
            {
                Singleton<Vdb>.GetInstance().Set(Vdb.IntegerKey.COREAPP_READY, 1);
            }
            else
            {
                FSEventManager.Send(new FSEventManager.FunctionCallback<FSEventManager.Object>(CheckPerformance), new FSEventManager.Object(0), FSEventManager.Priority.LOW, nameof(CheckPerformance));
            }
        }

        public void OnCreate()
        {
            FSLogger.DebugC();
            using (new CheckTime(nameof(OnCreate)))
            {
                FSLogger.DebugC("A");
                // A repeated OnCreate returns here without rebuilding managers or sending another
                // performance check.
                if (flagStart)
                {
                    FSLogger.DebugC("A");
                    return;
                }

                try
                {
                    string rsrcpkg = Singleton<ResourceManager>.GetInstance().Path();
                    FSLogger.CheckTimeC("------------------ OnCreate Start --------------------- BEGIN : resource package: %s1", rsrcpkg);

                    // Queued before any manager is built, so the readiness countdown starts from
                    // the first queued callback.
                    FSEventManager.Send(new FSEventManager.FunctionCallback<FSEventManager.Object>(CheckPerformance), new FSEventManager.Object(0), FSEventManager.Priority.LOW, nameof(OnCreate));

                    alm = new AppListManager(null);
                    // The focus ID passed to the constructor is handed over before BPI starts.
                    alm.SetInitialFocusID(initialFocusID);

                    powerManager = new FSPowerManager();

                    // The resource root must be set before Create so the factory builds from this
                    // package path.
                    BPIFactory2.GetInstance().SetResourceRootDir(rsrcpkg);
                    BPIFactory2.GetInstance().Create();
                    // Requested only to obtain the command manager instance before BPI starts;
                    // OnTerminate later finishes it.
                    Singleton<CommandManager>.GetInstance();

                    // Registration for contrast changes runs as a parallel task, so OnCreate does
                    // not wait on the config adapter.
                    FSParallelThread.Task((o) =>
                    {
                        FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.DNSE_CONTRAST, this);
                        return null;
                    }, null, false, 5000);

                    imageManagerBPI = new BPIImageManager();
                    imageManagerBPI.Create();
                }
                catch (Exception e)
                {
                    // A failure here is only logged, so the second block still starts BPI and
                    // flagStart still ends up true.
                    FSLogger.Exception(e);
                }

                try
                {
                    FSLogger.DebugC("OnCreate End");
                    StartBPI();

                    FSLogger.DebugC("OnCreate Done");

                    var voiceManager = Singleton<VoiceManager>.GetInstance();
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }

                // Set even when either block threw, so OnCreate never retries after a partial
                // failure.
                flagStart = true;
            }
        }

        /// <summary>
        /// Acts only on DNSE_CONTRAST, and only while no value is recorded. It stores the opposite
        /// of the new value, so the next OnShow sees a difference and refreshes. Example:
        /// prevContrast -1, the value changes to 1, prevContrast becomes 0, and OnShow then reads 1
        /// and calls UpdateAll. Values other than 0 and 1 leave it at -1.
        /// </summary>
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            switch (key)
            {
                case FSConfigAdapter.IntKey.DNSE_CONTRAST:
                    if (prevContrast == -1)
                    {
                        if (changedValue == 0)
                        {
                            prevContrast = 1;
                        }
                        else if (changedValue == 1)
                        {
                            prevContrast = 0;
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        public void OnAppControlReceived(AppControlEventArgs e)
        {
            FSLogger.DebugC("OnAppControlReceive: " + e);
            FSLogger.DebugC("OnAppControlReceive: %s1", e?.CallerAppId);

            bool icon_updated = false;
            bool have_appId = false;
            bool tnc_show = false;
            string appId = "";
            string file_path = "";
            int line_num = 0;

            // A request from the current default voice assistant first initializes the Bixby
            // manager; e and e.receivedApp are dereferenced here without a null check.
            if (e.receivedApp.CallerApplicationId == GetCurrentDefaultAssistantAppID())
            {
                Singleton<BixbyManager>.GetInstance().Initialize();
            }

            if (e.control != null)
            {
                foreach (KeyValuePair<string, string> data in e.control)
                {
                    FSLogger.DebugC("OnShow   %s1 = %s2", data.Key, data.Value);
                    if (data.Key == "entry_point")
                    {
                        // "cold_booting" and "booting" are both logged as "booting"; unrecognized
                        // entry points are ignored.
                        switch (data.Value)
                        {
                            case "smarthub_key":
                                Singleton<KPILogger>.GetInstance().SetInReference("smarthub_key");
                                break;
                            case "exit_key":
                                Singleton<KPILogger>.GetInstance().SetInReference("exit_key");
                                break;
                            case "source_key":
                                Singleton<KPILogger>.GetInstance().SetInReference("source_key");
                                break;
                            case "cold_booting":
                            case "booting":
                                Singleton<KPILogger>.GetInstance().SetInReference("booting");
                                break;
                        }
                    }
                    else if (data.Key == "icon_updated" && data.Value == "1")
                    {
                        icon_updated = true;
                    }
                    else if (data.Key.Contains("appId"))
                    {
                        appId = data.Value;
                        have_appId = true;
                    }
                    else if (data.Key == "tnc_show" && data.Value == "1")
                    {
                        tnc_show = true;
                    }
                    else if (data.Key == "PERFMON_PATH")
                    {
                        file_path = data.Value;
                    }
                    else if (data.Key == "PERFMON_LINE_NUM")
                    {
                        // Invariant culture with NumberStyles.Any, so "1,000" parses as 1000; a
                        // value that cannot be parsed throws out of this method.
                        line_num = Int32.Parse(data.Value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else if (data.Key == "disable_comp")
                    {
                        ControlComponent(e.CallerAppId, data.Value, false);
                        // Ends the key scan, so keys that come after a component toggle in the
                        // same request are not read; handling after the loop still runs.
                        break;
                    }
                    else if (data.Key == "enable_comp")
                    {
                        ControlComponent(e.CallerAppId, data.Value, true);
                        break;
                    }
                    else if (data.Key == "__COBA_REQUEST_FOCUS_GROUPTAG__")
                    {
                        // The focus change is queued at HIGH priority rather than run inline, and
                        // it does nothing if the app list manager is gone.
                        FSEventManager.Send(new FSEventManager.FunctionCallback<FSEventManager.Object>(delegate (FSEventManager.Object o)
                        {
                            alm?.SetFocusOnShow();
                        }), null, FSEventManager.Priority.HIGH);
                    }
                }

                if (FSSystemProperty.IsEdenProfile)
                {
                    // On the Eden profile, an app is added to home by store ID only when
                    // AddToHomeManager does not already report it as added.
                    if (have_appId)
                    {
                        if (!Singleton<AddToHomeManager>.GetInstance().CheckAddApp(appId))
                        {
                            Singleton<WebAppCommon>.GetInstance().AddToHomeByStoreId(appId);
                        }
                    }

                    if (Singleton<AddToHomeManager>.GetInstance().HasAddInfo(AddToHomeManager.AddType.SOURCE))
                    {
                        Singleton<AddToHomeManager>.GetInstance().SwitchPageAndAddComponent(AddToHomeManager.AddType.SOURCE);
                        // The marker is written into e.control before it is serialized below, so
                        // the stored launch JSON carries "addSource".
                        e.control.Add("addSource", "true");
                        addSource = true;
                    }
                }

                if (icon_updated)
                {
                    FSEventManager.Send(OnWASIconUpdated, new FSEventManager.Object(null), FSEventManager.Priority.HIGH);
                }

                if (tnc_show)
                {
                    // When a terms or disclaimer dialog is shown, the method returns early, so
                    // neither LAUNCH_EXTERNAL_APP nor CALLER_APPID is written.
                    if (Message.Show(Message.Type.TERMS_AND_CONDITION, e.CallerAppId, true))
                    {
                        FSLogger.DebugC("NetworkDisable return");
                        return;
                    }
                    else if (Message.Show(Message.Type.DISCLAIMER_WARNING, e.CallerAppId, true))
                    {
                        FSLogger.DebugC("DisclaimerWarning return");
                        return;
                    }
                }

                // A performance log is saved only when both a path and a positive line number
                // arrived; this path also returns before CALLER_APPID is stored.
                if(!string.IsNullOrEmpty(file_path ) && line_num > 0)
                {
                    FSLogger.DebugC("Save Perfmon Log : %s1, Line :%d1", line_num, file_path);
                    FSLogger.SaveLatestLog(file_path, line_num);
                    return;
                }
                else {
                    // Otherwise the whole control dictionary, including any keys added above, is
                    // stored as JSON for the launch.
                    string control = JsonConvert.SerializeObject(e.control);
                    Singleton<Vdb>.GetInstance().Set(Vdb.StringKey.LAUNCH_EXTERNAL_APP, control);
                }

                FSLogger.DebugC("OnAppControlReceive    ========= END");
            }
            // Runs even when the request carried no control data.
            Singleton<Vdb>.GetInstance().Set(Vdb.StringKey.CALLER_APPID, e.CallerAppId);
        }

        /// <summary>
        /// Reads the assistant app ID from config; an empty value or "org.tizen.voice-app" maps to
        /// "org.tizen.voice-client", and any exception leaves that same default.
        /// </summary>
        private static string GetCurrentDefaultAssistantAppID()
        {
            string assistantId = "org.tizen.voice-client";
            try
            {
                string vconfAppID;
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.DA_VOICE_APP, out vconfAppID);
                FSLogger.DebugC("vconfAppID: %s1", vconfAppID);
                if (vconfAppID == "org.tizen.voice-app" || string.IsNullOrEmpty(vconfAppID))
                {
                    vconfAppID = "org.tizen.voice-client";
                }
                assistantId = vconfAppID;
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return assistantId;
        }

        /// <summary>
        /// Queued at HIGH priority by OnAppControlReceived when "icon_updated" is "1"; it forwards
        /// to WebAppCommon and times the call.
        /// </summary>
        public void OnWASIconUpdated(FSEventManager.Object obj)
        {
            using (new CheckTime("OnWASIconUpdated -> FSWebApp"))
            {
                Singleton<WebAppCommon>.GetInstance().OnWASIconUpdated();
            }
        }

        /// <summary>
        /// Audio feedback starts after the BPI factory; StopBPI reverses this order.
        /// </summary>
        private void StartBPI()
        {
            FSLogger.DebugC();
            flagStart = true;
            BPIFactory2.GetInstance().Start();

            if (audioFeedback)
                Singleton<AudioFeedback>.GetInstance().Start();
        }

        private void StopBPI()
        {
            FSLogger.DebugC();
            flagStart = false;

            if (audioFeedback)
                Singleton<AudioFeedback>.GetInstance().Stop();
            BPIFactory2.GetInstance().Stop();
        }

        /// <summary>
        /// Both IDs must be non-empty; otherwise the request is only logged and dropped.
        /// </summary>
        private void ControlComponent(string callerId, string compId, bool enable)
        {
            using (new CheckTime($"ControlComponent {compId}, {callerId}, enable :{enable}"))
            {
                if (string.IsNullOrEmpty(compId) == true)
                {
                    FSLogger.DebugC("CompID is empty");
                    return;
                }

                if (string.IsNullOrEmpty(callerId) == true)
                {
                    FSLogger.DebugC("callerId is empty");
                    return;
                }
                if (enable)
                {
                    Singleton<ComponentControlManager>.GetInstance().MakeComponentEnable(compId, callerId);
                }
                else
                {
                    Singleton<ComponentControlManager>.GetInstance().MakeComponentDisable(compId, callerId);
                }
            }
        }

        public void OnHide()
        {
            FSLogger.DebugC();
            // Saves the contrast value at hide time so OnShow can tell whether it changed while
            // the app was hidden.
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.DNSE_CONTRAST, out prevContrast);
            Singleton<Vdb>.GetInstance().ResetOnHide();
        }

        /// <summary>
        /// Refreshes the stored menu language first, so UpdateLanguageAll and the queued callbacks
        /// compare against the new value.
        /// </summary>
        public void OnLocaleChanged(string changedLocale)
        {
            FSLogger.DebugC();
            Singleton<MenuLanguageUtil>.GetInstance().UpdateMenuLanguage();
            UpdateLanguageAll(Singleton<MenuLanguageUtil>.GetInstance().MenuLanguage());
        }

        /// <summary>
        /// Updates the first-screen panel and its direct children immediately, then queues one
        /// HIGH-priority update for each grandchild.
        /// </summary>
        private void UpdateLanguageAll(string lang)
        {
            using (new CheckTime("UpdateLanguageAll : " + lang))
            {
                List<Component> home = new List<Component>();
                AppListManager.GetInstance().GetComponents("s/firstscreen", ref home);

                // Assumes the first-screen lookup returns at least one component.
                Component homePanel = home[0];
                homePanel.UpdateElements();
                homePanel.UpdateItem();

                List<Component> mainContent = homePanel.ChildAll();
                List<Component> tmp = new List<Component>();

                foreach (Component comp in mainContent)
                {
                    comp.UpdateElements();
                    comp.UpdateItem();

                    List<Component> subContent = comp.ChildAll();
                    if(subContent != null)
                    {
                        if(FSSystemProperty.IsAndroidTV && comp.ID == "d/media.category")
                        {
                            FSLogger.ErrorC("Ignore language change for AoT media");
                            // Only the children of the AoT media category are skipped; the
                            // category itself was already updated above.
                            continue;
                        }
                        else if(comp.ID == "d/menu.category")
                        {
                            // Menu category children are inserted at the front in their own order,
                            // so they are queued ahead of children collected earlier. Example: tmp
                            // [X, Y] plus menu children [A, B] gives [A, B, X, Y].
                            var index = 0;
                            foreach (Component subchild in subContent)
                            {
                                tmp.Insert(index, subchild);
                                index++;
                            }
                        }
                        else
                        {
                            foreach (Component subchild in subContent)
                            {
                                tmp.Add(subchild);
                            }
                        }
                    }
                }

                foreach (Component comp in tmp)
                {
                    FSEventManager.Send(new FSEventManager.FunctionCallback<FSEventManager.Object>(CbLanguageUpdate), new FSEventManager.Object(comp, lang), FSEventManager.Priority.HIGH);
                }
            }
        }

        /// <summary>
        /// The language travels as param[0]. A queued update is dropped if the menu language has
        /// changed since it was sent, so only updates for the latest locale run.
        /// </summary>
        private static void CbLanguageUpdate(FSEventManager.Object obj)
        {
            using (new CheckTime(nameof(CbLanguageUpdate)))
            {
                Component comp = obj.userdata as Component;
                string lang = ((object[])obj.param)[0].ToString();

                if (lang != Singleton<MenuLanguageUtil>.GetInstance().MenuLanguage())
                {
                    return;
                }
                if (comp != null)
                {
                    FSLogger.DebugC("ID:%s1", comp.ID);
                    comp.UpdateAll();
                }
            }
        }

        public void OnLowMemory()
        {
            FSLogger.DebugC();
        }

        public void OnPause()
        {
            FSLogger.DebugC();
        }

        /// <summary>
        /// Adds a pending source unless an app-control request already did so during this show;
        /// either way the flag is cleared for the next resume.
        /// </summary>
        public void OnResume()
        {
            if (Singleton<AddToHomeManager>.GetInstance().HasAddInfo(AddToHomeManager.AddType.SOURCE) && !addSource)
            {
                Singleton<AddToHomeManager>.GetInstance().SwitchPageAndAddComponent(AddToHomeManager.AddType.SOURCE);
            }
            addSource = false;
            FSLogger.DebugC();
            FSLogger.CheckTimeC("alm:%s1", alm?.ToString());
            Singleton<KPILogger>.GetInstance().SetInReference("resume");
        }

        /// <summary>
        /// All components are refreshed only when a contrast value is recorded and differs from the
        /// current one. Example: 0 saved on hide and 1 now, so UpdateAll runs.
        /// </summary>
        public void OnShow()
        {
            FSLogger.DebugC();

            int contrast_value;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.DNSE_CONTRAST, out contrast_value);
            if(prevContrast != -1)
            {
                if (prevContrast != contrast_value)
                {
                    alm?.UpdateAll();
                }
            }

            // The add-to-home sound plays only on the Eden profile, and only when audio feedback
            // was enabled at construction.
            if (audioFeedback && (true == FSSystemProperty.IsEdenProfile))
            {
                Singleton<AudioFeedback>.GetInstance().Play(AudioFeedback.Pattern.AddToHome);
            }

            Singleton<Vdb>.GetInstance().Set(Vdb.IntegerKey.COREAPP_HIDDEN, 0);
        }

        /// <summary>
        /// Unregisters the contrast listener first, then restores the active power state and
        /// releases the image manager, app list and command manager. imageManagerBPI and alm are
        /// used without null checks, so this expects OnCreate to have created them.
        /// </summary>
        public void OnTerminate()
        {
            FSLogger.DebugC();
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.DNSE_CONTRAST, this);

            if (powerManager != null)
                powerManager.SetPowerState(FSPowerManager.State.PowerActive);

            imageManagerBPI.Destroy();
            imageManagerBPI = null;

            alm.Finish();  alm = null;

            Singleton<CommandManager>.GetInstance().Finish();
        }
    }
}
