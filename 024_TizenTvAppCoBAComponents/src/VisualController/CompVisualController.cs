/*
 * Provides one settings menu entry whose visibility comes from a device feature flag and whose
 * enabled or dimmed look follows two vconf keys. The constructor subscribes to both keys, sets
 * visibility and builds the single element. Any change to either key rebuilds that element and
 * asks the base component to refresh. Selecting the entry either launches the external visual
 * controller app, with a mode chosen from the remote type, and pauses this app, or shows a toast
 * saying the feature is unavailable.
 */
using System;
using System.Collections.Generic;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA.BPI;
using TextResourcesVisualController;
using Tizen.TV.System;


namespace Tizen.Tv.App.CoBA.Components.VisualController
{
    public sealed class CompVisualController : Component
    {
        public static readonly string CLASS_ID = "s/setting.layer.flexmovescreen";
        public static readonly string VDFMS_VISUAL_CONTROLLER_SUPPORT = "com.quavilor/featureconf/multiview.visual_controller_support";

        public CompVisualController(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            // Both keys feed Globals.IsEnabledFlexMove, so a change to either must refresh the
            // entry; the same handler is detached in the finalizer.
            Vconf.NotifyKeyChanged(Globals.VCONF_FLEX_MOVE_MENU, OnStateChanged, IntPtr.Zero);
            Vconf.NotifyKeyChanged(Globals.VCONF_RUNNING_STATE, OnStateChanged, IntPtr.Zero);
            SetVisible();

            FSLogger.Debug("[VC] CompVisualController");
            // Exactly one element; its Update serializes the preview JSON from the current enabled
            // state.
            Elements = new Element[1] { new CompVisualControllerElement(this) };
            CurrentElement = Elements[0];
        }

        private void SetVisible()
        {
            // Stays false if the system info lookup throws, so the entry is hidden when the
            // feature key cannot be read.
            bool tempVisible = false;
            try
            {
                tempVisible = Tizen.TV.System.Config.system_info.GetCustomBoolean(VDFMS_VISUAL_CONTROLLER_SUPPORT);
                FSLogger.Debug($"[VC] {VDFMS_VISUAL_CONTROLLER_SUPPORT}:{tempVisible}");
            }
            catch (Exception e)
            {
                FSLogger.Error("[VC] Exception: " + e.Message);
            }

            this.Visible = tempVisible;
        }

        ~CompVisualController()
        {
            Vconf.IgnoreKeyChanged(Globals.VCONF_FLEX_MOVE_MENU, OnStateChanged);
            Vconf.IgnoreKeyChanged(Globals.VCONF_RUNNING_STATE, OnStateChanged);
        }

        void OnStateChanged(IntPtr node, IntPtr userData)
        {
            UpdateEnableState();
        }

        private void UpdateEnableState()
        {
            // Replaces the element with a newly created one, then lets the base class refresh the
            // elements and the item.
            Elements = new Element[1] { new CompVisualControllerElement(this) };
            CurrentElement = Elements[0];
            UpdateElements();
            UpdateItem();
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
        }

        public override void OnExit()
        {
            FSLogger.Debug("[VC] CompVisualController OnExit");
            base.OnExit();
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            FSLogger.Debug("[VC] CompVisualController Alloc");
            return new CompVisualController(parent, instanceId);
        }

        public override void OnSelected(Element element)
        {
            FSLogger.Debug("[VC] CompVisualController OnSelected");
            base.OnSelected(element);
            lock (this)
            {
                try
                {
                    // Reads both vconf keys at selection time rather than relying on the state
                    // captured in the element.
                    if (Globals.IsEnabledFlexMove)
                    {
                        KPIManager.SendSelect(this);
                        LaunchVisualController();
                    }
                    else
                    {
                        // The format string receives the setting name as its argument, producing
                        // the not-supported message for this setting.
                        string textFormat = Resources.COM_TV_SID_MULTIVIEW_MIX_CAJAN_FEATURE_NOT_SUPPORTED;
                        string settingName = Resources.TV_SID_ARK_CCMAR_FLEX_MOVE_SCREEN;
                        BPIFactory.GetInstance().ShowToastPopup(new ToastPopup(string.Format(textFormat, settingName)));
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
            }
        }

        private void LaunchVisualController()
        {
            string appId = "com.quavilor.tv.visualcontroller";
            var param = new Dictionary<string, string>();
            var remoteType = BPIFactory.GetInstance().RemoteType();
            FSLogger.Info($"[VC] run Flex Move Screen {remoteType}");
            // Laser pointer and controller remotes get mode "mousesetting"; every other remote
            // type gets "quicksetting".
            switch (remoteType)
            {
                case RemoteType.LaserPointer:
                case RemoteType.Controller:
                    param.Add("mode", "mousesetting");
                    break;
                default:
                    param.Add("mode", "quicksetting");
                    break;
            }
            AppLauncher.LaunchApp(appId, param, false);
            // Pauses this app after the launch request is issued.
            BPIFactory.GetInstance().Pause();
        }

        public override string AcceleratorInfo()
        {
            return "Flex Move Screen";
        }

        public override bool WantToMaintainLastFocus()
        {
            return false;
        }

        private bool IsReturnFromProjectorSetting()
        {
            string CallerAppId = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.CallAppId);
            FSLogger.Debug("[VC] CallerAppId: " + CallerAppId);
            if (CallerAppId == "com.quavilor.tv.visualcontroller") return true;

            return false;
        }

        /// <summary>
        /// Element whose UIJson is rebuilt from the live enabled state on each Update; a failure in
        /// text or resource lookup is logged and leaves the previous UIJson in place.
        /// </summary>
        private class CompVisualControllerElement : Element
        {
            public CompVisualControllerElement(Entity parent) : base(parent, null) { }
            public override void Update()
            {
                try
                {
                    UIJson = ResourceFlexMove.Data(Globals.IsEnabledFlexMove);
                    FSLogger.Debug("[VC] UIJson: " + UIJson);
                }
                catch (Exception e)
                {
                    FSLogger.Error("[VC] Exception: " + e.Message);
                }
            }
        }
    }
}
