/*
 * Shows a large bottom popup that loads a URL into a web view, with a single Close button, and
 * lets Up/Down keys or a mouse wheel scroll the page. CreatePopupComponent builds the popup, a
 * custom area and the web view. The constructor then sets the title, loads the URL and adds the
 * popup to popupLayout. When the page finishes loading, OnPageLoadFinished sizes a vertical scroll
 * bar from the content height and, only if scrolling is needed, shows the bar and hooks key
 * scrolling. Scroll handlers move the web view by scrollDeltaYPixelSize per step and keep the
 * bar's CurrentValue in step. Back or Close either rebuilds the popup recorded in prevPopupStatus
 * or simply deactivates.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using MimeVex.STComponent.Popups.PNGuide;
using TextResources = SmartThingsAppResources.TextResources;
using ZenlaLix.Enum;

namespace MimeVex.STComponent.Popups
{
    internal class PNMoreDetailPopup : STPopupBase
    {
        #region Fields
        private PopupBottom moreDetailPopup = null;
        private Layout customArea = null;
        private WebView webView = null;
        private ScrollBar scrollBar = null;

        /// <summary>
        /// Snapshot of the popup that opened this one; ClosePopup uses it to rebuild that popup
        /// when this one closes.
        /// </summary>
        private PrevPopupStatus prevPopupStatus;
        /// <summary>
        /// Forwarded to the rebuilt STPoliciesPopup as its PoliciesPopupClosed handler, so the
        /// caller keeps receiving events after returning to it.
        /// </summary>
        public EventHandler<PNGuide.PNEventArgs> ParentEventAction { get; set; }
        public EventHandler SkipPNRequested { get; set; }

        /// <summary>
        /// Pixels scrolled per key or wheel step; it stays 50 until a page load replaces it with
        /// half the web view height.
        /// </summary>
        private int scrollDeltaYPixelSize = 50;      // 50px
        #endregion

        #region Constructor
        public PNMoreDetailPopup(View currentFocusedView, string title, string url, PrevPopupStatus prevPopupStatus = default(PrevPopupStatus)) :
            base(currentFocusedView)
        {
            this.prevPopupStatus = prevPopupStatus;

            // moreDetailPopup and webView are only assigned in CreatePopupComponent; these guards
            // skip the title and the URL load when they are still null here.
            if (moreDetailPopup != null)
            {
                moreDetailPopup.TitleText = title;
            }

            ZenlaLix.Common.Logger.Info("webview url : " + url);

            // Load failures are logged and swallowed so the popup is still added to the layout.
            try
            {
                webView?.LoadUrl(url);
            }
            catch(Exception e)
            {
                ZenlaLix.Common.Logger.Error("Message : " + e.Message);
                ZenlaLix.Common.Logger.Error("Stack : " + e.StackTrace);
            }

            popupLayout.Add(moreDetailPopup);
            popupLayout.UpdateLayout();
        }
        #endregion Constructor

        #region BaseMethods
        protected override void CreatePopupComponent()
        {
            // Builds the popup, its web view area and one Close button; OnCloseButton only reacts
            // to button index 0, so ButtonCount and that check must change together.
            moreDetailPopup = new PopupBottom("P_PopupLargeBottom_01")
            {
                Name = "moreDetailPNPopup",
                UnitSize = new UnitSize(121, 80),
            };

            CreateWebViewArea();

            // Create Button
            moreDetailPopup.ButtonCount = 1;
            moreDetailPopup.SetButtonText(0, TextResources.Resources.COM_SID_CLOSE);
            moreDetailPopup.ButtonEvent += OnCloseButton;

            // To control webview with key event.
            moreDetailPopup.KeyEvent += OnKeyEvent;
        }

        /// <summary>
        /// Closes on a Back key-down; returns false for every other key so it is not consumed here.
        /// </summary>
        private bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            Key.StateType state = e.Key.State;
            KeyCommand command = EnumExtension.GetKeyCommand(e.Key.KeyPressedName);

            // Allow key back event.
            if ((state == Key.StateType.Down) && (command == KeyCommand.Back))
            {
                ClosePopup();
                return true;
            }

            return false;
        }

        private void CreateWebViewArea()
        {
            // The width is fixed while the web view fills this area, so this area's size sets the
            // visible page height that scroll steps are computed from.
            customArea = new Layout(LayoutTypes.Type1)
            {
                Name = "PNDetailPopupCustomArea",
                UnitSize = new UnitSize(149, 60)
            };
            customArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.CFix;
            moreDetailPopup.AddToCustom(customArea);

            // Add Scroll area
            webView = new WebView
            {
                Name = "PNMoreDetailWebView",
                Focusable = false,
                MouseEventsEnabled = false,
                HeightResizePolicy = ResizePolicyType.FillToParent,
                WidthResizePolicy = ResizePolicyType.FillToParent
            };

            // To control webview with mouse wheel event.
            webView.WheelEvent += OnWheelEvent;
            // Scroll sizing happens in this handler, using the ContentSize of the loaded page.
            webView.PageLoadFinished += OnPageLoadFinished;
            customArea.Add(webView);
            customArea.UpdateLayout();
        }

        /// <summary>
        /// Derives the scroll bar from the loaded page. Example: web view 600px high, content
        /// 1500px: step = ceil(600/2) = 300px, maximumScrollUnitValue = ceil(900/600) = 2, MaxValue
        /// = ceil(900/300) = 3 steps, and the thumb height is the view's unit height divided by 2.
        /// If the content is no taller than the view, the unit value is 0, the thumb keeps 2 units
        /// and the bar is not added.
        /// </summary>
        private void OnPageLoadFinished(object sender, WebViewPageLoadEventArgs e)
        {
            ZenlaLix.Common.Logger.Start();

            try
            {
                // Without a content measurement nothing is sized; scrollBar stays null and both
                // scroll handlers keep returning false.
                if (webView == null || webView.ContentSize == null)
                {
                    return;
                }

                // Current popup's height
                var currentCustomHeight = customArea.UnitSizeHeight;

                // Scroll delta value
                scrollDeltaYPixelSize = (int)Math.Ceiling(webView.SizeHeight / 2f);

                // Convert height to unit value.
                var webViewUnitSize = DisplayMetrics.Instance.PixelToUnit((int)webView.SizeHeight);

                // Convert maximum scroll value to unit value.
                var maximumScrollUnitValue = (int)Math.Ceiling((webView.ContentSize.Height - webView.SizeHeight) / webView.SizeHeight);

                // Maximum value of ScrollBar
                var maximumScrollValue = (uint)Math.Ceiling((webView.ContentSize.Height - webView.SizeHeight) / scrollDeltaYPixelSize);

                // Cusrtom value of ScrollBar height
                var finalUnitSize = 2;  // webview 위치에서 스크롤이 필요없는 경우의 Height

                // The division by maximumScrollUnitValue is only done when that value is non-zero.
                var needScroll = false;
                if (maximumScrollUnitValue != 0)
                {
                    finalUnitSize = webViewUnitSize / maximumScrollUnitValue;
                    needScroll = true;
                }

                // Init ScrollBar
                scrollBar = new ScrollBar("C_ScrollBarV_01")
                {
                    MinValue = 0,
                    MaxValue = maximumScrollValue,
                    CurrentValue = 0,
                    UnitSizeHeight = currentCustomHeight,
                    UnitSizeWidth = 1,
                    ScrollSize = new UnitSize(1, finalUnitSize),
                    ParentOrigin = ParentOrigin.TopRight
                };

                // To check webview true size explicitly.
                if (needScroll)
                {
                    ZenlaLix.Common.Logger.Info("ScrollBar ADD!!!");
                    customArea.Add(scrollBar);
                    customArea.UpdateLayout();

                    // Key scrolling is only attached when a bar is shown, so for short pages
                    // Up/Down stay with the popup's normal handling.
                    moreDetailPopup.KeyEvent += OnHandleScroll;
                }
            }
            catch (Exception ex)
            {
                ZenlaLix.Common.Logger.Error("Message : " + ex.Message);
                ZenlaLix.Common.Logger.Error("Stack : " + ex.StackTrace);
            }
        }

        // Wheel event to scroll
        private bool OnWheelEvent(object source, View.WheelEventArgs e)
        {
            ZenlaLix.Common.Logger.Info($"Type : {e.Wheel.Type}  Direction : {e.Wheel.Direction}  Z : {e.Wheel.Z}");

            // Before a page load has created scrollBar, the wheel is left unhandled.
            if (webView == null || scrollBar == null)
            {
                ZenlaLix.Common.Logger.Error("webView page load is not complete.");
                return false;
            }

            // Positive Z scrolls down one step and negative Z scrolls up one; either is ignored at
            // the bar's limits, so page and bar stay aligned. The event is reported as handled
            // either way.
            if (e.Wheel.Z > 0 && scrollBar.CurrentValue < scrollBar.MaxValue)
            {
                webView.ScrollEdgeBy(0, scrollDeltaYPixelSize);
                scrollBar.CurrentValue = scrollBar.CurrentValue + 1;
            }
            else if (e.Wheel.Z < 0 && scrollBar.CurrentValue > scrollBar.MinValue)
            {
                webView.ScrollEdgeBy(0, -(scrollDeltaYPixelSize));
                scrollBar.CurrentValue = scrollBar.CurrentValue - 1;
            }

            return true;
        }

        // Key event to scroll
        private bool OnHandleScroll(object source, View.KeyEventArgs e)
        {
            if (webView == null || scrollBar == null)
            {
                ZenlaLix.Common.Logger.Error("webView page load is not complete.");
                return false;
            }

            string keyPressedName = e.Key.KeyPressedName;
            bool manageScroll = false;
            int yPosition = 0;
            uint toScrollValue = 0;

            // Up and Down each pick a direction and the new bar value; at a limit the bar value
            // stays put, but the web view is still asked to scroll.
            if (keyPressedName.Equals("Up"))
            {
                manageScroll = true;
                yPosition = -scrollDeltaYPixelSize;
                if (scrollBar.CurrentValue > scrollBar.MinValue)
                {
                    toScrollValue = scrollBar.CurrentValue - 1;
                }
                else
                {
                    toScrollValue = scrollBar.CurrentValue;
                }
            }
            else if (keyPressedName.Equals("Down"))
            {
                manageScroll = true;
                yPosition = scrollDeltaYPixelSize;
                if (scrollBar.CurrentValue < scrollBar.MaxValue)
                {
                    toScrollValue = scrollBar.CurrentValue + 1;
                }
                else
                {
                    toScrollValue = scrollBar.CurrentValue;
                }
            }

            // Only key-down acts, so a press and its release move one step.
            if (manageScroll && e.Key.State == Key.StateType.Down)
            {
                webView.ScrollEdgeBy(0, yPosition);
                scrollBar.CurrentValue = toScrollValue;
                ZenlaLix.Common.Logger.Info("After ScrollBy");
            }

            // Every key is reported as handled here, including keys other than Up and Down.
            return true;
        }

        private void ClosePopup()
        {
            // With a recorded previous view, this popup is deactivated and a new STPoliciesPopup
            // is built from the saved type and data. It receives the same two handlers before it
            // is activated.
            if (prevPopupStatus.prevFocusedView)
            {
                Deactivate(false);
                STPoliciesPopup popup = new STPoliciesPopup(prevPopupStatus.prevFocusedView, prevPopupStatus.type, prevPopupStatus.ppDatas, prevPopupStatus);

                if (ParentEventAction != null)
                {
                    popup.PoliciesPopupClosed += ParentEventAction;
                }

                if (SkipPNRequested != null)
                {
                    popup.SkipPNRequested += SkipPNRequested;
                }

                popup.Activate();
            }
            else
            {
                Deactivate();
            }
        }

        private void OnCloseButton(object sender, PopupBase.ButtonEventArgs e)
        {
            ZenlaLix.Common.Logger.Start();
            // Only a click on button 0, the sole Close button, closes the popup.
            if (e.EventType == PopupBase.EventTypes.ButtonClicked && e.ButtonIndex == 0)
            {
                ClosePopup();
            }
        }

        protected override void SetFocus()
        {
            // Initial focus goes to the Close button, since the web view is created non-focusable.
            moreDetailPopup.FocusedButtonIndex = 0;
        }

        #endregion BaseMethods
    }
}
