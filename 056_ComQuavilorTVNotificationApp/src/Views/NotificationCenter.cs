/*
 * Runs the notification centre as a view: OnCreate builds a column at the right edge of the window
 * and fills it from NotificationDataProvider. Every add, update or delete rebuilds the whole item
 * list through RefreshItems, which keeps the focus inside the list when it was there. Selecting an
 * item runs the notification's click action and then deletes it through
 * NotificationDataController. AppStatus is set to Center on create and on focus, and is reset on
 * destroy only when no more than one view is counted.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.Applications.NotificationEventListener;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using NotificationAppTextResources;
using Com.Quavilor.TV.NotificationApp.Models;

namespace Com.Quavilor.TV.NotificationApp.Views
{
    /// <summary>
    /// The notification centre: the listed notifications, newest first, with Delete all and
    /// Settings. Selecting a notification runs its action and deletes it; Exit and Back close the
    /// centre. It follows notifications added, updated and deleted while it is open.
    /// </summary>
    internal class NotificationCenter : NotificationView
    {
        private Layout centerLayout;
        private Layout itemLayout;
        private ButtonBasicText deleteAllButton;
        private ButtonBasicText settingButton;
        /// <summary>
        /// Holds one button per listed notification, in the same order as they are shown.
        /// RefreshItems replaces it completely.
        /// </summary>
        private readonly List<ButtonBasicText> items = new List<ButtonBasicText>();

        public NotificationCenter() : base("Center", 0, true)
        {
        }

        public override View GetUIView()
        {
            return centerLayout;
        }

        protected override void OnCreate()
        {
            AppStatus.CurrentStatus = AppStatus.StatusValue.Center;
            Window.Instance.SetAcceptFocus(true);
            ViewManager.Instance.RegisterUsedKeys();

            // At the right edge of the window.
            centerLayout = new Layout(LayoutTypes.Vertical) { Name = "NotificationCenter", UnitSize = new UnitSize(64, 135), UnitPosition = new UnitPosition(240 - 64, 0) };
            centerLayout.LayoutParam.ItemGap = 1;
            centerLayout.LayoutParam.Padding = new Padding() { All = 2 };

            var title = new TextBox { Name = "CenterTitle", UnitSize = new UnitSize(60, 6), PointSize = Constant.T40, Text = Resources.TV_SID_CMS_NOTIFICATION };
            var buttonRow = new Layout(LayoutTypes.Horizontal) { Name = "CenterButtons", UnitSize = new UnitSize(60, 5) };
            buttonRow.LayoutParam.ItemGap = 1;
            deleteAllButton = new ButtonBasicText("C_ButtonBasicText_01", "DeleteAllButton") { UnitSize = new UnitSize(29, 5), Text = Resources.COM_SID_DELETE_ALL };
            deleteAllButton.Execute += (s, e) => DeleteAll();
            settingButton = new ButtonBasicText("C_ButtonBasicText_01", "SettingButton") { UnitSize = new UnitSize(29, 5), Text = Resources.COM_SID_SETTINGS };
            settingButton.Execute += (s, e) => NotificationApp.Instance.ShowSettingPopup(null);
            buttonRow.Add(deleteAllButton);
            buttonRow.Add(settingButton);
            itemLayout = new Layout(LayoutTypes.Vertical) { Name = "CenterItems", UnitSize = new UnitSize(60, 110) };
            itemLayout.LayoutParam.ItemGap = 1;

            centerLayout.Add(title);
            centerLayout.Add(buttonRow);
            centerLayout.Add(itemLayout);
            NotificationApp.Instance.RootView.Add(centerLayout);

            // Items are filled before the root layout is updated, so the first layout pass already
            // includes them.
            RefreshItems();
            NotificationApp.Instance.RootView.UpdateLayout();
            AppStatus.IsFirstEnterIntoNotificationCenter = false;
            SetFocus();
        }

        protected override void OnDestroy(object hint)
        {
            // Only the list is emptied here. The buttons go with centerLayout when it is
            // unparented and disposed.
            items.Clear();
            centerLayout.UnparentAndDispose();
            centerLayout = null;
            // With more than one view still counted, AppStatus is left as it is.
            if (ViewManager.Instance.ViewCount <= 1)
            {
                AppStatus.CurrentStatus = AppStatus.StatusValue.None;
            }
        }

        protected override void OnFocusGained()
        {
            AppStatus.CurrentStatus = AppStatus.StatusValue.Center;
            // With no items, the focus goes to Delete all, so something in the centre always takes
            // focus.
            View first = items.Count > 0 ? items[0] : deleteAllButton;
            FocusManager.Instance.SetCurrentFocusView(first);
        }

        protected override void OnUpdate()
        {
            RefreshItems();
        }

        /// <summary>
        /// Added, updated and deleted notifications all lead to a full rebuild, and the event
        /// arguments are not used.
        /// </summary>
        public override void OnNotificationAdded(NotificationInfo info)
        {
            RefreshItems();
        }

        public override void OnNotificationUpdated(NotificationInfo info)
        {
            RefreshItems();
        }

        public override void OnNotificationDeleted(int uid)
        {
            RefreshItems();
        }

        public override void OnExitKeyReceived(string key)
        {
            Destroy(null);
            // The count is read after Destroy. Only when no view is left does the app ask
            // AppStatus to exit.
            if (ViewManager.Instance.ViewCount == 0)
            {
                AppStatus.TryExitAfter(3);
            }
        }

        private void RefreshItems()
        {
            if (itemLayout == null)
            {
                return;
            }
            // This is read before the buttons are disposed, while the focused view is still one of
            // them. If the focus is elsewhere or not on a ButtonBasicText, the cast gives null and
            // the check is false.
            bool hadFocus = items.Contains(FocusManager.Instance.GetCurrentFocusView() as ButtonBasicText);
            foreach (var item in items)
            {
                item.UnparentAndDispose();
            }
            items.Clear();

            // The provider's list is copied before Reverse, so its own order is left untouched.
            // The centre shows the provider's last entry at the top.
            var list = new List<NotificationInfo>(NotificationDataProvider.Notifications);
            list.Reverse();
            foreach (var info in list)
            {
                // Such notifications stay with the provider but get no item here.
                if (info.IsDisabledShowInCenter)
                {
                    continue;
                }
                var item = new ButtonBasicText("C_ButtonBasicText_01", "CenterItem" + info.UniqueId)
                {
                    UnitSize = new UnitSize(60, 8),
                    Text = info.TitleText.SetValidText() + " : " + info.DescriptionText.SetValidText(),
                };
                // Each item's handler captures its own info, because a foreach variable is new for
                // each iteration.
                item.Execute += (s, e) => OnItemSelected(info);
                itemLayout.Add(item);
                items.Add(item);
            }
            itemLayout.UpdateLayout();
            // The focus is set again only when an item had it and this view is current, so a
            // rebuild while another view is on top does not pull the focus back.
            if (hadFocus && ViewManager.Instance.Current == this)
            {
                SetFocus();
            }
        }

        private void OnItemSelected(NotificationInfo info)
        {
            // The click action runs first, then the delete event is sent, and only then is the
            // notification removed by app id and unique id.
            NotificationApp.Instance.PerformNotificationClickAction(info);
            NotificationDataController.Instance.SendEvent(info, UserEventType.DeleteNotification);
            NotificationDataController.Instance.Delete(info.AppID, info.UniqueId);
        }

        private void DeleteAll()
        {
            // Delete events for all notifications are sent before the single DeleteAll call.
            NotificationDataController.Instance.SendDeleteEventToAll();
            NotificationDataController.Instance.DeleteAll();
        }
    }
}
