/*
 * Defines three popup variants on top of Popup, each set up entirely in its constructor: title,
 * body text, buttons, initial focus and popup type. Each PopupButton pairs a label with a
 * callback, and may carry a userdata string that is passed back to that callback. The routine exit
 * popup hands the Exit choice to an action supplied by the caller. The free trial popup loads
 * subscription info when it is built and routes button presses by their userdata. The sign-in
 * popup closes open popups and then launches SSO login.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.Network.Connection;
using Tizen.Applications;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Service.Settings;
using Tizen.TV.FLUX.Component;
using System.Linq;
using Tizen.TV.FLUX;

namespace Com.Quavilor.TV.ArtApp.UI
{
    public class RoutineExitPopup : Popup
    {
        /// <summary>
        /// Set from the constructor and invoked only when Exit is chosen; if it is null, choosing
        /// Exit only logs.
        /// </summary>
        Action RoutineExitHandler;

        public RoutineExitPopup(AmbientContentRoutine routine, Action exitHandler)
        {
            Title = TextResourceHelper.GetText(TextTypes.Routine);
            string areYouSureYouWantToExit = string.Format(TextResourceHelper.GetText(TextTypes.AreYouSureYouWantToExit), routine.Name);
            // The format arguments are the device string, start time, end time and routine name,
            // in that order, so the text resource's placeholders must follow that order.
            string onlyExistInRoutineAndItWillBeRemoved = string.Format(TextResourceHelper.GetText(TextTypes.RoutineUserSelectIndividualContent),
                                                                TextResourceHelper.GetProductDeviceString(), routine.StartTime, routine.EndTime, routine.Name);
            Contents = areYouSureYouWantToExit + "\n" + onlyExistInRoutineAndItWillBeRemoved;

            ListButtons = new List<PopupButton>() { new PopupButton(TextResourceHelper.GetText(TextTypes.Exit), OnExitButtonSelected),
                                            new PopupButton(TextResourceHelper.GetText(TextTypes.Cancel), OnPopupCancelButtonPressed) };
            // Index 1 is Cancel, so the initial focus lands on Cancel rather than Exit.
            FocusButtonIndex = 1;
            PopupType = PopupType.CustomBasic;

            RoutineExitHandler = exitHandler;
        }

        private void OnExitButtonSelected(string userdata)
        {
            ArtLog.I.Invoke("OnExitButtonSelected");
            RoutineExitHandler?.Invoke();
        }
    }

    public class AutoFreeTrialPopup : Popup
    {
        public AutoFreeTrialPopup(AutoFreeTrialMessage Message)
        {
            List<SubscriptionInfo> subscriptionInfos;
            // Construction throws when subscription info cannot be fetched or the list is empty,
            // so any caller creating this popup must handle that exception.
            if (!DataAPI.GetSubscriptionInfo(out subscriptionInfos, ContentDefine.SubscriptionListType.BuyContentGroup_PopUp)
                || subscriptionInfos.Count == 0)
            {
                throw new Exception("SubscriptionInfo is null");
            }

            Title = Message.Title;
            // Only the first message and the first two ButtonInfo entries are read; a message with
            // fewer than two buttons fails here on the index.
            Contents = Message.MessageList[0];
            // EventTypeString is the userdata later matched in OnPopupButtonPressed against
            // "login", "membership" and "close".
            ListButtons = new List<PopupButton>() { new PopupButton(Message.ButtonInfo[0].Title, OnPopupButtonPressed, Message.ButtonInfo[0].EventTypeString),
                                                    new PopupButton(Message.ButtonInfo[1].Title, OnPopupButtonPressed, Message.ButtonInfo[1].EventTypeString), };
            FocusButtonIndex = 0;
            PopupType = PopupType.FreeTrial;
            CustomAreaData = new CustomArea()
            {
                ItemList = subscriptionInfos.ToList<object>(),
            };
        }

        private void OnPopupButtonPressed(string userdata)
        {
            ArtLog.E.Invoke("userdata : " + userdata);
            // The click KPI is sent for every press, before the switch, including close and
            // unrecognised values.
            SendSelectNoticePopUpClickKPI();

            switch (userdata)
            {
                case "login":
                    ArtLog.E.Invoke("login ButtonPressed");
                    UIUtil.CheckServicePrepareStatusAndShowErrorPopup(out bool isShowErrorPopup);
                    if (isShowErrorPopup)
                    {
                        ArtLog.E.Invoke("Can not launch SSO");
                        // This return skips the teardown at the end of the method, so this popup
                        // is left in place alongside the error popup.
                        return;
                    }

                    ExApplicationControl.LaunchSSOLogin();
                    break;

                case "membership":
                    ArtLog.E.Invoke("membership ButtonPressed");
                    // When no membership category is available, no view is created, but the popup
                    // is still closed below.
                    if (DataAPI.GetMembershipCategory(out Category ArtSubscriptionCategoryData))
                    {
                        ArtLog.I.Invoke("Move to membership page");
                        ViewControl.Instance.CreateView(new MembershipViewInfo(ViewTypes.Membership, ArtSubscriptionCategoryData, null, null));
                    }
                    break;

                case "close":
                    ArtLog.E.Invoke("close ButtonPressed");
                    break;

                default:
                    break;
            };

            // Reached for every case except a login that the service status check blocks.
            ViewControl.Instance.DestroyViewByViewType(ViewTypes.Popup);
            FocusControl.Instance.SetFocusToTopView();
        }

        void SendSelectNoticePopUpClickKPI()
        {
            KPILog.Instance.EV029_SELECT_NOTICE_POP_UP_CLICK.SendKPILog(KPIServiceType.All);
        }
    }

    public class AccountSignInPopup : Popup
    {
        public AccountSignInPopup()
        {
            Title = TextResourceHelper.GetText(TextTypes.Account);
            Contents = TextResourceHelper.GetText(TextTypes.AccountSignIn);

            ListButtons = new List<PopupButton>() { new PopupButton(TextResourceHelper.GetText(TextTypes.SignIn), OnPopupSigninButtonPressed),
                                                    new PopupButton(TextResourceHelper.GetText(TextTypes.Cancel), OnPopupCancelButtonPressed) };
            FocusButtonIndex = 0;
            PopupType = PopupType.CustomBasic;

            ExitHandler = OnExitHandler;
        }

        private void OnPopupSigninButtonPressed(string userdata)
        {
            ArtLog.E.Invoke("OnPopupSigninButtonPressed");
            // The popup is closed and focus restored before the launch, so a failed SSO launch
            // only logs.
            ViewControl.Instance.DestroyViewByViewType(ViewTypes.Popup);
            FocusControl.Instance.SetFocusToTopView();

            if (!ExApplicationControl.LaunchSSOLogin())
            {
                ArtLog.E.Invoke("Fail to Launch SSO");
                return;
            }
        }
    }
}
