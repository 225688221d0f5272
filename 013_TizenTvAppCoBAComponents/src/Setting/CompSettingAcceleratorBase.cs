/*
 * Supplies the shared behaviour of a quick-settings accelerator tile: fixed content and
 * accelerator labels, visibility when multiview disables the tile, and voice-command dispatch to
 * the current element's menu items. SetVisible runs from the constructor, so a subclass override
 * of SetVisible or DefaultVisible executes before the subclass constructor body has run.
 * SetEnableStatus stores the enable flag and then reaches UpdateItemByEnable, either directly on
 * the main thread or through an FSEventManager event. UpdateItemByEnable then pushes the flag to
 * every element under autoLock. OnShow calls UpdateByOnShow after the base show, giving subclasses
 * a hook to refresh state on each show.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Newtonsoft.Json;
using System.Threading;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public class CompSettingAcceleratorBase : Component
    {
        /// <summary>
        /// Enable state last set by SetEnableStatus or a subclass; UpdateItemByEnable copies it
        /// into every SettingAcceleratorElementBase element.
        /// </summary>
        protected bool settingEnable = true;
        /// <summary>
        /// The setting layer's older tiles (011) build their elements at the first show when the
        /// tile came from the cached list at start (true); nothing sets it so here, so they build
        /// them at once.
        /// </summary>
        protected bool useCache = false;
        /// <summary>
        /// Serialises the element enable update and the rebuild that follows it in
        /// UpdateItemByEnable.
        /// </summary>
        protected readonly object autoLock = new object();
        private FSPowerManager powerManager = new FSPowerManager();

        public CompSettingAcceleratorBase(Component parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            SetVisible();
        }

        /// <summary>
        /// Visibility is touched only when multiview marks this ID as disabled; otherwise Visible
        /// keeps whatever the base constructor set.
        /// </summary>
        public virtual void SetVisible()
        {
            if (Singleton<CompSettingMultiviewVisible>.GetInstance().IsDisable(ID))
            {
                bool quickSetting = CompSettingCommon.IsQuickSetting();
                FSLogger.DebugC($"Disable comp ID: {ID}, visible: {(quickSetting ? "T" : "F")}");

                // In quick setting the tile falls back to DefaultVisible, which subclasses may
                // override; outside it the tile is always hidden.
                if (quickSetting)
                {
                    Visible = DefaultVisible();
                }
                else
                {
                    Visible = false;
                }
            }
        }

        public virtual bool DefaultVisible()
        {
            return true;
        }

        public override string ContentInfo()
        {
            return "org.tizen.menu";
        }

        public override string ContentType()
        {
            return "settings";
        }

        public override string AcceleratorSectionInfo()
        {
            return "Quick Settings";
        }

        public override string AcceleratorType()
        {
            return "function";
        }

        public virtual string VoiceSelectCommandSid()
        {
            return "";
        }

        public virtual void UpdateByOnShow() { }

        public virtual void UpdateEnable() { }

        /// <summary>
        /// Returns true only when the caller is the menu app and its app-control JSON has a "type"
        /// entry equal to checkType; for example {"type":"x"} with checkType "x" gives true. A
        /// different caller, empty data, a null result or a missing key all give false.
        /// </summary>
        protected bool CheckMenuReturnType(string checkType)
        {
            string callerAppId = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.CallerAppStaticInfo);
            FSLogger.DebugC($"CallerAppId: {callerAppId}, checkType: {checkType}");
            if (callerAppId != "org.tizen.menu")
            {
                return false;
            }

            string appControlData = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.CallerAppAppControlData);
            FSLogger.DebugC($"AppControlData: {appControlData}");
            if (string.IsNullOrEmpty(appControlData))
            {
                return false;
            }

            Dictionary<string, string> dictAppControlData = JsonConvert.DeserializeObject<Dictionary<string, string>>(appControlData);
            if (dictAppControlData == null)
            {
                FSLogger.InfoC($"DeserializeObject: failed {appControlData}");
                return false;
            }

            if (dictAppControlData.ContainsKey("type") && dictAppControlData["type"] == checkType)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True only when the power manager reports Standby; the state is read once for the log and
        /// again for the test.
        /// </summary>
        protected bool IsStandByMode()
        {
            FSLogger.DebugC($"Power State: {FSLogger.GetEnumName(powerManager?.PowerState())}");
            if (powerManager?.PowerState() == FSPowerManager.State.Standby)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The flag is stored before the update runs, so both paths push the new value to the
        /// elements.
        /// </summary>
        protected void SetEnableStatus(bool enable)
        {
            FSLogger.DebugC($"ID: {ID} / enable: {(enable ? "T" : "F")}" );
            settingEnable = enable;

            // On the main thread the refresh runs at once. Any other thread hands
            // UpdateItemByEnable to FSEventManager at high priority instead of calling it
            // directly.
            if (Thread.CurrentThread.ManagedThreadId == BPIFactory.GetInstance().MainThreadID())
            {
                FSLogger.DebugC($"Update by Main Thread");
                UpdateItemByEnable(null);
            } else {
                FSLogger.DebugC($"Update by Worker Thread");
                FSEventManager.Send(UpdateItemByEnable, new FSEventManager.Object(this, null), FSEventManager.Priority.High);
            }
        }

        /// <summary>
        /// The event argument is not read; the method works from settingEnable alone. Exceptions
        /// are logged and not rethrown, so a failing update never reaches the caller or the event
        /// loop.
        /// </summary>
        protected virtual void UpdateItemByEnable(FSEventManager.Object obj)
        {
            try
            {
                // With no elements there is nothing to dim or rebuild, so the lock and the refresh
                // are skipped.
                if (Elements == null || Elements.Length == 0)
                {
                    FSLogger.DebugC($"Elements is empty");
                    return;
                }

                lock (autoLock)
                {
                    // Elements that are not SettingAcceleratorElementBase are skipped by the
                    // null-conditional cast.
                    foreach (var item in Elements)
                    {
                        (item as SettingAcceleratorElementBase)?.UpdateEnable(settingEnable);
                    }

                    UpdateElements();
                    UpdateItem();
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }


        /// <summary>
        /// Returns null when there is no current element or menu, and otherwise the non-empty SIDs
        /// in menu order, which may form an empty list.
        /// </summary>
        public virtual List<string> VoiceMenuCommandSid(bool flagRegister)
        {
            if (CurrentElement == null || CurrentElement.Menu == null)
            {
                return null;
            }

            List<string> voiceMenuCommands = new List<string>();
            foreach (var item in CurrentElement.Menu)
            {
                string voiceMenuSid = (item as CompSettingMenuBase)?.VoiceMenuCommandSid();
                if (string.IsNullOrEmpty(voiceMenuSid))
                {
                    continue;
                }
                voiceMenuCommands.Add(voiceMenuSid);
            }

            return voiceMenuCommands;
        }


        /// <summary>
        /// Commands are ignored while a message box is shown or moving mode is active.
        /// </summary>
        public override void OnVoiceCommand(string sid)
        {
            FSLogger.DebugC($"Handle command: {sid}");
            if (BPIFactory.GetInstance().IsMessageBoxVisible())
            {
                FSLogger.DebugC("Message Box status do not handle voice command");
                return;
            }

            if (BPIFactory.GetInstance().IsMovingMode())
            {
                FSLogger.DebugC("Moving Mode status do not handle voice command");
                return;
            }

            List<string> voiceMenuCommands = new List<string>();
            // The first menu item whose SID equals the command is selected; when no SID matches,
            // nothing happens.
            foreach (var item in CurrentElement.Menu)
            {
                string voiceMenuSid = (item as CompSettingMenuBase)?.VoiceMenuCommandSid();
                if (string.IsNullOrEmpty(voiceMenuSid))
                {
                    continue;
                }

                if (sid == voiceMenuSid)
                {
                    item.OnSelected();
                    return;
                }
            }
        }

        public override void OnShow()
        {
            base.OnShow();
            UpdateByOnShow();
        }
    }
}
