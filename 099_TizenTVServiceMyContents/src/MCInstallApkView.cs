/*
 * Shows a popup while an APK file taken from a content item is installed, with a spinner, an
 * "installing" message and one Close button. RenderView reads the file path from the navigation
 * parameter and hands rendering to the base view. It then hooks the back key, shows the spinner
 * and starts the install through MCUtility. Events subscribed in the constructor (hide, power,
 * device change, process termination) all navigate back out of the popup. DestroyView unhooks the
 * key handler, disposes the layouts, unsubscribes the events and refreshes the device list unless
 * process termination was signalled. MCGlobal flags carry popup and refresh state shared with
 * other views.
 */
using System;
using System.Collections.Generic;
using TextResources;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using _EventHandler = Tizen.TV.Service.Flux.SAF._EventHandler;
using Tizen.Applications;

namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// MCInstallApkView
    /// </summary>
    internal class MCInstallApkView : MCBasePopupView
    {
        /// <summary>
        /// Cast from the navigation parameter in RenderView; stays null if the parameter is of
        /// another type, which stops rendering.
        /// </summary>
        private MCBasePopupView.BasePopupPara popupParam = null;

        /// <summary>
        /// Lets the spoken summary play only on the first RenderContentView call for this instance.
        /// </summary>
        private bool firstEnter = true;

        /// <summary>
        /// Set by onProcessTerminate; when true, DestroyView skips the device-list refresh.
        /// </summary>
        private bool termianteProcess = false;

        /// <summary>
        /// Root of the custom content, handed to basePopup.AddToCustom and disposed last in
        /// DestroyView.
        /// </summary>
        private Layout customerLayout;

        private string titleText;

        private string guidanceTxt1;
        /// <summary>
        /// Created in RenderContentView through createLoading, or lazily by showLoading if it is
        /// still null.
        /// </summary>
        protected Loading installLoading;

        /// <summary>
        /// base item
        /// </summary>
        private MCContentBaseModel itemBase = null;

        /// <summary>
        /// data
        /// </summary>
        private MCContentModel itemData = null;

        /// <summary>
        /// Path passed to MCUtility.InstallApk; empty until RenderView reads it from the item data.
        /// </summary>
        private string filePath = "";

        private string voiceText;

        private TextBox currentTimeObj;

        /// <summary>
        /// The center row is 45 units wide and holds the left (15) and right (30) columns, so 15 +
        /// 30 = 45 fills it exactly.
        /// </summary>
        Layout centerLayout;
        Layout leftLayout;
        Layout rightLayout;

        TextBox installMesg;

        /// <summary>
        /// construct
        /// </summary>
        public MCInstallApkView()
        {
            MCLogger.E("[MCInstallApkView!] construct");
            // Every subscription here must be matched in RemoveListenerEvent, which DestroyView
            // calls; otherwise the handlers would stay registered on EventMediator after the view
            // is gone.
            EventMediator.On("HidePopup", onHidePopup);

            EventMediator.On("OnPowerChange", onPowerOff);
            EventMediator.On("OnDeviceChange", onDeviceChange);
            EventMediator.On("OnProcessTerminated", onProcessTerminate);

            titleText = TextResources.TextResources.Resources.COM_MAPP_SID_INSTALLATION;
            guidanceTxt1 = TextResources.TextResources.Resources.COM_SID_INSTALLING;

            // Kept false while this popup is alive; DestroyView sets it back to true.
            MCGlobal.GetInstance().HidePopupFlag = false;
        }

        /// <summary>
        /// RemoveListener
        /// </summary>
        public void RemoveListenerEvent()
        {
            // Removes the same four handlers the constructor registered.
            EventMediator.Remove("HidePopup", onHidePopup);
            EventMediator.Remove("OnPowerChange", onPowerOff);
            EventMediator.Remove("OnDeviceChange", onDeviceChange);
            EventMediator.Remove("OnProcessTerminated", onProcessTerminate);
        }

        /// <summary>
        /// render view
        /// </summary>
        public override void RenderView(ViewInfo viewInfo = null)
        {
            // Each guard below logs and returns before base.RenderView, so on any missing piece no
            // popup is built and no install is started.
            if (null == viewInfo)
            {
                MCLogger.E("view infor is null, return");
                return;
            }

            if (null != viewInfo.navigateViewInfo.Parameter)
            {
                // The "as" cast yields null for any other parameter type, which the next check
                // catches.
                popupParam = viewInfo.navigateViewInfo.Parameter as MCBasePopupView.BasePopupPara;
            }

            if (null == popupParam)
            {
                MCLogger.E("null popup param, return");
                return;
            }

            if (null == popupParam.Param)
            {
                MCLogger.E("null base param, return");
                return;
            }

            itemBase = popupParam.Param as MCContentBaseModel;
            if (null == itemBase)
            {
                MCLogger.E("null itemBase, return");
                return;
            }

            itemData = itemBase.ItemData;
            if (null == itemData)
            {
                MCLogger.E("null data, return");
                return;
            }
            filePath = itemData.FilePath;
            MCLogger.E("... filePath = [" + filePath + "]");

            // The install call comes last, after the base view has rendered, the back-key handler
            // is attached and the spinner is visible.
            base.RenderView(viewInfo);
            baseBgLayout.KeyEvent += onKeyPressedEvent;
            showLoading();            
            MCUtility.GetInstance().InstallApk(filePath);
        }

        /// <summary>
        /// render content view
        /// </summary>
        protected override void RenderContentView()
        {
            MCLogger.E("RenderContentView");
            // Root fills the popup's custom area; inside it a center row is split into a left
            // column for the spinner and a right column for the message.
            customerLayout = new Layout(LayoutTypes.LayoutLinear);
            customerLayout.Name = "InstallBgLayout";
            customerLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            customerLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            customerLayout.BackgroundColor = Color.Transparent;
            customerLayout.LayoutParam.Align = Aligns.AlignCenter;
            customerLayout.LayoutParam.Padding.Left = 1;
            customerLayout.LayoutParam.Padding.Right = 1;
            customerLayout.LayoutParam.ItemGap = 0;

            centerLayout = new Layout(LayoutTypes.LayoutLinear);
            centerLayout.Name = "centerLayout";
            centerLayout.BackgroundColor = Color.Transparent;
            centerLayout.LayoutParam.Align = Aligns.AlignCenter;
            centerLayout.LayoutParam.ItemGap = 0;
            centerLayout.UnitSizeWidth = 45;
            // Height is 10 units less than the popup's custom install height.
            centerLayout.UnitSizeHeight = MCOSDDefines.POPUP_INSTALL_APK_CUSTOM_HEIGHT - 10;
            customerLayout.Add(centerLayout);

            leftLayout = new Layout(LayoutTypes.LayoutLinear);
            leftLayout.Name = "leftArea";
            leftLayout.UnitSizeWidth = 15;
            leftLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            leftLayout.LayoutParam.Align = Aligns.AlignCenter;
            centerLayout.Add(leftLayout);

            MCLogger.I("eftLayout.UnitSizeWidth: " + leftLayout.UnitSizeWidth.ToString());
            MCLogger.I("customerLayout.UnitSizeWidth: " + customerLayout.UnitSizeWidth.ToString());
            MCLogger.I("customerLayout.UnitSizeHeight: " + customerLayout.UnitSizeHeight.ToString());

            rightLayout = new Layout(LayoutTypes.LayoutLinear);
            rightLayout.Name = "rightArea";
            rightLayout.UnitSizeWidth = 30;
            rightLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            rightLayout.LayoutParam.Align = Aligns.AlignCenterLeft;
            centerLayout.Add(rightLayout);
            MCLogger.I("rightLayout.UnitSizeWidth: " + rightLayout.UnitSizeWidth.ToString());

            // Must run after leftLayout is created, because createLoading adds the spinner into
            // it.
            createLoading();

            installMesg = new TextBox("C_TextBoxSingleLine_01");
            installMesg.Text = TextResources.TextResources.Resources.COM_TV_SID_INSTALLING_DOT;
            installMesg.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            installMesg.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            installMesg.VerticalAlign = VerticalAlignment.Center;
            installMesg.HorizontalAlign = HorizontalAlignment.Center;
            rightLayout.Add(installMesg);
            // The spoken text joins title, message, the label of button 0 and the word for
            // "button", separated by commas.
            if (firstEnter)
            {
                firstEnter = false;
                voiceText = titleText + ", " + installMesg.Text + ", " + basePopup.GetButtonText(0) + ", " + TextResources.TextResources.Resources.TV_SID_BUTTON;
                MCLogger.I("install apk popup voiceText: " + voiceText);
                MCTts.Play(voiceText);
            }
            // The finished layout tree is attached to the popup only after all children are added.
            basePopup.AddToCustom(customerLayout);
        }

        /// <summary>
        /// render button view
        /// </summary>
        protected override void RenderButtonView()
        {
            MCLogger.E("");
            // Render button
            basePopup.ButtonCount = 1;
            basePopup.SetButtonText(0, TextResources.TextResources.Resources.COM_SID_CLOSE);
            MCLogger.E("to set focus on popup button");
            basePopup.FocusedButtonIndex = 0; ;

        }

        /// <summary>
        /// OnPopupButtonClicked
        /// </summary>
        protected override void OnPopupButtonClicked(object sender, PopupBase.ButtonEventArgs e)
        {
            MCLogger.E("OnPopupButtonClicked");

            if (e.EventType == PopupBase.EventTypes.ButtonClicked)
            {
                // Leaves the popup with Back only; the install is not cancelled and ApkInstalling
                // is not touched here, unlike onHidePopup.
                if (e.ButtonIndex == 0)
                {
                    MCLogger.E("exit popup, install in background");
                    // exit popup, install goes on in background.
                    MCRouter.GetInstance().Back();
                }
            }
        }
        /// <summary>
        /// Handles only the key-down of XF86Back and returns true to consume it; any other key
        /// returns false so it passes on.
        /// </summary>
        private bool onKeyPressedEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            bool ret = false;

            MCLogger.E("e.KeyPressedName = [" + e.Key.KeyPressedName + "]");

            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName.Equals("XF86Back"))
            {
                MCLogger.E("exit install popup");
                MCRouter.GetInstance().Back();
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// show install apk loading
        /// </summary>
        private void createLoading()
        {
            MCLogger.E("createLoading");

            installLoading = new Loading("C_Loading_01");
            installLoading.UnitSize = new UnitSize(15, 15);
            leftLayout.Add(installLoading);
        }
        /// <summary>
        /// Optionally clears focus, creates the spinner if needed, shows it above its siblings and
        /// relayouts the center row. Exceptions are logged and swallowed, so RenderView still goes
        /// on to start the install if the spinner fails.
        /// </summary>
        public void showLoading(bool clearFocus = false)
        {
            MCLogger.E(String.Format(" clearFocus = [{0}]", clearFocus));
            try
            {
                if (clearFocus)
                {
                    MCLogger.E("clear focus when show loading");
                    SAFFocusMgr.GetInstance().ClearFocus();
                }

                if (null == installLoading)
                {
                    createLoading();
                }
                installLoading.Show();
                installLoading.RaiseToTop();
                // Relayout so the newly shown spinner takes its place in the left column.
                MCCommonFunction.UpdateLayout(centerLayout);
            }
            catch(Exception e)
            {
                MCLogger.E(" error: [" + e.Message + "]");
            }
            MCLogger.E("showLoading end");
        }

        /// <summary>
        /// Any device change closes the popup through Back.
        /// </summary>
        private void onDeviceChange(object o)
        {
            MCLogger.E("Send progress bar onDeviceChange, cancel sending");
            MCRouter.GetInstance().Back();
        }

        /// <summary>
        /// Delegates to onHidePopup, so a power change also clears ApkInstalling.
        /// </summary>
        public void onPowerOff(Object o)
        {
            MCLogger.E("Send progress bar onPowerOff, cancel sending");
            onHidePopup(null);
        }

        /// <summary>
        /// Clears the global ApkInstalling flag before navigating back, unlike the Close button and
        /// back-key paths.
        /// </summary>
        private void onHidePopup(object o)
        {
            MCLogger.E("onHidePopup");
            MCGlobal.GetInstance().ApkInstalling = false;
            MCRouter.GetInstance().Back();
        }

        /// <summary>
        /// DestroyView
        /// </summary>
        override public void DestroyView(ViewInfo viewInfo = null)
        {
            MCLogger.E("DestroyView!");
            MCGlobal.GetInstance().HidePopupFlag = true;
            // WaitRefresh is consumed once: it is reset before "Refresh" is triggered, so a later
            // DestroyView does not trigger it again.
            if (MCGlobal.GetInstance().WaitRefresh)
            {
                MCGlobal.GetInstance().WaitRefresh = false;
                EventMediator.Trigger("Refresh", null);
            }
            // Detaches the handler attached in RenderView so the background layout no longer calls
            // into this view.
            baseBgLayout.KeyEvent -= onKeyPressedEvent;
            // Disposes children before parents: spinner and message, then both columns, then the
            // center row, then the root.
            MCUtility.GetInstance().ComponentDispose(installLoading);
            MCUtility.GetInstance().ComponentDispose(installMesg);
            MCUtility.GetInstance().ComponentDispose(leftLayout);
            MCUtility.GetInstance().ComponentDispose(rightLayout);
            MCUtility.GetInstance().ComponentDispose(centerLayout);
            MCUtility.GetInstance().ComponentDispose(customerLayout);
            RemoveListenerEvent();
            MCLogger.E("after send, repeat get device list, for update device list memory");
            // The device list is fetched again only when no process-termination event was
            // received.
            if (!termianteProcess)
            {
                MCDeviceProvider.GetInstance().GetAllDevice();
            }
            base.DestroyView(null);
        }

        /// <summary>
        /// Sets the flag before calling onDeviceChange, so any later DestroyView skips
        /// GetAllDevice.
        /// </summary>
        private void onProcessTerminate(object o)
        {
            MCLogger.E("onProcessTerminate ");
            termianteProcess = true;
            onDeviceChange(o);
        }
    }
}
