using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.System;
using Tizen.Applications;

namespace Tizen.Tv.App.FirstScreen.Hotel.PopupPackage.Common
{
    /// <summary>
    /// Base for popups with custom content in one of four standard sizes. The popup is centred in
    /// the window and raises PopupWindowClosing for a chosen button or for the back, exit or return
    /// key.
    /// </summary>
    public abstract class PopupWindow : FluxView
    {
        public delegate void PopupWindowClosingEventHandler(ButtonType btnType);

        public event PopupWindowClosingEventHandler PopupWindowClosing;

        private class PopupSize
        {
            public int PopupHeight { get; set; }

            public int PopupWidth { get; set; }

            public int ContentHeight { get; set; }

            public int ContentWidth { get; set; }
        }

        //The key stands for popup id(default : P_PopupBasicBottom_01)
        private static readonly Dictionary<string, PopupSize> UX_PRINCIPLE_POPUP_STYLE =
            new Dictionary<string, PopupSize>() {
                { "P_PopupBasicBottom_01", new PopupSize() {
                        PopupHeight = 103,
                        PopupWidth = 114,
                        ContentHeight = 77,
                        ContentWidth = 105
                    }
                },
                { "P_PopupBasicRight_01", new PopupSize() {
                        PopupHeight = 88,
                        PopupWidth = 151,
                        ContentHeight = 50,
                        ContentWidth = 70
                    }
                },
                { "P_PopupLargeBottom_01", new PopupSize() {
                        PopupHeight = 121,
                        PopupWidth = 192,
                        ContentHeight = 92,
                        ContentWidth = 180
                    }
                },
                { "P_PopupLargeRight_01", new PopupSize() {
                        PopupHeight = 90,
                        PopupWidth = 170,
                        ContentHeight = 79,
                        ContentWidth = 117
                    }
                },
            };

        private readonly PopupSize popupSize;
        private PopupBottom popupCtr;
        private readonly MessageBoxButton popupButton;

        /// <summary>
        /// View that derived class can add any view to contentview
        /// </summary>
        protected FluxView ContentView { get; set; }

        /// <summary>
        /// Create a new instance of PopupWindow.
        /// The Constructor of the derived class needs to call the CreateContentArea method to create a view that can write the content of popup.
        /// </summary>
        /// <param name="strPopupStyle">specify popup style used</param>
        /// <param name="strPopupTitle">text to be displayed as popup title</param>
        /// <param name="msgBoxType">specify button config of popup</param>
        /// <param name="lstButtonText">button text to be displayed on popup button</param>
        public PopupWindow(string strPopupStyle, string strPopupTitle, MessageBoxButton msgBoxType, List<string> lstButtonText)
        {
            // An unknown style falls back to the basic bottom size, so the size lookup below never
            // throws.
            if (!UX_PRINCIPLE_POPUP_STYLE.ContainsKey(strPopupStyle))
            {
                strPopupStyle = "P_PopupBasicBottom_01";
            }
            popupSize = UX_PRINCIPLE_POPUP_STYLE[strPopupStyle];
            popupButton = msgBoxType;

            CreatePopup(strPopupStyle, strPopupTitle);
            CreateButton(lstButtonText);
            AddedToWindow += OnAddedToWindow;
        }

        /// <summary>
        /// The content area is built only once the popup is in a window. Dispose skips the content
        /// area if this never ran.
        /// </summary>
        private void OnAddedToWindow(object sender, EventArgs e)
        {
            CreateContentArea();
            HotelExtensions.FocusToSelf(popupCtr);
        }

        /// <summary>
        /// Create popup
        /// </summary>
        /// <param name="strPopupStyle">popup id(ex.P_PopupBasicBottom_01)</param>
        /// <param name="strPopupTitle">text to be displayed as popup title</param>
        private void CreatePopup(string strPopupStyle, string strPopupTitle)
        {
            Logger.Debug("PopupWindow.CreatePopup Pressed Popup Style: " + strPopupStyle + " Popup Title: " + strPopupTitle);
            popupCtr = new PopupBottom(strPopupStyle)
            {
                Focusable = true,
                TitleText = strPopupTitle,
                PositionUsesPivotPoint = true,
                ParentOrigin = Tizen.NUI.Position.ParentOriginTopLeft,
                PivotPoint = Tizen.NUI.Position.ParentOriginTopLeft,
                UnitSize = new UnitSize(popupSize.PopupWidth, popupSize.PopupHeight),
                UnitPosition = new UnitPosition((Window.Instance.Size.Width / 8 - popupSize.PopupWidth) / 2, (Window.Instance.Size.Height / 8 - popupSize.PopupHeight) / 2)
            };

            Add(popupCtr);
            // Whenever this view gains focus, focus is sent to the popup's first button.
            FocusGained += (object sender, EventArgs args) =>
            {
                popupCtr.FocusedButtonIndex = 0;
                HotelExtensions.FocusToSelf(popupCtr);
            };

            // The title is restyled only if the style provides a "Title" text box.
            var titleTextBox = popupCtr.GetElement("Title") as TextBox;
            if (titleTextBox != null)
            {
                titleTextBox.ThemeColor["TextColor"].ColorChip = "CC_Basic180";
                titleTextBox.PointSize = Constant.T52;
                titleTextBox.TextWeight = "QuavilorOneUI_400";
                titleTextBox.UnitMargin = new Extents(0, 0, 1, 0);
            }
        }

        /// <summary>
        /// Create button
        /// </summary>
        /// <param name="lstButtonText">button text to be displayed on popup button</param>
        private void CreateButton(List<string> lstButtonText)
        {
            popupCtr.ButtonCount = lstButtonText.Count;
            for (int i = 0; i < lstButtonText.Count; i++)
            {
                popupCtr.SetButtonText(i, lstButtonText[i]);
            }

            popupCtr.ButtonEvent += OnStateChangeEvent;
            popupCtr.KeyEvent += OnKeyPressed;
        }

        private bool OnKeyPressed(object source, KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                Logger.Debug("PopupWindow.OnKeyEvent Pressed Key: " + e.Key.KeyPressedName);

                // Back, exit and return all close the popup as Cancel, and the key is consumed.
                // Other keys and key releases pass through.
                if (e.Key.KeyPressedName.Equals("XF86Exit") || e.Key.KeyPressedName.Equals("XF86Back") || e.Key.KeyPressedName.Equals("Return"))
                {
                    PopupWindowClosing?.Invoke(ButtonType.Cancel);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// callback for button event
        /// </summary>
        /// <param name="sender">button event sender</param>
        /// <param name="e">event type and index of selected button</param>
        private void OnStateChangeEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            Logger.Debug($"OnStateChangeEvent.EventType: {e.EventType} FocusedButtonIndex: {e.ButtonIndex}");
            // As in the message box, only a selected button reports a choice.
            if (e.EventType.Equals(PopupBase.EventTypes.Selected))
            {
                PopupWindowClosing?.Invoke(HotelPopupUtil.GetButtonType(popupButton, e.ButtonIndex));
            }
        }

        /// <summary>
        /// Create an area for content, layouting process is executed in CreatePopup method so don't need to append 'View.UpdateLayout()' method.
        /// </summary>
        protected virtual void CreateContentArea()
        {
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
            AddedToWindow -= OnAddedToWindow;
            // ContentView exists only when the popup was added to a window.
            // Each view is detached from its parent before disposal, content first, then the
            // popup. Events are unsubscribed so no late callback reaches a disposed control.
            if (ContentView != null)
            {
                ContentView.GetParent()?.Remove(ContentView);
                ContentView.Dispose();
                ContentView = null;
            }
            popupCtr.KeyEvent -= OnKeyPressed;
            popupCtr.ButtonEvent -= OnStateChangeEvent;
            popupCtr.GetParent()?.Remove(popupCtr);
            popupCtr.Dispose();
            popupCtr = null;
            base.Dispose(type);
        }
    }
}
