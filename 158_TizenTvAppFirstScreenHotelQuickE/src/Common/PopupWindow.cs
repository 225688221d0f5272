/*
 * Base class for the quick editor's centred popups. The constructor picks the size set for the
 * style, builds a PopupBottom in the middle of the window with its title and buttons, and hooks
 * AddedToWindow; only when that fires does the derived class build its content and the popup take
 * the focus. Button selections and the Back, Exit and Return keys all end in the one
 * PopupWindowClosing event, whose handler decides what happens; the popup does not dispose itself
 * on an answer. Dispose unhooks every event before it releases the content view and then the popup
 * control.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.Tv.App.FirstScreen.Hotel.QuickEditorApp.Common
{
    /// <summary>
    /// A popup of one of the standard sizes, centred in the window, with a content view the
    /// derived class fills (CreateContentArea, run once the popup is on the window) and buttons
    /// below. PopupWindowClosing reports a chosen button, or Cancel for Back, Exit or Return on
    /// the buttons.
    /// </summary>
    public abstract class PopupWindow : FluxView
    {
        public delegate void PopupWindowClosingEventHandler(ButtonType btnType);

        public event PopupWindowClosingEventHandler PopupWindowClosing;

        /// <summary>
        /// Sizes in the units UnitSize takes: the whole popup, and the content view inside it.
        /// </summary>
        private class PopupSize
        {
            public int PopupHeight { get; set; }

            public int PopupWidth { get; set; }

            public int ContentHeight { get; set; }

            public int ContentWidth { get; set; }
        }

        // The key is the popup style (default: P_PopupBasicBottom_01).
        private static readonly Dictionary<string, PopupSize> UX_PRINCIPLE_POPUP_STYLE =
            new Dictionary<string, PopupSize>() {
                { "P_PopupBasicBottom_01", new PopupSize() { PopupHeight = 103, PopupWidth = 114, ContentHeight = 77, ContentWidth = 105 } },
                { "P_PopupBasicRight_01", new PopupSize() { PopupHeight = 88, PopupWidth = 151, ContentHeight = 50, ContentWidth = 70 } },
                { "P_PopupLargeBottom_01", new PopupSize() { PopupHeight = 121, PopupWidth = 192, ContentHeight = 92, ContentWidth = 180 } },
                { "P_PopupLargeRight_01", new PopupSize() { PopupHeight = 90, PopupWidth = 170, ContentHeight = 79, ContentWidth = 117 } },
            };

        private readonly PopupSize popupSize;
        private PopupBottom popupCtr;
        private readonly MessageBoxButton popupButton;

        /// <summary>The view the derived class adds its content to.</summary>
        protected FluxView ContentView { get; set; }

        public PopupWindow(string strPopupStyle, string strPopupTitle, MessageBoxButton msgBoxType, List<string> lstButtonText)
        {
            // An unknown style falls back to the basic bottom style, so the lookup below always
            // finds an entry.
            if (!UX_PRINCIPLE_POPUP_STYLE.ContainsKey(strPopupStyle))
            {
                strPopupStyle = "P_PopupBasicBottom_01";
            }
            popupSize = UX_PRINCIPLE_POPUP_STYLE[strPopupStyle];
            popupButton = msgBoxType;

            CreatePopup(strPopupStyle, strPopupTitle);
            CreateButton(lstButtonText);
            // The content is not built here, because a derived class's constructor has not run yet
            // while this base constructor runs.
            AddedToWindow += OnAddedToWindow;
        }

        private void OnAddedToWindow(object sender, EventArgs e)
        {
            CreateContentArea();
            // Skips setting the focus when the popup already holds it.
            if (FocusManager.Instance.GetCurrentFocusView() != popupCtr)
            {
                FocusManager.Instance.SetCurrentFocusView(popupCtr);
            }
        }

        private void CreatePopup(string strPopupStyle, string strPopupTitle)
        {
            Logger.Debug("PopupWindow.CreatePopup Popup Style: " + strPopupStyle + " Popup Title: " + strPopupTitle);
            // Top-left pivot and origin make UnitPosition the popup's corner, placed at half the
            // free space on each side once the window's size is divided by 8: on a 1920 by 1080
            // window with the basic bottom style, (240 - 114) / 2 = 63 and (135 - 103) / 2 = 16 in
            // integer division.
            popupCtr = new PopupBottom(strPopupStyle)
            {
                Focusable = true,
                TitleText = strPopupTitle,
                PositionUsesPivotPoint = true,
                ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft,
                PivotPoint = Tizen.NUI.PivotPoint.TopLeft,
                UnitSize = new UnitSize(popupSize.PopupWidth, popupSize.PopupHeight),
                UnitPosition = new UnitPosition((Window.Instance.Size.Width / 8 - popupSize.PopupWidth) / 2, (Window.Instance.Size.Height / 8 - popupSize.PopupHeight) / 2)
            };

            Add(popupCtr);
            // Whenever this view gains focus, the focus goes on to the popup.
            FocusGained += (object sender, EventArgs args) =>
            {
                // Each time the view regains the focus, the popup starts again on its first
                // button.
                popupCtr.FocusedButtonIndex = 0;
                if (FocusManager.Instance.GetCurrentFocusView() != popupCtr)
                {
                    FocusManager.Instance.SetCurrentFocusView(popupCtr);
                }
            };

            // When the style has no Title element that is a TextBox, the title keeps the style's
            // own look.
            var titleTextBox = popupCtr.GetElement("Title") as TextBox;
            if (titleTextBox != null)
            {
                titleTextBox.ThemeColor["TextColor"].ColorChip = "CC_Basic180";
                titleTextBox.PointSize = Constant.T52;
                titleTextBox.TextWeight = "QuavilorOneUI_400";
                titleTextBox.UnitMargin = new Extents(0, 0, 1, 0);
            }
        }

        private void CreateButton(List<string> lstButtonText)
        {
            popupCtr.ButtonCount = lstButtonText.Count;
            for (int i = 0; i < lstButtonText.Count; i++)
            {
                popupCtr.SetButtonText(i, lstButtonText[i]);
            }

            // Both handlers go on popupCtr rather than on this view, since the popup is what holds
            // the focus.
            popupCtr.ButtonEvent += OnStateChangeEvent;
            popupCtr.KeyEvent += OnKeyPressed;
        }

        private bool OnKeyPressed(object source, KeyEventArgs e)
        {
            // Only key-down counts, so one press raises Cancel once.
            if (e.Key.State == Key.StateType.Down)
            {
                Logger.Debug("PopupWindow.OnKeyEvent Pressed Key: " + e.Key.KeyPressedName);
                // Return is taken as Cancel together with Back and Exit, and returning true marks
                // the key as handled.
                if (e.Key.KeyPressedName.Equals("XF86Exit") || e.Key.KeyPressedName.Equals("XF86Back") || e.Key.KeyPressedName.Equals("Return"))
                {
                    PopupWindowClosing?.Invoke(ButtonType.Cancel);
                    return true;
                }
            }

            return false;
        }

        private void OnStateChangeEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            Logger.Debug($"OnStateChangeEvent.EventType: {e.EventType} FocusedButtonIndex: {e.ButtonIndex}");
            if (e.EventType.Equals(PopupBase.EventTypes.Selected))
            {
                PopupWindowClosing?.Invoke(QuickSettingUtil.GetButtonType(popupButton, e.ButtonIndex));
            }
        }

        /// <summary>Makes the content view, of the style's content size, in the popup's custom area.</summary>
        protected virtual void CreateContentArea()
        {
            // A new content view on each call; an override that calls this first can then add its
            // own views to ContentView.
            ContentView = new FluxView()
            {
                PositionUsesPivotPoint = true,
                ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft,
                PivotPoint = Tizen.NUI.PivotPoint.TopLeft,
                UnitSize = new UnitSize(popupSize.ContentWidth, popupSize.ContentHeight)
            };
            popupCtr.AddToCustom(ContentView);
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }
            // Events are unhooked before anything is released, so no handler runs on a
            // half-released popup.
            AddedToWindow -= OnAddedToWindow;
            if (ContentView != null)
            {
                // Taken off its parent, disposed, and cleared so a later read of ContentView sees
                // null.
                ContentView.GetParent()?.Remove(ContentView);
                ContentView.Dispose();
                ContentView = null;
            }
            popupCtr.KeyEvent -= OnKeyPressed;
            popupCtr.ButtonEvent -= OnStateChangeEvent;
            // The null-conditional skips Remove when the popup has no parent.
            popupCtr.GetParent()?.Remove(popupCtr);
            popupCtr.Dispose();
            popupCtr = null;
            base.Dispose(type);
        }
    }
}
