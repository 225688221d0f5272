using System.Collections.Generic;
using static Tizen.TV.Service.CoBA.BPI.MessageBox;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    /// <summary>
    /// Helpers that build message box attributes; FocusButtonIndex picks which button in
    /// ListButtons gets initial focus.
    /// </summary>
    internal class MessageBoxGUIUtil
    {

        /// <summary>
        /// Shows the disclaimer warning only when the config value is 0; the nudge popup is tried
        /// first and the message box is the fallback when it is off or Message.Show returns false.
        /// </summary>
        public static void CheckDefaultDisclaimerAgree()
        {
            int agree;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.CONFIG_INT_DISPLAY_DISCLAIMER_WARNING_POPUP, out agree);
            if (agree == 0)
            {
                if (CommonUtil.IsNudgePopupEnable && Message.Show(Message.Type.DISCLAIMER, DB.PACKAGE_NAME))
                {
                    FSLogger.DebugC("[Nudge Popup]DisclaimerWarning Popup Show");
                }
                else
                {
                    FSLogger.DebugC("[Message Popup]DisclaimerWarning Popup Show");
                    MessageBoxWidget.Instance.ShowMessageBox(GetTermsAgreementSetupAttribute());
                }
            }
        }
        public static MessageBoxWidget.MessageAttributes GetResetPhotoMessageAttributes(Button.ButtonSelectHandler resetHandler, Button.ButtonSelectHandler cancelHandler)
        {
            var messageBoxInfo = new MessageBoxWidget.MessageAttributes();

            messageBoxInfo.Title = ResourceHelper.GetText(ResourceHelper.TextType.FRAME_TV_RESET_PHOTO_TITLE);
            string message = ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.RESET_PHOTO_DESC);
            string deviceName = ResourceHelper.GetProductDeviceName();

            // If either the text or device name is missing, Contents is left unset instead of
            // formatting a partial string.
            if (!string.IsNullOrEmpty(message) && !string.IsNullOrEmpty(deviceName))
            {
                messageBoxInfo.Contents = string.Format(message, deviceName);
            }

            messageBoxInfo.ListButtons = new List<Button> {
                new Button(ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.RESET_PHOTO_RESET_BUTTON), resetHandler),
                new Button(ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.POPUP_EXIT_CANCEL), cancelHandler)
            };
            // Focus starts on Cancel, the second button, so a reset needs a deliberate move.
            messageBoxInfo.FocusButtonIndex = 1;

            return messageBoxInfo;
        }

        public static MessageBoxWidget.MessageAttributes GetNetworkErrorAttribute()
        {
            return new MessageBoxWidget.MessageAttributes()
            {
                Title = ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.POPUP_NETWORK_ERROR_TITLE),
                Contents = ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.POPUP_NETWORK_ERROR_CONTENT),
                ListButtons = new List<Button> {
                    new Button(ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.POPUP_NETWORK_ERROR_TROUBLESHOOT), () =>
                    {
                        Singleton<DeepLinkControl>.GetInstance().LaunchTroubleshootNetwork();
                    }),
                    new Button(ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.POPUP_EXIT_CANCEL), null)
                },
                FocusButtonIndex = 0
            };
        }

        public static MessageBoxWidget.MessageAttributes GetTermsAgreementSetupAttribute()
        {
            return new MessageBoxWidget.MessageAttributes()
            {
                Title = ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.POPUP_DISCLAIMER_WARNING_TITLE),
                Contents = ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.POPUP_DISCLAIMER_WARNING_CONTENT),
                ListButtons = new List<Button> {
                    new Button(ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.POPUP_DISCLAIMER_WARNING_BUTTON), () =>
                        {
                            Singleton<Disclaimer>.GetInstance().Launch(Disclaimer.LaunchType.LAUNCH);
                        }),
                    new Button(ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.POPUP_EXIT_CANCEL), null)
                },
                FocusButtonIndex = 0
            };
        }

        public static MessageBoxWidget.MessageAttributes GetEnergyRegulationMessageAttributes(Button.ButtonSelectHandler handler, string optionName)
        {
            return new MessageBoxWidget.MessageAttributes()
            {
                Title = ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.ENERGY_SAVING_MODE),
                Contents = string.Format(ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.ENERGY_SAVING_MODE_MESSAGE), optionName),
                ListButtons = new List<Button> {
                    new Button(ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.RESET_MODE), handler),
                    new Button(ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.POPUP_EXIT_CANCEL), null)
                },
                FocusButtonIndex = 1
            };
        }

        public static MessageBoxWidget.MessageAttributes GetAppInstallConfirmMessageAttribute(Button.ButtonSelectHandler handler)
        {
            return new MessageBoxWidget.MessageAttributes()
            {
                Title = ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.APP_INSTALL_CONFIRM_TITLE),
                Contents = ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.APP_INSTALL_CONFIRM_DISC),
                ListButtons = new List<Button> {
                    new Button(ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.INSTALL_LATER), null),
                    new Button(ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.INSTALL_NOW), handler)
                },
                FocusButtonIndex = 1
            };
        }

        public static MessageBoxWidget.MessageAttributes GetSsoSigninConfirmMessageAttribute(Button.ButtonSelectHandler handler)
        {
            return new MessageBoxWidget.MessageAttributes()
            {
                Title = ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.SSO_SIGNIN_CONFIRM_TITLE),
                Contents = ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.SSO_SIGNIN_CONFIRM_DISC),
                ListButtons = new List<Button> {
                    new Button(ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.SSO_SIGNIN_CONFIRM_BTN_SIGNIN), handler),
                    new Button(ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.POPUP_EXIT_CANCEL), null)
                },
                FocusButtonIndex = 0
            };
        }

        public static MessageBoxWidget.MessageAttributes GetMembershipForwardMessageAttribute(Button.ButtonSelectHandler handler)
        {
            return new MessageBoxWidget.MessageAttributes()
            {
                Title = ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.MEMBERSHIP_FW_MESSAGE_TITLE),
                Contents = ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.MEMBERSHIP_FW_MESSAGE_DESC),
                ListButtons = new List<Button> {
                    new Button(ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.MEMBERSHIP_FW_MESSAGE_TITLE), handler),
                    new Button(ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.FAVORITE_ALARM_OK), null)
                },
                FocusButtonIndex = 0
            };
        }

        public static MessageBoxWidget.MessageAttributes GetSsoSigninConfirmMessageDisplayAllAttribute(Button.ButtonSelectHandler handler)
        {
            return new MessageBoxWidget.MessageAttributes()
            {
                Title = ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.SSO_SIGNIN_CONFIRM_TITLE_DISPLAY_ALL),
                Contents = ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.SSO_SIGNIN_CONFIRM_DESC_DISPLAY_ALL),
                ListButtons = new List<Button> {
                    new Button(ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.SSO_SIGNIN_CONFIRM_TITLE_DISPLAY_ALL), handler),
                    new Button(ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.FAVORITE_ALARM_OK), null)
                },
                FocusButtonIndex = 0
            };
        }
    }
}
