/*
 * Shows a one-button bottom popup asking the user to add the device through the companion app, and
 * on sets that are not China sets it also shows a QR code image below the text. The base
 * constructor calls CreatePopupComponent, which builds the popup, appends the QR layout when
 * needed, adds the popup to popupLayout and starts text-to-speech. SetFocus runs later from
 * Activate, and the OK handler stops speech before closing.
 */
using System;
using MimeVex.ExtraService;
using MimeVex.Settings.Utility;
using RendaVan.Common;
using ZenlaLix.Common;
using SmartThingsAppResources.TextResources;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;
using Style = MimeVex.Style;

namespace MimeVex.STComponent.Popups
{
    internal class QRPopup : STPopupBase
    {
        PopupBottom newScenePopup;

        /// <summary>
        /// Unit sizes for the QR ImageBox; the image itself is requested from QRCodeUtil with 240,
        /// 240, which does not depend on these values.
        /// </summary>
        public const int qrCodeWidth = 30;

        public const int qrCodeHeight = 30;

        public QRPopup(View currentFocusedView) : base(currentFocusedView)
        {
            Logger.Start();
        }

        protected override void CreatePopupComponent()
        {
            // Because Replace is called with ?., a missing title resource leaves TitleText null
            // instead of throwing; otherwise "{1}" is replaced by the ST name text. China sets get
            // a different message and skip the QR layout below.
            newScenePopup = new PopupBottom("P_PopupBasicBottom_01")
            {
                Name = "Scan Popup",
                UnitSize = new UnitSize(121, 86),
                TitleText = MimeVex.Settings.Utility.SettingsUtil.GetRepDeviceTextResource("SID_ST_MIX_CBOCT_ADD_DEVICE_APP_FIRST")?.Replace("{1}", MimeVex.Utility.TextTool.GetSTNameText()),
                MessageText = CommonUtility.IsChinaSet() ? Resources.TV_SID_SMARTTHINGS_CONTORL_DEVIES_SMARTHINGS_MOBILE_CHI : Resources.TV_SID_DEVICEGRAPH_CAOCT_SCAN_QR_CODE_SEUPT_ONCE_INSTALLED,
            };
            newScenePopup.ButtonCount = 1;
            newScenePopup.SetButtonText(0, Resources.COM_SID_OK);
            newScenePopup.ButtonEvent += pbOKButtonEvent;

            if (!CommonUtility.IsChinaSet())
            {
                CreateCustomLayout();
            }
            
            popupLayout.Add(newScenePopup);
            popupLayout.UpdateLayout();
            // Reads the title, message and OK label as one comma-joined utterance; the OK handler
            // stops it.
            TtsService.Instance.Play(newScenePopup.TitleText + "," + newScenePopup.MessageText + "," + newScenePopup.GetButtonText(0));   //Pop up Additional TTS Check

        }

        void CreateCustomLayout()
        {
            // A linear container that fills the popup width and grows to the height of the QR
            // image, with 40 of padding on the left and right.
            Layout qrContainer = new Layout()
            {
                BackgroundColor = Color.Transparent,
                MinimumUnitSize = new UnitSize(109, 30),

                LayoutParam = new FluxLayoutParam()
                {
                    type = LayoutTypes.Liner,
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = ResizePolicyTypes.FitToChildren,
                    Padding = new Padding
                    {
                        All = 0,
                        Bottom = 0,
                        Left = 40,
                        Right = 40
                    }
                }
            };

            // The fixed resize policies keep the image at its qrCodeWidth by qrCodeHeight unit
            // size, so the container does not stretch it.
            ImageBox qrCode = new ImageBox()
            {
                Name = "QRCode",
                UnitSize = new UnitSize(qrCodeWidth,
                                        qrCodeHeight),
                BackgroundColor = Color.Transparent,
                // app is not supported china model
                // so that we did not check is china set value.
                ResourceUrl = Settings.Utility.QRCodeUtil.GetQRCodeImage(240, 240),
                LayoutParam = new FluxLayoutParam()
                {
                    WidthResizePolicy = ResizePolicyTypes.Fixed,
                    HeightResizePolicy = ResizePolicyTypes.Fixed
                },
            };

            qrContainer.Add(qrCode);

            newScenePopup.AddToCustom(qrContainer);
        }

        /// <summary>
        /// Acts only on click events sent by a PopupBase. Index 0 is the single OK button, and
        /// speech is stopped first so it does not keep playing after Deactivate removes the layer.
        /// </summary>
        private void pbOKButtonEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            if ((sender is PopupBase) && (e.EventType == PopupBase.EventTypes.ButtonClicked))
            {
                Logger.Info($"Clicked [{e.ButtonIndex}]");

                if (e.ButtonIndex == 0)
                {
                    Logger.Info();
                    TtsService.Instance.Stop();
                    Deactivate();
                }
            }
        }

        protected override void SetFocus()
        {
            Logger.Start();

            // Activate calls this after the layer is added to the window, so the OK button gets
            // focus once the popup is visible.
            newScenePopup.FocusedButtonIndex = 0;
        }
    }
}
