/*
 * Runs the notification settings popup: OnCreate builds one button for each entry in
 * NotificationSetting.Services and keeps each service paired with its button in lines. Pressing a
 * button flips that service through NotificationSetting and relabels the button. On focus, the
 * popup looks up the focusTo id among the lines and falls back to the first line. AppStatus
 * follows the same create, focus and destroy rules as the centre.
 */
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using NotificationAppTextResources;
using Com.Quavilor.TV.NotificationApp.Models;

namespace Com.Quavilor.TV.NotificationApp.Views
{
    /// <summary>
    /// The settings popup: one line a sender with its on/off state; selecting it switches it.
    /// It opens with the focus on the sender it is asked to focus (else the first). Exit and
    /// Back close it.
    /// </summary>
    internal class NotificationSettingPopup : NotificationView
    {
        /// <summary>
        /// Compared with service_id when the popup gains focus. An id that matches no service leads
        /// to the first line.
        /// </summary>
        private readonly string focusTo;
        private Layout popupLayout;
        /// <summary>
        /// Pairs each service with its button in list order, so focus lookup and relabelling need
        /// no search by name.
        /// </summary>
        private readonly List<(ServiceInfo service, ButtonBasicText button)> lines = new List<(ServiceInfo, ButtonBasicText)>();

        public NotificationSettingPopup(string focusTo) : base("Setting", 0, true)
        {
            this.focusTo = focusTo;
        }

        public override View GetUIView()
        {
            return popupLayout;
        }

        protected override void OnCreate()
        {
            AppStatus.CurrentStatus = AppStatus.StatusValue.Setting;
            Window.Instance.SetAcceptFocus(true);
            ViewManager.Instance.RegisterUsedKeys();

            // In the middle of the window.
            popupLayout = new Layout(LayoutTypes.Vertical) { Name = "NotificationSetting", UnitSize = new UnitSize(80, 60), UnitPosition = new UnitPosition((240 - 80) / 2, (135 - 60) / 2) };
            popupLayout.LayoutParam.ItemGap = 1;
            popupLayout.LayoutParam.Padding = new Padding() { All = 2 };
            popupLayout.Add(new TextBox { Name = "SettingTitle", UnitSize = new UnitSize(76, 6), PointSize = Constant.T40, Text = Resources.TV_SID_CMS_NOTIFICATION });

            foreach (var service in NotificationSetting.Services)
            {
                var button = new ButtonBasicText("C_ButtonBasicText_01", "Service_" + service.service_id) { UnitSize = new UnitSize(76, 5) };
                var line = (service, button);
                // line is a local copy made for each service, so each handler toggles its own
                // service and button.
                button.Execute += (s, e) => Toggle(line.service, line.button);
                popupLayout.Add(button);
                lines.Add(line);
                // Labels the button with its current state before the popup is shown.
                ShowState(service, button);
            }
            NotificationApp.Instance.RootView.Add(popupLayout);
            NotificationApp.Instance.RootView.UpdateLayout();
            SetFocus();
        }

        protected override void OnDestroy(object hint)
        {
            lines.Clear();
            popupLayout.UnparentAndDispose();
            popupLayout = null;
            // With more than one view still counted, AppStatus is left as it is.
            if (ViewManager.Instance.ViewCount <= 1)
            {
                AppStatus.CurrentStatus = AppStatus.StatusValue.None;
            }
        }

        protected override void OnFocusGained()
        {
            AppStatus.CurrentStatus = AppStatus.StatusValue.Setting;
            // FirstOrDefault on the tuple list returns a default tuple whose button is null when
            // nothing matches, which triggers the fallback. With no services at all, both lookups
            // give null and the focus is left unchanged.
            var target = lines.FirstOrDefault(l => l.service.service_id == focusTo).button ?? lines.FirstOrDefault().button;
            if (target != null)
            {
                FocusManager.Instance.SetCurrentFocusView(target);
            }
        }

        public override void OnExitKeyReceived(string key)
        {
            Destroy(null);
            if (ViewManager.Instance.ViewCount == 0)
            {
                AppStatus.TryExitAfter(3);
            }
        }

        private void Toggle(ServiceInfo service, ButtonBasicText button)
        {
            // The new state is the opposite of service.onoff at the moment of the press.
            NotificationSetting.SetServiceOn(service.service_id, !service.onoff);
            ShowState(service, button);
        }

        /// <summary>
        /// ShowState reads service.onoff again after SetServiceOn, so the label shows whatever
        /// state the service object holds at that point.
        /// </summary>
        private static void ShowState(ServiceInfo service, ButtonBasicText button)
        {
            button.Text = service.GetTranslatedName() + " : " + (service.onoff ? Resources.COM_SID_ON : Resources.COM_SID_OFF);
        }
    }
}
