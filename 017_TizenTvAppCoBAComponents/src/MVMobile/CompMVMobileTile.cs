/*
 * Defines a tile component that starts a multi-view preview when selected, and the element that
 * supplies the tile's UI JSON. CompMVMobileTile owns one CompMVMobileTileElement as its current
 * element. The element takes its title from the connected screen-mirroring device name for mobile
 * instances and from resource strings for the PC instance, and Update rebuilds the JSON from that
 * title. On selection the tile calls MVLauncher and acts on the result: a toast for NEED_KRINFO, a
 * message box offering a forced launch for NOT_SUPPORT, and a guard flag for SUCCESS. That flag
 * blocks repeat launches until the tile loses focus or exits.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Text;
using Tizen.TV.System;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.DownloadableApplications;
using Newtonsoft.Json.Linq;

using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Applications;
using Tizen.Applications.Messages;
using System.Diagnostics;
using System.Threading.Tasks;
using Tizen.TV.System.DeviceTracker;
using Tizen.TV.ScreenOnScreen.MVPreviewData;
using Tizen.TV.ScreenOnScreen.MVLaunchData;
using static Tizen.TV.ScreenOnScreen.MVPreviewData.MVPreviewWantToFocusManager;
using MSView.Controls.Common.Test;

namespace Tizen.Tv.App.CoBA.Components.MVMobile
{
    /// <summary>
    /// Tile component with exactly one element, created in the constructor; selectedOnce is set
    /// after a successful or forced launch and cleared in OnUnfocused and OnExit.
    /// </summary>
    class CompMVMobileTile : Tizen.TV.Service.CoBA.Core.Component
    {
        /// <summary>
        /// CompMVMobileLayerList pairs this class ID with the mobile and PC instance IDs to build
        /// the child component IDs.
        /// </summary>
        public static readonly string CLASS_ID = "s/mvmobile.tile";

        string instanceId = null;

        /// <summary>
        /// Guards OnSelected against a second launch; true after SUCCESS or a forced launch, false
        /// again after unfocus or exit.
        /// </summary>
        bool selectedOnce = false;

        public CompMVMobileTile(TV.Service.CoBA.Core.Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            // The element's constructor reads this tile's InstanceID to choose its title, so the
            // element is built only after the base constructor has run.
            Elements = new Element[] { new CompMVMobileTileElement(this) };

            // OnChangeMobileInfo casts this current element back to CompMVMobileTileElement to
            // retitle it.
            CurrentElement = Elements[0];

            this.instanceId = instanceId;
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
        }

        /// <summary>
        /// Factory that builds a new tile, with its own new element, on every call; nothing is
        /// cached here.
        /// </summary>
        public static TV.Service.CoBA.Core.Component Alloc(TV.Service.CoBA.Core.Component parent, string instanceId)
        {
            FSLogger.Info("CompMVMobileTile Alloc");
            return new CompMVMobileTile(parent, instanceId);
        }

        /// <summary>
        /// Asks for focus at priority 0; whether the tile wants focus is whatever GetValue returns
        /// for the mobile preview layer type.
        /// </summary>
        public override bool WantToFocus(ref int priority)
        {
            FSLogger.Error("[MVP] WantToFocus");
            priority = 0;
            return GetValue(PreviewLayerType.Mobile);
        }

        public override void OnUnfocused(Element element)
        {
            FSLogger.Error("OnUnfocused");
            // Clearing the guard here lets the next selection launch again once focus has moved
            // away and come back.
            selectedOnce = false;
            base.OnUnfocused(element);
        }

        public override void OnSelected(Element element)
        {
            FSLogger.Info("OnSelected. classId : " + ClassID + ", elementId : " + InstanceID);
            base.OnSelected(element);

            // When Ziggo.ShowPopup() returns true, selection ends after the base handler: no
            // launch, no pause request and no KPI send.
            if (Ziggo.ShowPopup())
            {
                return;
            }

            // A repeated select after a successful launch, while still focused, does nothing
            // beyond base.OnSelected; this return also skips the pause request and KPI send below.
            if (selectedOnce)
            {
                FSLogger.Error(ID + " is already selected once. Return");
                return;
            }

            try
            {
                FSLogger.CheckTime("[MVP] Mobile Preview Launch START");
                // The result picks the reaction; any result outside the three cases below falls
                // through with only the end timing log.
                var result = MVLauncher.LaunchMultiView(MVLaunchBy.APP, InstanceID);
                switch (result)
                {
                    case MVLaunchResult.NEED_KRINFO:
                        // Puts two resource texts into a format string and shows the result as a
                        // toast on a worker thread.
                        string message = string.Format(global::ResourceMVMobile.ResourceMVMobile.ResourceHelper.Text("TV_SID_ACC_MIX_CAOCT_FUNCTION_NOT_AVAIL_USING_KR_MULTIVIEW"), global::ResourceMVMobile.ResourceMVMobile.ResourceHelper.Text("TV_SID_MULTI_VIEW_NAME_KR_REMOTE"), global::ResourceMVMobile.ResourceMVMobile.ResourceHelper.Text("TV_SID_SETTINGS_CCJUL_MAGNIFICATION"));
                        ShowToastPopup(message);
                        break;
                    case MVLaunchResult.NOT_SUPPORT:
                        // Offers the user a forced launch through a message box rather than
                        // stopping here.
                        ShowNotSupportedAppMessage();
                        break;
                    case MVLaunchResult.SUCCESS:
                        // Only success arms the guard here, so after NEED_KRINFO or NOT_SUPPORT
                        // another select tries the launch again.
                        selectedOnce = true;
                        ScenarioTracker.MVLaunchStartCall();
                        break;
                }
                FSLogger.CheckTime("[MVP] Mobile Preview Launch END");
            }
            catch (Exception e)
            {
                FSLogger.Error("[MVP] Exception: " + e.Message);
            }

            // Runs after every launch attempt that got past both early returns, whatever the
            // result and even when the launcher threw, because the exception is caught and logged
            // above.
            Common.RequestPauseByMVState(this);

            KPIManager.SendSelect(this);
        }

        public override void OnExit()
        {
            FSLogger.Info("OnExit : " + instanceId);
            selectedOnce = false;
            base.OnExit();
        }

        /// <summary>
        /// Shows a full-screen dimmed message box with a launch button wired to OnLaunch and a
        /// cancel button that has no handler.
        /// </summary>
        public void ShowNotSupportedAppMessage()
        {
            FSLogger.Error("[MVP] ShowUpdatingTryAgainMessage");
            List<TV.Service.CoBA.BPI.MessageBox.Button> buttons = new List<TV.Service.CoBA.BPI.MessageBox.Button>()
            {
                new TV.Service.CoBA.BPI.MessageBox.Button(global::ResourceMVMobile.ResourceMVMobile.ResourceHelper.Text("TV_SID_MULTIVIEW_CAOCT_LAUNCH"), this.OnLaunch),
                new TV.Service.CoBA.BPI.MessageBox.Button(global::ResourceMVMobile.ResourceMVMobile.ResourceHelper.Text("COM_SID_CANCEL"), null)
            };

            string title = global::ResourceMVMobile.ResourceMVMobile.ResourceHelper.Text("COM_SID_INFORMATION_KR_AENNAE");
            string body = string.Format(global::ResourceMVMobile.ResourceMVMobile.ResourceHelper.Text("TV_SID_MVIEW_MIX_CANOV_CURRENT_FUNCTION_UNAVAIL_APP_INSTEAD"), global::ResourceMVMobile.ResourceMVMobile.ResourceHelper.Text("TV_SID_MULTI_VIEW_NAME_KR_REMOTE"));

            var messageBox = new TV.Service.CoBA.BPI.MessageBox(title, body, buttons,
                0, DimType.FULLSCREEN);
            messageBox.Show();
        }

        /// <summary>
        /// Button callback that calls ForceToLaunchMultiView instead of the LaunchMultiView call in
        /// OnSelected; success arms selectedOnce just as a normal launch does, while failure is
        /// only logged.
        /// </summary>
        private void OnLaunch()
        {
            FSLogger.Error("[MVP] OnLaunch");
            try
            {
                MVLauncher.ForceToLaunchMultiView(MVLaunchBy.APP, InstanceID);
                selectedOnce = true;
            }
            catch (Exception e)
            {
                FSLogger.Error("[MVP] Fail to Launch MultiView err : " + e.Message);
            }
        }

        /// <summary>
        /// Unmarshals the native VconfKeyNode at node, reads its key name and string value as ANSI
        /// strings, and makes the value the element's new title.
        /// </summary>
        void OnChangeMobileInfo(IntPtr node, IntPtr userData)
        {
            FSLogger.Info("[MVP] m_OnChangeMobileInfo");
            VconfKeyNode keyNode = Marshal.PtrToStructure<VconfKeyNode>(node);
            var key = Marshal.PtrToStringAnsi(keyNode.keyname);
            var value = Marshal.PtrToStringAnsi(keyNode.strValue);
            FSLogger.Info("m_OnChangeMobileInfo Key:" + key + " Value:" + value);

            (CurrentElement as CompMVMobileTileElement)?.SetTitle(value);
            (CurrentElement as CompMVMobileTileElement)?.Update();
            // The element is retitled and rebuilt before this check, so a tile without a parent
            // still gets the new title JSON; only the parent refresh is skipped.
            if (Parent == null)
            {
                FSLogger.Error("Parent is null");
                return;
            }

            // The parent refreshes and reloads its children so that the changed title reaches the
            // layer.
            Parent.UpdateAll();
            Parent.ReloadChild();
        }

        /// <summary>
        /// Sends a launch request to the alert system popup app, asking for a toast with the text
        /// and the timeout as a string (3 by default), on FSParallelThread so the caller does not
        /// wait on the app launch; failures are logged and never reach the caller.
        /// </summary>
        private void ShowToastPopup(string text, int timeout = 3)
        {
            FSParallelThread.Task(new WorkerTask((object o) =>
            {
                FSLogger.Error("[MVP] ShowToastPopup");
                try
                {
                    AppControl ac = new AppControl()
                    {
                        Operation = "http://tizen.org/appcontrol/operation/default",
                        ApplicationId = Globals.ALERT_SYSPOPUP_APPID
                    };

                    // Extra data is added only when ExtraData exists; otherwise the request goes
                    // out with just the operation and the app ID.
                    if (ac.ExtraData != null)
                    {
                        ac.ExtraData.Add("type", "toast");
                        ac.ExtraData.Add("text", text);
                        ac.ExtraData.Add("timeout", timeout.ToString());
                        ac.ExtraData.Add("app_name", "null");
                    }

                    AppControl.SendLaunchRequest(ac);
                    FSLogger.Error("[MVP] Send Launch Request");
                }
                catch (Tizen.Applications.Exceptions.LaunchRejectedException e)
                {
                    FSLogger.Error("[MVP] Launch rejected will be launched by AppControl!: " + e.Message);
                }
                catch (Tizen.Applications.Exceptions.PermissionDeniedException e)
                {
                    FSLogger.Error("[MVP] AppControl permission denied: " + e.Message + " ");
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
                return null;
            }), null, false, 5000);
        }
    }


    /// <summary>
    /// Element that holds the tile's title and preview ID and turns them into UI JSON through
    /// ResourceMVMobile.Data.
    /// </summary>
    public class CompMVMobileTileElement : Tizen.TV.Service.CoBA.BPI.Element
    {
        /// <summary>
        /// Property names match the lowercase keys title, subtitle, focused_icon, unfocused_icon,
        /// type and extension.
        /// </summary>
        class JsonData
        {
            public string title { get; set; }
            public string subtitle { get; set; }
            public string focused_icon { get; set; }
            public string unfocused_icon { get; set; }
            public string type { get; set; }
            public JObject extension { get; set; }
        }

        /// <summary>
        /// Passed to ResourceMVMobile.Data as the current-source flag; UIData sets it to false
        /// before each build.
        /// </summary>
        bool isCurrentSource = false;
        /// <summary>
        /// Default mobile title, which SetTitle also uses whenever it gets a null or empty title.
        /// </summary>
        string title = global::ResourceMVMobile.ResourceMVMobile.ResourceHelper.Text("COM_IDWS_MOIP_MOBILE_KR_MO");

        /// <summary>
        /// Copy of the parent's instance ID; UIData uses it to choose between PC and other title
        /// handling and passes it to the JSON builder.
        /// </summary>
        private string PreviewId { get; set; }

        public void SetSelected(bool isCurrentSource)
        {
            FSLogger.Info("SetSelected");
            this.isCurrentSource = isCurrentSource;
        }

        public CompMVMobileTileElement(Entity parent) : base(parent, null)
        {
            FSLogger.Info("CompMVMobileTileElement : " + parent.InstanceID);

            var instanceId = parent.InstanceID;
            PreviewId = parent.InstanceID;
            // Instance IDs that contain the screen-mirroring app ID take the connected device name
            // as title; an empty name, e.g. when the vconf read throws, turns into the default
            // mobile title through SetTitle.
            if (PreviewId.Contains("org.tizen.ScreenMirroring-app-tv"))
            {
                FSLogger.Info("This is Mobile Tile");
                SetTitle(GetDeviceName());
                FSLogger.Debug("Title : " + title);
            }
        }

        public override void Update()
        {
            // The JSON is rebuilt on each update; UIData keeps the title set before, except on the
            // PC tile.
            UIJson = UIData();
        }

        /// <summary>
        /// Never leaves the title empty: SetTitle(null) or SetTitle("") stores the default mobile
        /// text, while SetTitle("Phone") stores "Phone".
        /// </summary>
        public void SetTitle(string title)
        {
            FSLogger.Info("SetTitle : " + title);
            if (string.IsNullOrEmpty(title))
            {
                this.title = global::ResourceMVMobile.ResourceMVMobile.ResourceHelper.Text("COM_IDWS_MOIP_MOBILE_KR_MO");
            }
            else
            {
                this.title = title;
            }
        }

        /// <summary>
        /// Reads the connected screen-mirroring device name from vconf; on any exception it logs
        /// and returns string.Empty.
        /// </summary>
        private string GetDeviceName()
        {
            FSLogger.Info("GetDeviceName");
            string deviceName = string.Empty;
            try
            {
                deviceName = Vconf.GetString("memory/menu/network/screenmirroring/connected_dev_name");
                FSLogger.Info("deviceName : " + deviceName);
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to get vconf err : " + e.Message);
            }
            return deviceName;
        }

        /// <summary>
        /// For the PC instance the title is rebuilt from resources on every call: a formatted
        /// two-part text when Common.IsSupportAirplayApp is true, plain PC text otherwise.
        /// </summary>
        private string UIData()
        {
            ResourceMVMobile resource = new ResourceMVMobile();
            string json = null;
            isCurrentSource = false;

            if (PreviewId == Globals.INSTANCE_ID_PC)
            {
                if (Common.IsSupportAirplayApp)
                {
                    SetTitle(string.Format(global::ResourceMVMobile.ResourceMVMobile.ResourceHelper.Text("TV_SID_BILLING_42682_MSG_10"), global::ResourceMVMobile.ResourceMVMobile.ResourceHelper.Text("COM_SID_PC"), global::ResourceMVMobile.ResourceMVMobile.ResourceHelper.Text("COM_SID_REMOTE_CBJAN_MACK")));
                }
                else
                {
                    SetTitle(global::ResourceMVMobile.ResourceMVMobile.ResourceHelper.Text("COM_SID_PC"));
                }
            }
            else
            {
                // Every other tile, mobile included, keeps the title set earlier, falling back to
                // the default mobile title when it is empty.
                SetTitle(title);
            }
            // Builds the JSON from the preview ID, the current-source flag (always false at this
            // point) and the title settled just above.
            json = resource.Data(PreviewId, isCurrentSource, title);

            return json;
        }
    }
}
