/*
 * Provides the quick-settings entry that opens the multiview app, shown only when a custom
 * multiview feature flag reads true. Selecting it first asks the game bar whether minimap zoom is
 * active; if not, the app is launched at once and a selection KPI is sent. If zoom is active, a
 * message box is shown instead. Its Continue button asks the game bar to close zoom through the
 * stored callback, which launches the app only when the close result is 1. The single element is
 * built in the constructor or, when the cache flag is set, on the first show.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.GameBar;
using System;
using System.Collections.Generic;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CompSettingMV : CompSettingAcceleratorBase
    {
        public static readonly string CLASS_ID = "s/setting.layer.multiview";
        /// <summary>
        /// Created once in the constructor and handed to every zoom-close request made from the
        /// Continue button.
        /// </summary>
        private GameBarAPI.MinimapZoomClosedCallBack closeCB;

        public CompSettingMV(Component parent, string instanceId)
                : base(parent, CLASS_ID, instanceId)
        {
            // With the cache flag set, element creation is deferred to UpdateByOnShow, which also
            // refreshes the elements and the item.
            if(!useCache)
            {
                Elements = new Element[] { new MVElement(this) };
                CurrentElement = Elements[0];
            }
            // Visibility is decided once, here, from the feature flag; nothing later in this class
            // changes it.
            Visible = IsMultiviewSupport();
            closeCB = MinimapZoomCloseCallback;
        }

        ~CompSettingMV() { }

        public static Component Alloc(Component parent, string instanceId)
        {
            FSLogger.Debug("CompSettingMV Alloc");
            return new CompSettingMV(parent, instanceId);
        }

        public override string VoiceSelectCommandSid()
        {
            return "Multiview";
        }

        public override void OnSelected(Element element)
        {
            FSLogger.Debug("CompSettingMV OnSelected");
            base.OnSelected(element);

            // A failed status query counts as not zoomed, so in that case the launch goes ahead
            // directly.
            if(IsMinimapZoomMode())
            {
                FSLogger.Error("Minimap Zoom Mode");
                ShowMsgBox();
            }
            else
            {
                LaunchMV();
            }
        }

        public override bool WantToMaintainLastFocus()
        {
            string callerAppId = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.CallerAppId);
            FSLogger.Debug("CallerAppId: " + callerAppId);
            // Only this exact caller id keeps the last focus; any other id, including null, gives
            // false.
            if(callerAppId == "org.tizen.menu")
                return true;
            return false;
        }

        public override void UpdateByOnShow()
        {
            // Builds the element here only when construction deferred it, then refreshes elements
            // and item so the new element is shown.
            if(useCache)
            {
                Elements = new Element[] { new MVElement(this) };
                CurrentElement = Elements[0];
                UpdateElements();
                UpdateItem();
            }

            // Clearing the flag after the first show means later shows skip the rebuild and only
            // run the base update.
            useCache = false;
            base.UpdateByOnShow();
        }

        public override string AcceleratorInfo()
        {
            return "MS";
        }

        public override string ContentType()
        {
            return "settings";
        }

        public override string AcceleratorSectionInfo()
        {
            return "Quick Settings";
        }

        /// <summary>
        /// Any exception from the config lookup is logged and yields false, which keeps the
        /// component hidden.
        /// </summary>
        private static bool IsMultiviewSupport()
        {
            bool bRet = false;
            try
            {
                string key = "com.quavilor/featureconf/multiview.support";
                bRet = Tizen.TV.System.Config.system_info.GetCustomBoolean(key);
                return bRet;
            }
            catch(Exception e)
            {
                FSLogger.Error(e.Message);
            }
            return bRet;
        }

        private void ShowMsgBox()
        {
            // Cancel has no handler, so it only dismisses the box without launching; Continue
            // starts the zoom-close request.
            var buttons = new List<MessageBox.Button>
            {
                new MessageBox.Button(ResourceMV.Text(ResourceMV.TextType.CONTINUE),OnContinueSelected),
                new MessageBox.Button(ResourceMV.Text(ResourceMV.TextType.CANCEL), null)
            };

            MessageBox msgBox = new MessageBox(
                                           ResourceMV.Text(ResourceMV.TextType.MESSAGE_BOX_TITLE),
                                           ResourceMV.Text(ResourceMV.TextType.MESSAGE),
                                           buttons,
                                           0,
                                           DimType.DimmedComponents
                                       );
            msgBox.Show();
        }

        private void LaunchMV()
        {
            var bundle = new Dictionary<string, string>();
            bundle.Add("entry_point", "multiview_key");
            AppLauncher.LaunchApp("com.quavilor.tv.csfs", bundle, false);
            // Runs on both launch paths, direct and after zoom closes, so the selection KPI is
            // sent only when a launch is attempted.
            KPIManager.SendSelect(this);
        }

        private bool IsMinimapZoomMode()
        {
            bool isZoomMode;
            if(GameBarAPI.Instance().GetMinimapZoomStatus(out isZoomMode) == 0)
            {
                return isZoomMode;
            }
            else
            {
                FSLogger.Error("Fail to get minimap zoom status");
                return false;
            }
        }
        private void MinimapZoomCloseCallback(int ret)
        {
            // Only a result of 1 counts as closed; any other value logs an exception and the app
            // is not launched.
            if(ret == 1)
            {
                LaunchMV();
            }
            else
            {
                FSLogger.Exception(new Exception("Fail to close minimap zoom"));
            }
        }

        private void OnContinueSelected()
        {
            try
            {
                // If this call throws, the exception is only logged, so neither the callback nor
                // the launch happens.
                GameBarAPI.Instance().RequestCloseMinimapZoom(closeCB);
            }
            catch(Exception e)
            {
                FSLogger.Error(e.Message);
            }
        }
    }
    /// <summary>
    /// Element whose UI data is reloaded from ResourceMV on every Update before the base update
    /// runs.
    /// </summary>
    internal sealed class MVElement : SettingAcceleratorElementBase
    {
        public MVElement(Entity parent) : base(parent) { }

        public override void Update()
        {
            UIJson = ResourceMV.Data();
            base.Update();
        }
    }
}
