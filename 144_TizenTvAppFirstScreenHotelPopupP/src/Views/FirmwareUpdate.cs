/*
 * Shows a firmware update popup with a title, an explanatory message and a progress bar, and keeps
 * the bar in step with a system progress event. The single shared instance builds the "StackUp3"
 * template when constructed. Initialize must be called next: it grabs remote keys, fills the NECK
 * and BODY areas, subscribes to the event, renders the template and speaks the text. Each event
 * reaches OnEventReceived, which parses a string value and either logs a status code or moves the
 * bar. Deinitialize releases the key grab and the subscription, then disposes the message box,
 * both layouts and the template.
 */
using System;
using Tizen;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.Tv.App.FirstScreen.Hotel.PopupPackage.Common;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;
using Tizen.Applications.EventManager;
using Tizen.TV.System;
using Text = Tizen.Tv.App.FirstScreen.HotelPopupApp.Text;

namespace Tizen.Tv.App.FirstScreen.Hotel.PopupPackage.Views
{
    internal class FirmwareUpdate
    {
        private Template template;
        private Layout layout_1_1;
        private Layout layout_1_2;
        private ProgressBarWide progressBarUI;
        private TextBox titleTextbox;
        private TextBox txbFirmwareUpdate;
        private EventReceiver receiver = null;
        /// <summary>
        /// Created on first read of Instance; because the constructor is private, that property is
        /// the only way to obtain an object.
        /// </summary>
        private static FirmwareUpdate instance = null;

        public static FirmwareUpdate Instance
        {
            get
            {
                if (null == instance)
                {
                    instance = new FirmwareUpdate();
                }
                return instance;
            }
        }

        private FirmwareUpdate()
        {
            Logger.Debug("FirmwareUpdate Instance");
            // The template is attached to the default layer here, but nothing is placed in it
            // until Initialize adds the NECK and BODY items and calls Update.
            template = new Template(Window.Instance.GetDefaultLayer(), "StackUp3");
            template.GetAreaLayout("BODY").LayoutParam.ExpandWidthToUIArea = true;
        }

        ~FirmwareUpdate()
        {

        }

        /// <summary>
        /// Order matters: the progress subscription comes after CreateContentArea because
        /// OnEventReceived writes to progressBarUI. template.Update runs only once both areas hold
        /// their layouts, and the voice guide plays last.
        /// </summary>
        public void Initialize()
        {
            Logger.Debug("Initialize");
            BlocKRemoteKeyEvents();
            CreateTitleArea();
            CreateContentArea();
            AddProgressBarEvent();
            template.Update();
            RunVoiceGuide();
        }

        private void AddProgressBarEvent()
        {
            Logger.Debug("AddProgressBarEvent");
            // Each broadcast of this named system event raises Received, which is handled by
            // OnEventReceived until RemoveProgressBarEvent detaches it.
            receiver = new EventReceiver("tizen.system.event.smartmonitor_upgrade_progress");
            receiver.Received += OnEventReceived;
        }

        private void RemoveProgressBarEvent()
        {
            Logger.Debug("RemoveProgressBarEvent");
            // The null check makes this a no-op when it is called twice or before
            // AddProgressBarEvent.
            if (null != receiver)
            {
                receiver.Received -= OnEventReceived;
                receiver.Dispose();
                receiver = null;
            }
        }

        private void OnEventReceived(object sender, EventManagerEventArgs e)
        {
            Logger.Debug("On Received : " + e.Name);
            try
            {
                string sProgress;
                // The return value is ignored; a null or empty progress string leaves iProgress at
                // 0, so the bar is set to 0%.
                e.Data.TryGetItem("ep_swu_info_upgrade_progress", out sProgress);

                Logger.Debug("Progress Info : " + sProgress);
                int iProgress = 0;
                if (null != sProgress && !sProgress.Equals(string.Empty))
                {
                    // A non-numeric value makes int.Parse throw; the catch below logs it, and the
                    // bar keeps its previous value.
                    iProgress = int.Parse(sProgress);
                }

                // The values -1, 300 and 500 are only logged and never move the bar. Any other
                // number goes to the bar; for example "42" sets CurrentValue to 42 and the label
                // to "42%".
                if (iProgress == -1)
                {
                    Logger.Debug("Error in Update");
                }
                else if (iProgress == 300)
                {
                    Logger.Debug("Update Failed");
                }
                else if (iProgress == 500)
                {
                    Logger.Debug("Update Successful");
                }
                else
                {
                    Logger.Debug("Updating");
                    progressBarUI.CurrentValue = iProgress;
                    progressBarUI.TotalValueText = progressBarUI.CurrentValue + "%";
                    progressBarUI.UpdateLayout();
                }
            }
            catch (Exception ex)
            {
                Logger.Exception(ex);
            }
        }

        private void BlocKRemoteKeyEvents()
        {
            Logger.Debug("BlocKRemoteKeyEvents");
            try
            {
                // Grabs all keys on the application window in shared mode while the popup is
                // shown. A failure is logged, not rethrown, so Initialize still builds the screen.
                TVWindow.GrabAllKey(Window.Instance, TVKeyGrabModes.SHARED);
            }
            catch (Exception e)
            {
                Logger.Exception(e);
            }
        }

        private void UnBlocKRemoteKeyEvents()
        {
            Logger.Debug("UnBlocKRemoteKeyEvents");
            try
            {
                TVWindow.UnGrabAllKey(Window.Instance, TVKeyGrabModes.SHARED);
            }
            catch (Exception e)
            {
                Logger.Exception(e);
            }
        }

        private void CreateTitleArea()
        {
            // The neck layout must exist before CreateTitleMessage adds the title box to it, and
            // it is handed to the template only after it is filled.
            CreateNeckLayout();
            CreateTitleMessage();
            template.AddItem("NECK", layout_1_1);
        }

        private void CreateNeckLayout()
        {
            layout_1_1 = new Layout(LayoutTypes.BOX)
            {
                Name = "layout_1_1",
                UnitSize = new UnitSize(219, 49),
            };
            layout_1_1.LayoutParam.Align = Aligns.TOP;
            layout_1_1.LayoutParam.Padding.Top = 16;
            layout_1_1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL;
            layout_1_1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL;
        }

        private void CreateTitleMessage()
        {
            titleTextbox = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "titleTextbox",
                Text = Text.Resources.TV_SID_FIRMWARE_UPDATE,
                UnitSize = new UnitSize(208, 32),
                MinimumUnitSize = new UnitSize(119, 32),
                MaximumUnitSize = new UnitSize(208, 32),
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,
                PointSize = Constant.T60,
                TextWeight = "QuavilorOneUI_700",
                OverflowOption = 2
            };
            // Sets the text color through a theme color chip rather than a fixed color value.
            titleTextbox.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";
            layout_1_1.Add(titleTextbox);
            layout_1_1.UpdateLayout();
        }

        private void CreateContentArea()
        {
            // Items in the box layout follow the order they are added, so the message sits above
            // the progress bar, 3 units apart.
            CreateBodyLayout();
            CreateUpdateMessage();
            CreateProgressBar();
            template.AddItem("BODY", layout_1_2);
        }

        private void CreateBodyLayout()
        {
            layout_1_2 = new Layout(LayoutTypes.BOX)
            {
                Name = "layout_1_2",
                UnitSize = new UnitSize(219, 86),
            };
            layout_1_2.LayoutParam.Align = Aligns.TOP;
            layout_1_2.LayoutParam.Padding.Top = 6;
            layout_1_2.LayoutParam.ItemGap = 3;
            // Right-to-left support is turned on only for the body layout, not for the neck
            // layout.
            layout_1_2.LayoutParam.EnableRTL = true;
            layout_1_2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL;
            layout_1_2.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL;
        }

        private void CreateUpdateMessage()
        {
            // The message box is 42 units high and between 119 and 150 units wide; its text comes
            // from GetMessage at construction.
            txbFirmwareUpdate = new TextBox("C_TextBoxMultiLine_01")
            {
                UnitSize = new UnitSize(150, 42),
                MinimumUnitSize = new UnitSize(119, 42),
                MaximumUnitSize = new UnitSize(150, 42),
                VerticalAlign = VerticalAlignment.Top,
                HorizontalAlign = HorizontalAlignment.Center,
                PointSize = Constant.T32,
                TextWeight = "QuavilorOneUI_400",
                OverflowOption = 2,
                Text = GetMessage()
            };
            txbFirmwareUpdate.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";
            layout_1_2.Add(txbFirmwareUpdate);
            layout_1_2.UpdateLayout();
        }

        private void CreateProgressBar()
        {
            progressBarUI = new ProgressBarWide("C_ProgressBarWide_01")
            {
                UnitSize = new UnitSize(100, 6),
                MinValue = 0,
                MaxValue = 100,
                CurrentValueText = string.Empty
            };
            // The bar starts at 0 with a "0%" label before any progress event arrives.
            progressBarUI.CurrentValue = 0;
            progressBarUI.TotalValueText = progressBarUI.CurrentValue + "%";
            progressBarUI.UpdateLayout();

            layout_1_2.Add(progressBarUI);
            layout_1_2.UpdateLayout();
        }

        private string GetMessage()
        {
            // The message is a heading line, then the duration sentence, then a sentence that
            // depends on the device type.
            string message = Text.Resources.TV_SID_SMNT_CDMAY_UPDATING + "\n";
            message += Text.Resources.TV_SID_SMNT_MIX_CDMAY_THE_UPDATE_WILL_TAKE_ABOUT_MINUTES_YOU_WON_T_BE_ABLE_TO_USE_THE_SCREEN_DURING_THE_UPDATE + " ";
            // Replace runs before the device sentence is appended, so it fills "{0}" only in the
            // first two parts, giving a duration of 2.
            message = message.Replace("{0}", "2");
            // This custom boolean config key decides which of the two closing sentences is
            // appended.
            bool bOdysseyArk = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.is_game_screen_monitor");
            if (bOdysseyArk)
            {
                message = message + Text.Resources.REP_DEVICE_ODYSSEY_ARK_SID_SMNT_CDMAY_ONCE_THE_UPDATE_IS_COMPLETE_WILL_TURN_ITSELF_OFF_AND_ON_AUTOMATICALLY;
            }
            else
            {
                message = message + Text.Resources.REP_DEVICE_SMART_MONITOR_SID_SMNT_CDMAY_ONCE_THE_UPDATE_IS_COMPLETE_WILL_TURN_ITSELF_OFF_AND_ON_AUTOMATICALLY;
            }

            return message;
        }

        public void RunVoiceGuide()
        {
            // The title and the message are joined with no separator, and GetMessage is called
            // again, so the config key is read again.
            string strToSpeak = Text.Resources.TV_SID_FIRMWARE_UPDATE;
            strToSpeak += GetMessage();

            // The spoken text is built from the same resources as the on-screen title and message.
            HotelPopupUtil.PlayVoiceGuide(strToSpeak, true);
        }

        public void Deinitialize()
        {
            Logger.Debug("Deinitialize");
            // Undoes Initialize: the key grab is released, then the subscription is removed so no
            // later event writes to the bar, then the views are disposed.
            UnBlocKRemoteKeyEvents();
            RemoveProgressBarEvent();
            HotelPopupUtil.DisposeAndErase<TextBox>(ref txbFirmwareUpdate);
            HotelPopupUtil.DisposeAndErase<Layout>(ref layout_1_1);
            HotelPopupUtil.DisposeAndErase<Layout>(ref layout_1_2);
            // The template is disposed last, after the layouts it holds, and is set to null so a
            // second call skips it.
            if (null != template)
            {
                template.Dispose();
                template = null;
            }
        }
    }
}
