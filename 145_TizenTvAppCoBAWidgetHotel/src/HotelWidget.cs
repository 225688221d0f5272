/*
 * Registers a command with the service manager and, when that command arrives, opens a popup for
 * choosing the UI language. HotelWidget does the registration in Load and routes matching commands
 * to LanguageView.Show. LanguageView.Show keeps the new view in a static field and registers it
 * with BPIFactory. The view's constructor fills a list with the supported system languages and
 * preselects the configured locale. Clicking a row writes that locale to config and calls
 * VisibleChange to hide the popup, while OnHide leads to Hide, which unregisters the view and
 * disposes it, detaching handlers and removing views from the default layer.
 */
using System.Collections.Generic;
using System;
namespace Tizen.Tv.App.CoBA.Widget.Hotel
{
    using Tizen.TV.FLUX;
    using Tizen.TV.FLUX.Component;
    using Tizen.TV.Service.CoBA.BPI;
    using Tizen.TV.Service.CoBA.Common;
    using Tizen.TV.Service.CoBA.Core;
    using Tizen.NUI.BaseComponents;
    using ResourceHotel = Tizen.Tv.App.CoBA.Components.Hotel.ResourceHotel;

    /// <summary>
    /// Handles the language-popup command; the handle returned at registration is kept so the
    /// finalizer can unregister it.
    /// </summary>
    public class HotelWidget : Singleton<HotelWidget>, IHandleService
    {
        /// <summary>
        /// Set by Load from RegisterCommand; until Load runs it is null, and the finalizer passes
        /// whatever value it holds to UnregisterCommand.
        /// </summary>
        private object commandEditSourcePopup = null;
        private static readonly string LAUNCH_LANGUAGE_POPUP = "launch_language_popup";

        public HotelWidget()
        {
        }

        ~HotelWidget()
        {
            FSLogger.DebugC(" ");

            ServiceManager serviceManager = ServiceManager.GetInstance();
            serviceManager.UnregisterCommand(commandEditSourcePopup);
        }

        public void Load()
        {
            FSLogger.DebugC(" ");
            ServiceManager serviceManager = ServiceManager.GetInstance();
            // Registers this object as the handler for the command, so the service manager routes
            // it to OnCommand.
            commandEditSourcePopup = serviceManager.RegisterCommand(LAUNCH_LANGUAGE_POPUP, "", this);
        }

        public void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback)
        {
           
            FSLogger.InfoC("Command : %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, command);

            // Requires the whole command to match the constant under the invariant culture with no
            // compare options; any other command is only logged as unknown.
            if (string.Compare(command, LAUNCH_LANGUAGE_POPUP, global::System.Globalization.CultureInfo.InvariantCulture, global::System.Globalization.CompareOptions.None) == 0)
            {
                // A new LanguageView is built on each matching command.
                LanguageView.Show();
            }
            else
            {
                FSLogger.ErrorC("Unknown Command:%s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, command);
            }
        }
    }

    public class LanguageView : ExternalWidget
    {
        private static readonly int PopupWidth = 155;
        private static readonly int PopupHeight = 88;

        private static readonly int ContentWidth = 70;
        private static readonly int ContentHeight = 70;

        private PopupRight popup = null;
        private RootLayout languagePopupLayout = null;
        private ListOption deviceList = null;

        /// <summary>
        /// Holds the view most recently created by Show; Hide disposes it and Dispose sets it back
        /// to null.
        /// </summary>
        private static LanguageView instance = null;

        /// <summary>
        /// Row index of the configured language, later of the clicked one; stays 0 if no locale
        /// matches, so the first row is preselected.
        /// </summary>
        private int curSelectedIndex = 0;
        /// <summary>
        /// Last focused row, reported by list Update events and restored whenever the list regains
        /// focus.
        /// </summary>
        private int curFocusedIndex = 0;

        /// <summary>
        /// One entry per list row in the same order, so a row index from the list can index this
        /// list directly.
        /// </summary>
        readonly List<LanguageDataItem> lstLanguages;

        public static void Show()
        {
            FSLogger.DebugC("Language Setup Show called");

            // Replaces the stored reference with a new view whose constructor builds the whole UI.
            instance = new LanguageView();

            BPIFactory.GetInstance().RegisterWidget(instance);
        }

        public static void Hide()
        {
            FSLogger.DebugC("Language Setup Hide called");
            BPIFactory.GetInstance().UnregisterWidget(instance);
            // The null-conditional skips Dispose when no view is stored, for example after Dispose
            // has already cleared it.
            instance?.Dispose();
        }

        private LanguageView() : base()
        {
            lstLanguages = new List<LanguageDataItem>();

            // CreatePopup must run first because CreateContents adds the list into the popup, and
            // SetMoveFocusPolicy links focus between the two.
            CreatePopup();
            CreateContents();
            SetMoveFocusPolicy();

            // Focus starts on the list, then the widget is shown with a half dim behind it.
            NUI.FocusManager.Instance.SetCurrentFocusView(deviceList);
            BPIFactory.GetInstance().VisibleChange(true, true, DimType.DimHalf);
        }

        private void CreatePopup()
        {
            languagePopupLayout = new RootLayout(NUI.Window.Instance.GetDefaultLayer());
            // Centered popup sized by the unit-size constants, with a single button labeled Close.
            popup = new PopupRight("P_PopupBasicRight_01")
            {
                Focusable = true,
                TitleText = ResourceHotel.Text(ResourceHotel.TextType.LanText),
                UnitSize = new UnitSize(PopupWidth, PopupHeight),
                PositionUsesPivotPoint = true,
                ParentOrigin = NUI.ParentOrigin.Center,
                PivotPoint = NUI.PivotPoint.Center,
                ButtonCount = 1,
            };
            popup.SetButtonText(0, Components.Hotel.ResourceSetting.Text(Components.Hotel.ResourceSetting.TextType.Close));
            languagePopupLayout.Add(popup);

            // Both the button click and Back or Return keys hide the popup through VisibleChange.
            popup.ButtonEvent += (OnStateChangeEvent);
            popup.KeyEvent += KeyPressedHandlerForPopup;
            FSLogger.Debug("Popup Created");
        }

        private unsafe void CreateContents()
        {
            deviceList = new ListOption("P_ListOption_02")
            {
                PositionUsesPivotPoint = true,
                ParentOrigin = NUI.ParentOrigin.TopLeft,
                PivotPoint = NUI.PivotPoint.TopLeft,
                UnitSize = new UnitSize(ContentWidth, ContentHeight),
                ItemHeight = 10,
                RowGap = 0,
                Focusable = true
            };

            global::System.Int32 i;
            string curLanguageLocale;
            // Supported languages come as an integer array; each value is cast to the system
            // language enum to look up its name and locale.
            TV.System.Config.system_info_value_array lanlist = TV.System.Config.system_info.GetIntArray(TV.System.Config.SystemInfoKeye.SYSTEM_INFO_KEY_SYSTEM_SUPPORT_LANGUAGE_LIST);
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.ST_KEY_LANGUAGE, out curLanguageLocale);

            for (i = 0; i < lanlist.value_num; i++)
            {
                string name, locale;
                Components.Setting.LanguageUtil.GetLanguageNameFromSystemInfoLanguage((TV.System.Config.SystemInfoLanguageE)lanlist.values[i], out name);
                Components.Setting.LanguageUtil.GetLanguageLocaleFromSystemInfoLanguage((TV.System.Config.SystemInfoLanguageE)lanlist.values[i], out locale);
                // A language with a blank name but a non-blank locale shows its locale string as
                // the row text.
                if (string.IsNullOrWhiteSpace(name) && !string.IsNullOrWhiteSpace(locale))
                {
                    name = locale;
                }
                lstLanguages.Add(new LanguageDataItem()
                {
                    Name = name,
                    Locale = locale
                });

                // One item is added per loop pass, so i equals the row index; if several entries
                // match, the last one wins.
                if (locale.Equals(curLanguageLocale))
                {
                    curSelectedIndex = i;
                }
            }

            List<ListOption.ItemData> list = new List<ListOption.ItemData>();
            foreach (LanguageDataItem item in lstLanguages)
            {
                ListOption.ItemData dataItem = new ListOption.ItemData
                {
                    MainText = item.Name
                };
                list.Add(dataItem);
            }
            // Rows are added and laid out before focus and selection are set to the configured
            // language row.
            deviceList.AddData(list);
            deviceList.UpdateLayout();
            deviceList.SetFocusTo(curSelectedIndex);
            deviceList.SelectItemIndex = curSelectedIndex;
            curFocusedIndex = curSelectedIndex;

            deviceList.FocusGained += ListViewFocusGained;
            deviceList.ListEvent += ListEventHandler;

            /// List Item click event Handler
            deviceList.ItemClickEvent += OnItemClickEvent;
            popup.AddToCustom(deviceList);
        }

        private void OnStateChangeEvent(object source, PopupBase.ButtonEventArgs e)
        {
            FSLogger.Debug($"OnStateChangeEvent.EventType: {e.EventType} FocusedButtonIndex: {e.ButtonIndex}");
            // Only clicks are handled; other button event types do nothing.
            switch (e.EventType)
            {
                case PopupBase.EventTypes.Click:
                    BPIFactory.GetInstance().VisibleChange(false, true, DimType.DimNone, false);
                    break;
            }
        }

        bool KeyPressedHandlerForPopup(object source, NUI.BaseComponents.View.KeyEventArgs e)
        {
            // Only key-down events act; Back and Return hide the popup and return true to consume
            // the key.
            if (e.Key.State == NUI.Key.StateType.Down)
            {
                FSLogger.Error("KeyPressedHandlerForPopup.KeyPressedName: " + e.Key.KeyPressedName);
                switch (e.Key.KeyPressedName)
                {
                    case "XF86Back":
                    case "Return":
                        BPIFactory.GetInstance().VisibleChange(false, true, DimType.DimNone, false);
                        return true;//cosume the event
                    case "Up":
                        // Up moves focus from the popup itself to the list, but returns false so
                        // the key still propagates.
                        if (NUI.FocusManager.Instance.GetCurrentFocusView() == popup)
                        {
                            NUI.FocusManager.Instance.SetCurrentFocusView(deviceList);
                        }
                        return false;
                }
            }
            return false;
        }
        void ListViewFocusGained(object sender, EventArgs e)
        {
            // Without this the list would not return to the row the user last focused when focus
            // comes back from the popup.
            deviceList.SetFocusTo(curFocusedIndex);
        }

        private void ListEventHandler(object source, ListBase.ListEventArgs e)
        {
            FSLogger.Error($"ListEventHandler.EventType: {e.EventType}");
            if (e.EventType == ListBase.ListEventType.Update)
            {
                FSLogger.Info($"ListEventHandler e.param[3] : {e.param[3]}");
                // The reported index is kept only if it lies between 0 and ChildCount - 1; with a
                // ChildCount of 5, values 0 to 4 are kept and 5 is ignored.
                if (e.param[3] >= 0 && e.param[3] <= deviceList.ChildCount - 1)
                {
                    curFocusedIndex = e.param[3];
                }
            }
        }

        private void OnItemClickEvent(object sender, ListBase.ItemClickEventArgs e)
        {
            curSelectedIndex = e.ItemIndex;
            deviceList.SelectItemIndex = e.ItemIndex;
            deviceList.UpdateLayout();
            // The entry is looked up by the list's selected index, which was just set to the
            // clicked row.
            LanguageDataItem selectedData = lstLanguages[deviceList.SelectItemIndex];
            FSLogger.Debug("selectedData.Locale: " + selectedData.Locale);
            // The popup hides only if the locale is non-blank and SetConfigStr reports success;
            // otherwise it stays open and the failure is logged.
            if (!string.IsNullOrWhiteSpace(selectedData.Locale)
                && FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.ST_KEY_LANGUAGE, selectedData.Locale))
            {
                BPIFactory.GetInstance().VisibleChange(false, true, DimType.DimNone, false);
            }
            else
            {
                FSLogger.Error($"Failed to set Language");
            }
        }

        private void SetMoveFocusPolicy()
        {
            if(deviceList == null)
            {
                return;
            }
            // Both enums are cast to int so values of the two types can be compared; in
            // right-to-left layouts the popup sits to the left of the list.
            if ((int)SystemProperty.Instance.UIDirection == (int)UIDirection.RightToLeft)
            {
                deviceList.LeftFocusableView = popup;
                popup.RightFocusableView = deviceList;
            }
            else
            {
                // Links are set in both directions so left and right keys move between the list
                // and the popup.
                deviceList.RightFocusableView = popup;
                popup.LeftFocusableView = deviceList;
            }
        }

        /// <summary>
        /// Tears down in order: the list is removed from the popup and unsubscribed first, then the
        /// popup is unparented, then the layout is removed from the default layer, and finally the
        /// static reference is cleared.
        /// </summary>
        private void Dispose()
        {
            FSLogger.Debug("LanguageView Dispose called");

            if (deviceList != null)
            {
                FSLogger.Debug("Disposing deviceList");
                popup.Remove(deviceList);
                deviceList.FocusGained -= ListViewFocusGained;
                deviceList.ListEvent -= ListEventHandler;
                deviceList.ItemClickEvent -= OnItemClickEvent;
                deviceList.Dispose();
                deviceList = null;
            }

            // The condition relies on the popup's type converting to bool.
            if (popup)
            {
                FSLogger.Debug("Disposing popup");
                popup.ButtonEvent -= OnStateChangeEvent;
                popup.KeyEvent -= KeyPressedHandlerForPopup;
                popup.Unparent();
                popup.Dispose();
                popup = null;
            }

            if (languagePopupLayout)
            {
                FSLogger.Debug("Disposing languagePopupLayout");
                NUI.Window.Instance.GetDefaultLayer().Remove(languagePopupLayout);
                languagePopupLayout.Dispose();
                languagePopupLayout = null;
            }

            instance = null;
        }

        public void OnShow()
        {
            FSLogger.Debug("");
        }

        public void OnHide()
        {
            FSLogger.Debug("");
            // Hiding the widget disposes the stored view through Hide.
            Hide();
        }
    }

    /// <summary>
    /// Pairs the display name shown in a row with the locale written to config when that row is
    /// clicked.
    /// </summary>
    class LanguageDataItem
    {
        public string Name { get; set; }
        public string Locale { get; set; }
    }
}
