/*
 * Runs the settings launcher component. The constructor builds its element and control, and Run
 * calls base.Run before wiring up voice commands, BPI events, the settings-service ready event and
 * a language config listener. Menu on/off BPI events and show/hide events from the setting layer
 * child toggle two groups of voice commands, each guarded by its own flag so a repeated on or off
 * signal does nothing. Registering the focus group restarts updateTimer; when it fires, OnTimer
 * queues the setting layer's accelerator children in updateByShowList and starts an
 * UpdateByShowTimer whose ticks call UpdateByTimer, one queued accelerator per tick, until the
 * queue is empty.
 */
using System;
using System.Collections.Generic;

using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;

using Tizen.TV.Service.CoBA.Common.Launcher;
using System.Linq;

using Tizen.TV.Application.Utility;
using Tizen.TV.System;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Component implementation for CompSetting
    /// </summary>
    public partial class CompSetting : Component, ITimer, OnBPIListener, IUpdateByTimer, IConfigStrListener
    {
        /// <summary>
        /// Component Class ID
        /// </summary>
        public static readonly string CLASS_ID = "s/setting";
        /// <summary>
        /// Delay handed to GetTimer for updateTimer, the wait between registering the focus voice
        /// commands and OnTimer collecting the children to refresh.
        /// </summary>
        private static readonly uint TIMER_DELAY = 500;
        /// <summary>
        /// vconf key set to 1 when a menu-on event arrives and to 0 on menu-off.
        /// </summary>
        private static readonly string MultiRoomOnDemand = "memory/acm/is_acmneeded";

        /// <summary>
        /// True while the setting layer's component and toast commands are registered. It makes
        /// RegisterFocusVoiceCommand and UnregisterFocusVoiceCommand no-ops when called twice in a
        /// row.
        /// </summary>
        private bool flagFocusVocieCommandRegister = false;
        /// <summary>
        /// Tracks whether the ON_SHOW settings command is registered. VoiceShowCommand returns
        /// early when asked for the state it already holds.
        /// </summary>
        private bool flagShowVocieCommandRegister = false;

        /// <summary>
        /// Created lazily by RestartUpdateTimer with this component as handler, so its ticks land
        /// in OnTimer.
        /// </summary>
        private CSTimer updateTimer = null;
        /// <summary>
        /// Paces per-accelerator updates. The constructor creates and starts a CSTimer with this
        /// object as handler, and each tick forwards to IUpdateByTimer.UpdateByTimer and returns
        /// its result.
        /// </summary>
        private class UpdateByShowTimer : ITimer
        {
            public const int UPDATE_INTERVAL = 100;
            private IUpdateByTimer updateByTimer = null;
            private CSTimer timer = null;

            public UpdateByShowTimer(IUpdateByTimer updateByTimer)
            {
                this.updateByTimer = updateByTimer;
                FSLogger.InfoC("Starting channel update timer Inverval: %d1", UPDATE_INTERVAL);
                this.timer = BPIFactory.GetInstance().GetLibrary().GetTimer(UPDATE_INTERVAL);
                this.timer.SetHandler(this);
                this.timer.Start();
            }

            ~UpdateByShowTimer()
            {
                FSLogger.InfoC("Stop channel update timer");
            }

            /// <summary>
            /// Stops the timer and drops the reference, so a second call does nothing.
            /// </summary>
            public void Destroy()
            {
                FSLogger.DebugC("");
                if (timer != null)
                {
                    timer.Stop(true);
                    timer = null;
                }
            }

            public bool OnTimer()
            {
                return this.updateByTimer.UpdateByTimer();
            }
        }
        /// <summary>
        /// Replaced on every OnTimer run and destroyed by UpdateByTimer once the queue empties.
        /// </summary>
        UpdateByShowTimer updateByShowTimer = null;
        /// <summary>
        /// FIFO queue of accelerators still waiting for UpdateByOnShow. OnTimer fills it;
        /// UpdateByTimer, UnregisterFocusVoiceCommand and RestartUpdateTimer consume or clear it.
        /// </summary>
        List<CompSettingAcceleratorBase> updateByShowList = new List<CompSettingAcceleratorBase>();
        /// <summary>
        /// Toast voice ids and their flags, filled by InitializeVoiceCommand.
        /// </summary>
        protected Dictionary<string, bool> voiceCommandList = new Dictionary<string, bool>();
        /// <summary>
        /// Constructor
        /// </summary>
        public CompSetting(Component parent, string instanceId)
        : base(parent, CompSetting.CLASS_ID, instanceId)
        {
            this.Elements = new Element[] { new SettingLauncherElement(this) };

            // The single launcher element is also the current element.
            CurrentElement = Elements[0];

            m_control = new ComponentControl(this, new CompSettingList(instanceId));
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~CompSetting()
        {
        }

        /// <summary>
        /// Provides dispose procedure
        /// </summary>
        /// Derived component must call the base class's OnExit() method.
        /// Other component is released after this method is invoked
        public override void OnExit()
        {
            // Each listener added in SetEventHandlers is removed here. Removing the ready-event
            // handler is harmless when it was never added, because removing an unsubscribed
            // delegate from a C# event does nothing.
            base.OnExit();

            BPIFactory.GetInstance().UnregisterEvent(this);
            CompSettingEnableChecker.GetInstance().SettingsServiceReadyDoneEvent -= OnSettingsServiceReadyDoneEvent;
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.PREFER_VGALANG, this);

            CompSettingCommon.Dispose();
        }

        /// <summary>
        /// Allocate instance during system boot up phase
        /// </summary>
        /// This method will be called by System app only once during booting
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSetting(parent, instanceId);
        }

        public override void Run(int syncCount = 0)
        {
            // Inside the settings process the caller's syncCount is used; in any other process
            // base.Run always gets 2. Event handlers are set up only after base.Run returns.
            if (DB.PACKAGE_NAME == CompSettingCommon.PROCESS_NAME)
            {
                base.Run(syncCount);
            }
            else
            {
                base.Run(2);
            }
            //Register Setting event Handler
            SetEventHandlers();
        }

        /// <summary>
        /// Behavior on Selected
        /// </summary>
        public override void OnSelected(Element element)
        {
            base.OnSelected(element);
        }

        /// <summary>
        /// Provides content information
        /// </summary>
        public override string ContentInfo()
        {
            return "org.tizen.menu";
        }

        /// <summary>
        /// Provides content type
        /// </summary>
        public override string ContentType()
        {
            return "settings";
        }

        /// <summary>
        /// Provides voice indentify name
        /// </summary>
        public override string VoiceName()
        {
            return ResourceSettingLauncher.VoiceName();
        }

        /// <summary>
        /// Receive BPI Event
        /// </summary>
        public void OnBPIEvent(BPIEvent e)
        {
            FSLogger.InfoC("[Event Received] %s1", e.GetEnumName());

            switch (e)
            {
                case BPIEvent.MENU_ON_RECEIVED:
                    {
                        this.VoiceShowCommand(true);
                        // Outside the settings process the menu event also drives ShowState and
                        // the focus voice commands. Inside it, only the show command and the vconf
                        // key change here, and those other two are left to OnChildEvent.
                        if (DB.PACKAGE_NAME != CompSettingCommon.PROCESS_NAME)
                        {
                            CompSettingCommon.ShowState = true;
                            this.RegisterFocusVoiceCommand();
                        }
                        Vconf.SetInt(MultiRoomOnDemand, 1);
                        break;
                    }

                case BPIEvent.MENU_OFF_RECEIVED:
                    {
                        FSLogger.DebugC("GUI Hide");
                       
                        this.VoiceShowCommand(false);
                        if (DB.PACKAGE_NAME != CompSettingCommon.PROCESS_NAME)
                        {
                            CompSettingCommon.ShowState = false;
                            this.UnregisterFocusVoiceCommand();
                        }
                        Vconf.SetInt(MultiRoomOnDemand, 0);
                        break;
                    }
            }
        }

        /// <summary>
        /// Set Event Handler
        /// </summary>
        private void SetEventHandlers()
        {
            this.InitializeVoiceCommand();
            // Covers the case where a setting entity already has focus when Run executes: its ID
            // contains CLASS_ID, so focus commands are registered at once rather than waiting for
            // a show event.
            if (BPIFactory.GetInstance().FocusedEntity() is Component component && component.ID.Contains(CLASS_ID))
            {
                FSLogger.DebugC("Current focused compent is setting register voice command: %s1", component.ID);
                this.RegisterFocusVoiceCommand();
            }

            BPIFactory.GetInstance().RegisterEvent(this);
            // The ready handler is added only while the service is not yet ready. When it is
            // already ready, UpdateEnableStatus is not started from here.
            if (!CompSettingEnableChecker.IsReady())
            {
                CompSettingEnableChecker.GetInstance().WaitSettingServiceReady();
                CompSettingEnableChecker.GetInstance().SettingsServiceReadyDoneEvent += OnSettingsServiceReadyDoneEvent;
            }
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.PREFER_VGALANG, this);
        }

        /// <summary>
        /// Interface for BPI library
        /// </summary>
        public bool OnTimer()
        {
            FSLogger.DebugC();
            try
            {
                //Get SettingLayer Component
                Component settingLayer = base.Child(CompSettingLayer.CLASS_ID);
                // Every early exit and the final return give false back to the timer.
                if (settingLayer == null)
                {
                    FSLogger.ErrorC("settingLayer is null");
                    return false;
                }
                if (settingLayer.ChildAll() == null)
                {
                    FSLogger.ErrorC("settingLayer child is null");
                    return false;
                }

                // Iterates a copy of the child list, so OnShow calls made inside the loop cannot
                // disturb the enumeration.
                var childList = new List<Component>(settingLayer.ChildAll());

                foreach (Component child in childList)
                {
                    FSLogger.DebugC("ID: %s1", child.ID);
                    CompSettingAcceleratorBase settingAccelerator = child as CompSettingAcceleratorBase;
                    if (settingAccelerator == null)
                    {
                        FSLogger.ErrorC("settingAccelerator is null");
                        // Children that are not accelerators get OnShow immediately, and only
                        // outside the settings process. Accelerators are queued for one-at-a-time
                        // updates instead.
                        if (DB.PACKAGE_NAME != CompSettingCommon.PROCESS_NAME && child != null)
                        {
                            Component comp = child;
                            comp.OnShow();
                        }
                    }
                    else
                    {
                        FSLogger.DebugC("Setting Accelerator ID: %s1", settingAccelerator.ID);
                        // The queue is not cleared here; RestartUpdateTimer clears it before
                        // starting updateTimer.
                        updateByShowList.Add(settingAccelerator);
                    }
                }
                // Any earlier pacing timer is destroyed first, so only one UpdateByShowTimer
                // drives the queue.
                if (updateByShowTimer != null)
                {
                    updateByShowTimer.Destroy();
                    updateByShowTimer = null;
                }
                updateByShowTimer = new UpdateByShowTimer(this);
            }
            catch (global::System.Exception e)
            {
                FSLogger.Error(e);
            }

            return false;
        }

        public bool UpdateByTimer()
        {
            var currentFocusedId = Component.FocusedEntity()?.ID;
            FSLogger.DebugC("UpdateByTimer focused ID: %s1", currentFocusedId);
            // The comparison is true only for a non-null ID that lacks CLASS_ID. With nothing
            // focused, the ID is null, null == false is false, and the queue is kept.
            if (currentFocusedId?.Contains(CLASS_ID) == false)
            {
                FSLogger.DebugC("Current Focused Entity is not setting related entity stop update");
                updateByShowList?.Clear();
            }

            // An empty queue ends pacing. This also covers a queue just cleared by
            // UnregisterFocusVoiceCommand, whose timer is destroyed on its next tick.
            if (updateByShowList == null || updateByShowList.Count < 1)
            {
                if (updateByShowTimer != null)
                {
                    updateByShowTimer.Destroy();
                    updateByShowTimer = null;
                }
                return false;
            }

            // One accelerator per tick, oldest first. With three queued, three ticks update them
            // in order and return true, and the fourth tick destroys the timer and returns false.
            FSLogger.DebugC("updateByShowList[0].ID = %s1", updateByShowList[0].ID);
            updateByShowList[0].UpdateByOnShow();
            updateByShowList.RemoveAt(0);
            return true;
        }

        private void VoiceShowCommand(bool register)
        {
            FSLogger.DebugC("%s1, flagShowVocieCommandRegister: %s2", register ? "T" : "F", this.flagShowVocieCommandRegister? "T" : "F");
            if (register == flagShowVocieCommandRegister)
            {
                return;
            }

            // Uses this component's own children, not the setting layer's.
            List<Component> childList = ChildAll();
            if (childList == null || childList.Count == 0)
            {
                FSLogger.InfoC("Child does not exist");
                return;
            }

            foreach (Component comp in childList)
            {
                if (!comp.Visible)
                {
                    continue;
                }

                FSLogger.DebugC("comp ID: %s1", comp.ID);
                // The flag changes only once a visible child is found. With no visible child, it
                // keeps its old value and the next call tries again.
                this.flagShowVocieCommandRegister = register;
                string commandId = ResourceSettingLayer.GetVoiceId(ResourceSettingLayer.VoiceId.VOICE_CMD_SETTINGS);
                if (register)
                {
                    VoiceManager.GetInstance().RegisterVoiceCommand(commandId, VCAction.ON_SHOW, comp, true);
                }
                else
                {
                    VoiceManager.GetInstance().UnregisterVoiceCommand(commandId, VCAction.ON_SHOW, comp, true);
                }
                // The ON_SHOW command is attached to the first visible child only.
                break;
            }
            return;
        }

        private void RegisterFocusVoiceCommand()
        {
            if (flagFocusVocieCommandRegister)
            {
                return;
            }

            FSLogger.DebugC();
            // Restarting clears the queue and starts a fresh updateTimer delay before the commands
            // are registered.
            this.RestartUpdateTimer();
            flagFocusVocieCommandRegister = true;
            this.SetCompVoiceCommand(true);
            this.SetToastVoiceCommand(true);
        }

        private void UnregisterFocusVoiceCommand()
        {
            if (!flagFocusVocieCommandRegister)
            {
                return;
            }

            FSLogger.DebugC();
            // updateTimer cannot be null here: the flag is true only after
            // RegisterFocusVoiceCommand has called RestartUpdateTimer, which creates it.
            updateTimer.Stop(true);
            updateByShowList.Clear();
            flagFocusVocieCommandRegister = false;
            this.SetCompVoiceCommand(false);
            this.SetToastVoiceCommand(false);
        }

        private void OnSettingsServiceReadyDoneEvent()
        {
            // Sends UpdateEnableStatus through FSEventManager with false as userdata rather than
            // calling it directly.
            FSEventManager.Send(UpdateEnableStatus, new FSEventManager.Object(false));
        }

        void UpdateEnableStatus(FSEventManager.Object obj)
        {
            // Get SettingLayer Component
            Component settingLayer = base.Child(CompSettingLayer.CLASS_ID);
            if (settingLayer == null)
            {
                FSLogger.ErrorC("settingLayer is null");
                return;
            }

            // Get all childs of SettingLayer Component
            List<Component> childList = settingLayer.ChildAll();
            if (childList == null)
            {
                FSLogger.ErrorC("settingLayer child is null");
                return;
            }

            bool showToast = (bool) obj.userdata;
            foreach (Component child in childList)
            {
                CompSettingAcceleratorBase settingAccelerator = child as CompSettingAcceleratorBase;
                // Each child gets its own FSEventManager.Send. For a child that is not an
                // accelerator, settingAccelerator is null and the lambda does nothing.
                FSEventManager.Send<FSEventManager.Object>(
                    o =>
                    {
                        FSLogger.DebugC("  --> %s1", settingAccelerator?.ID);
                        settingAccelerator?.UpdateEnable();
                    }, null);
            }
        }

        public override void OnChildEvent(ChildEvent type, Component comp)
        {
            FSLogger.DebugC("%s1, %s2", type.GetEnumName(), comp.ID);

            // Only events from the child whose ID equals CompSettingLayer.CLASS_ID exactly are
            // handled; others are only logged.
            if (comp.ID.Equals(CompSettingLayer.CLASS_ID))
            {
                if (type == ChildEvent.UPDATED_ON_SHOW)
                {
                    CompSettingCommon.ShowState = true;
                    this.RegisterFocusVoiceCommand();
                }
                else if (type == ChildEvent.UPDATED_ON_HIDE)
                {
                    CompSettingCommon.ShowState = false;
                    this.UnregisterFocusVoiceCommand();
                }
            }
        }

        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            switch (key)
            {
                // A change of the preferred language invalidates the cached UI JSON. Other keys
                // are ignored.
                case FSConfigAdapter.StrKey.PREFER_VGALANG:
                    {
                        CompSettingCommon.ClearUIJsonCache();
                        break;
                    }
                default:
                    break;
            }
        }
        private void RestartUpdateTimer()
        {
            FSLogger.DebugC();
            // The timer is created once and reused for every later restart.
            if (updateTimer == null)
            {
                updateTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_DELAY);
                updateTimer.SetHandler(this);
            }
            // Stopping, clearing the queue and starting again means each restart waits a full
            // TIMER_DELAY and begins with an empty updateByShowList.
            updateTimer.Stop(true);
            updateByShowList.Clear();
            updateTimer.Start();
        }
    }
}
