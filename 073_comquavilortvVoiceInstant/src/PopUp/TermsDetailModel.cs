/*
 * Holds static state that is shared with PopupTermsDetail and turns remote-control keys into
 * scrolling of the terms WebView. handleScroll does nothing until the popup has set both _webView
 * and _scrollBar. After that, Up and Down scroll the page by SCROL_DELTA_Y_PIXEL_SIZE pixels and
 * move the bar by one step, while Back closes the popup. Because every field is static, they
 * describe one popup at a time.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.Binding;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace com.quavilor.tv.VoiceInstant.PopUp
{
    public static class TermsDetailModel
    {
        /// <summary>
        /// Starts at 50 px; PopupTermsDetail overwrites it with half the WebView height once the
        /// page loads.
        /// </summary>
        public static int SCROL_DELTA_Y_PIXEL_SIZE = 50;
        /// <summary>
        /// Create_WebView sets this back to true and the first scroll clears it, so "First Time" is
        /// logged once per popup.
        /// </summary>
        public static bool firstTime = true;
        public static PopupBottom popup;
        public static WebView _webView;
        public static ScrollBar _scrollBar;

        private static void handleFirttimeEvent()
        {
            if (firstTime)
            {
                VoiceInstantLogger.E($"First Time");
                firstTime = false;
            }
        }

        public static void printWebViewInfo(WebView _webView)
        {
            // All four values are dereferenced below, so if any one is null the whole log is
            // skipped.
            if (_webView != null && _webView.ScrollSize != null && _webView.ScrollPosition != null && _webView.ContentSize != null)
            {
                VoiceInstantLogger.E($"ScrollSize[W:{_webView.ScrollSize.Width.ToString()},H:{_webView.ScrollSize.Height.ToString()}]");
                VoiceInstantLogger.E($"ScrollPosition[x:{_webView.ScrollPosition.X.ToString()},Y:{_webView.ScrollPosition.Y.ToString()}], H:");
                VoiceInstantLogger.E($"ScrollSize[H:{_webView.ScrollSize.Height.ToString()}]");
                VoiceInstantLogger.E($"ContentSize[H:{_webView.ContentSize.Height.ToString()}]");

                float scrolly = _webView.ScrollPosition.Y;
                float height = _webView.ScrollSize.Height;
                // Gives the scroll position as a percentage of the ScrollSize height; for example,
                // Y 300 with height 1400 logs about 21.4.
                float scrolly_per = ((scrolly * 100) / height);
                VoiceInstantLogger.E($"ScrollPosition[Y:{scrolly.ToString()}, ContentsSize:{height.ToString()}(%{scrolly_per.ToString()})]");
            }
        }

        public static bool handleScroll(object source, View.KeyEventArgs e)
        {
            bool isConsumed = false;

            VoiceInstantLogger.E($"TermsItem_KeyEvent : {e.Key.KeyPressedName} Keycode : {e.Key.KeyCode.ToString()} State : {e.Key.State.ToString()}");

            // Returning false lets the key pass on while the page is still loading.
            if (_webView == null || _scrollBar == null)
            {
                VoiceInstantLogger.E($"webView page load is not complete.");
                return isConsumed;
            }

            string action = e.Key.KeyPressedName;
            // Key releases of Up, Down and Back are reported as consumed without doing anything,
            // so they go no further; any other key passes on.
            if (e.Key.State != Key.StateType.Down)
            {
                return string.Equals(action, "Up") || string.Equals(action, "Down") || string.Equals(action, "XF86Back");
            }
            bool fsDo = false;
            int fsDeltaY = 0;
            uint fsSeekBarVV = 0;

            if (string.Equals(action, "Up"))
            {
                fsDo = true;
                fsDeltaY = -SCROL_DELTA_Y_PIXEL_SIZE;

                // The bar is clamped at MinValue, but the WebView is still asked to scroll even
                // when the bar is already at the top.
                if (_scrollBar.CurrentValue > _scrollBar.MinValue)
                {
                    fsSeekBarVV = _scrollBar.CurrentValue - 1;
                }
                else
                {
                    fsSeekBarVV = _scrollBar.CurrentValue;
                }

            }

            else if (string.Equals(action, "Down"))
            {
                fsDo = true;
                fsDeltaY = SCROL_DELTA_Y_PIXEL_SIZE;

                // Down uses the same clamp at MaxValue, and the WebView scroll is still requested
                // at the bottom.
                if (_scrollBar.CurrentValue < _scrollBar.MaxValue)
                {
                    fsSeekBarVV = _scrollBar.CurrentValue + 1;
                }
                else
                {
                    fsSeekBarVV = _scrollBar.CurrentValue;
                }
            }

            else if (string.Equals(action, "XF86Back"))
            {
                // Closes the popup by its fixed ID and consumes the key, so nothing else handles
                // Back.
                PopUpController.Instance.DestroyPopup("TermsPageViewDetail");
                return true;
            }

            if (fsDo)
            {
                handleFirttimeEvent();

                VoiceInstantLogger.E($"Before ScrollBy");
                printWebViewInfo(_webView);

                VoiceInstantLogger.E($"_scrollBar.CurrentValue({_scrollBar.CurrentValue.ToString()}),  _scrollBar.MinValue({_scrollBar.MinValue.ToString()}), _scrollBar.MaxValue({_scrollBar.MaxValue.ToString()})");
                VoiceInstantLogger.E($"scrolDeltaOffSet({fsDeltaY.ToString()}),  _scrollBar.CurrentValue({_scrollBar.CurrentValue.ToString()}) -> scrollBarLocation({fsSeekBarVV.ToString()})");

                _webView.ScrollEdgeBy(0, fsDeltaY);
                VoiceInstantLogger.E($"Call ScrollEdgeBy !!!!!!!!!!!!!!!");

                // The bar position comes from counting key presses rather than from the WebView's
                // ScrollPosition.
                _scrollBar.CurrentValue = fsSeekBarVV;

                VoiceInstantLogger.E($"After ScrollBy");
                printWebViewInfo(_webView);

                isConsumed = true;
            }

            return isConsumed;
        }
    }
}
