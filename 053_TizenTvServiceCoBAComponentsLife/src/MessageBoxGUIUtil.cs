/*
 * Builds the message box attribute sets used by lifestyle popups; each has a title, body text and
 * a button list, and FocusButtonIndex picks the initially focused button by its position in that
 * list. CheckDefaultDisclaimerAgree is the one method that shows a popup itself. When the
 * disclaimer config value is 0, it tries the nudge popup and falls back to a message box built
 * from GetTermsAgreementSetupAttribute. All text comes from ResourceHelper. Callers pass the
 * handlers for action buttons, and the Cancel, No and OK buttons here get a null handler.
 */
using System.Collections.Generic;
using static Tizen.TV.Service.CoBA.BPI.MessageBox;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    internal class MessageBoxGUIUtil
    {

        /// <summary>
        /// Message.Show is called only when nudge popups are enabled; if they are disabled or Show
        /// returns false, the message box is shown instead. Any nonzero config value skips both.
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
        /// <summary>
        /// Reset is at index 0 and gets the caller's reset handler; focus starts on Cancel at index
        /// 1.
        /// </summary>
        public static MessageBoxWidget.MessageAttributes GetResetPhotoMessageAttributes(Button.ButtonSelectHandler resetHandler, Button.ButtonSelectHandler cancelHandler)
        {
            var messageBoxInfo = new MessageBoxWidget.MessageAttributes();

            messageBoxInfo.Title = ResourceHelper.GetText(ResourceHelper.TextType.ResetAllPhoto);
            string message = ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.DeleteTVPhotoMsg);
            string deviceName = ResourceHelper.GetProductDeviceName();

            // The body is filled only when both the message template and the device name are
            // non-empty; otherwise Contents stays at its default.
            if (!string.IsNullOrEmpty(message) && !string.IsNullOrEmpty(deviceName))
            {
                messageBoxInfo.Contents = string.Format(message, deviceName);
            }

            messageBoxInfo.ListButtons = new List<Button> {
                new Button(ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.Reset), resetHandler),
                new Button(ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.Cancel), cancelHandler)
            };
            messageBoxInfo.FocusButtonIndex = 1;

            return messageBoxInfo;
        }

        /// <summary>
        /// Troubleshoot at index 0 is focused and opens the network troubleshooter through
        /// DeepLinkControl.
        /// </summary>
        public static MessageBoxWidget.MessageAttributes GetNetworkErrorAttribute()
        {
            return new MessageBoxWidget.MessageAttributes()
            {
                Title = ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.Error),
                Contents = ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.UnableToConnectToTheNetwork),
                ListButtons = new List<Button> {
                    new Button(ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.Troubleshoot), () =>
                    {
                        Singleton<DeepLinkControl>.GetInstance().LaunchTroubleshootNetwork();
                    }),
                    new Button(ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.Cancel), null)
                },
                FocusButtonIndex = 0
            };
        }

        /// <summary>
        /// Set Up, focused at index 0, launches the disclaimer flow with LaunchType.LAUNCH.
        /// </summary>
        public static MessageBoxWidget.MessageAttributes GetTermsAgreementSetupAttribute()
        {
            return new MessageBoxWidget.MessageAttributes()
            {
                Title = ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.TermsAndPolicySetup),
                Contents = ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.SetupIntro),
                ListButtons = new List<Button> {
                    new Button(ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.SetUp), () =>
                        {
                            Singleton<Disclaimer>.GetInstance().Launch(Disclaimer.LaunchType.LAUNCH);
                        }),
                    new Button(ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.Cancel), null)
                },
                FocusButtonIndex = 0
            };
        }

        /// <summary>
        /// optionName is formatted into the energy regulation template. The caller's handler is
        /// tied to Yes, while focus starts on Cancel at index 1.
        /// </summary>
        public static MessageBoxWidget.MessageAttributes GetEnergyRegulationMessageAttributes(Button.ButtonSelectHandler handler, string optionName)
        {
            return new MessageBoxWidget.MessageAttributes()
            {
                Title = ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.Information),
                Contents = string.Format(ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.EnergyRegulationMsg), optionName),
                ListButtons = new List<Button> {
                    new Button(ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.Yes), handler),
                    new Button(ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.Cancel), null)
                },
                FocusButtonIndex = 1
            };
        }

        /// <summary>
        /// Button order is reversed here: No comes first, and Install at index 1 is both focused
        /// and tied to the caller's handler.
        /// </summary>
        public static MessageBoxWidget.MessageAttributes GetAppInstallConfirmMessageAttribute(Button.ButtonSelectHandler handler)
        {
            return new MessageBoxWidget.MessageAttributes()
            {
                Title = ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.Installation),
                Contents = ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.InstallMsg),
                ListButtons = new List<Button> {
                    new Button(ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.No), null),
                    new Button(ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.Install), handler)
                },
                FocusButtonIndex = 1
            };
        }

        /// <summary>
        /// Sign In at index 0 is focused and runs the caller's handler.
        /// </summary>
        public static MessageBoxWidget.MessageAttributes GetSsoSigninConfirmMessageAttribute(Button.ButtonSelectHandler handler)
        {
            return new MessageBoxWidget.MessageAttributes()
            {
                Title = ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.SignInToAccount),
                Contents = ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.AccountRequiredMsg),
                ListButtons = new List<Button> {
                    new Button(ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.SignIn), handler),
                    new Button(ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.Cancel), null)
                },
                FocusButtonIndex = 0
            };
        }

        /// <summary>
        /// Get Membership at index 0 is focused and runs the caller's handler; OK has no handler.
        /// </summary>
        public static MessageBoxWidget.MessageAttributes GetMembershipForwardMessageAttribute(Button.ButtonSelectHandler handler)
        {
            return new MessageBoxWidget.MessageAttributes()
            {
                Title = ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.GetMembership),
                Contents = ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.NeedSubscriptionMsg),
                ListButtons = new List<Button> {
                    new Button(ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.GetMembership), handler),
                    new Button(ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.OK), null)
                },
                FocusButtonIndex = 0
            };
        }

        /// <summary>
        /// Same layout as the sign-in confirm but with the display-all texts; the action button
        /// reuses the title text as its label.
        /// </summary>
        public static MessageBoxWidget.MessageAttributes GetSsoSigninConfirmMessageDisplayAllAttribute(Button.ButtonSelectHandler handler)
        {
            return new MessageBoxWidget.MessageAttributes()
            {
                Title = ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.SignInPopupTitle),
                Contents = ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.SignInPopupContent),
                ListButtons = new List<Button> {
                    new Button(ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.SignInPopupTitle), handler),
                    new Button(ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.OK), null)
                },
                FocusButtonIndex = 0
            };
        }
    }
}
