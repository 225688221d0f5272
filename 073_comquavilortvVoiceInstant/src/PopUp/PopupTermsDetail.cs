/*
 * Shows a web page of terms inside a large bottom popup, with a vertical scroll bar drawn next to
 * it. The constructor sets up the popup, builds a vertical layout holding a WebView and starts
 * loading the URL. Once the page has loaded, WebViewPageLoadFinished sizes a scroll bar from the
 * view and content heights. Key presses go to the static TermsDetailModel.handleScroll, which
 * reaches the WebView and the scroll bar through static fields that this class fills in. So keys
 * only scroll the page after it has finished loading, and pressing OK closes the popup.
 */
using com.quavilor.tv.VoiceInstant.Common;
using System;
using Tizen.NUI;
using Tizen.NUI.Binding;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using VoiceInstantTextResources;
using TextResource = VoiceInstantTextResources.TextResources.Resources;

namespace com.quavilor.tv.VoiceInstant.PopUp
{
    public class PopupTermsDetail : PopupBase
    {
        /// <summary>
        /// Stays null until the page has finished loading, because it is only created in
        /// WebViewPageLoadFinished.
        /// </summary>
        private ScrollBar scrollBar;
        public WebView webView;
        public Layout termsDetailLayout;
        /// <summary>
        /// Create_WebView loads this URL, so the constructor must assign it before calling
        /// Create_WebView.
        /// </summary>
        public string viewDetailURL;

        public PopupTermsDetail(string popupID, string strTitle, string strUrl) : base(popupID)
        {
            Title = strTitle;
            viewDetailURL = strUrl;

            PopoupType = "P_PopupLargeBottom_01";
            AddButtonText(TextResource.COM_SID_OK);
            NeedTimeout = false;

            ButtonEvent = PopupTermsDetail_ButtonEvent;
            // Key handling is static and shared: it acts on whichever WebView and ScrollBar were
            // last stored in TermsDetailModel.
            KeyEvent = TermsDetailModel.handleScroll;

            // The 149 x 60 unit size is also given to the WebView, and the layout's unit height
            // later becomes the scroll bar's height.
            termsDetailLayout = new Layout(LayoutTypes.Vertical)
            {
                UnitSize = new UnitSize(149, 60),
                Name = "termsDetailLayout",
                LayoutParam = { WidthResizePolicy = ResizePolicyTypes.FillToParent }
            };

            // Has to run after termsDetailLayout exists, because the WebView is added to that
            // layout.
            Create_WebView();
            CustomLayout = termsDetailLayout;

            VoiceInstantLogger.E($"Title :{Title}, Message :{Message}");
        }

        public void PopupTermsDetail_ButtonEvent(object sender, PopupBottom.ButtonEventArgs e)
        {
            VoiceInstantLogger.E($"");

            switch (e.EventType)
            {
                case PopupBottom.EventTypes.Clicked:
                    // Closes the popup by the fixed ID "TermsPageViewDetail", not by the popupID
                    // passed to the constructor.
                    PopUpController.Instance.DestroyPopup("TermsPageViewDetail");
                    break;
            }
        }

        public void Create_WebView()
        {
            try
            {
                string[] hash = { "com.quavilor.tv.voice-instant" };

                var Size = new Size2D(DisplayMetrics.Instance.UnitToPixel(149), DisplayMetrics.Instance.UnitToPixel(60));
                webView = new WebView(hash)
                {
                    Size2D = Size,
                    Focusable = false,
                    Name = "TermsDetail"
                };
                webView.WidthResizePolicy = ResizePolicyType.FillToParent;
                webView.LoadUrl(viewDetailURL);
                // The load-finished handler is what creates the scroll bar, so without it the keys
                // never start scrolling.
                webView.PageLoadFinished += WebViewPageLoadFinished;
                // Publishing the view gives the static key handler something to scroll, but
                // handleScroll still ignores keys until the scroll bar is also published.
                TermsDetailModel._webView = webView;

                // Reset here so that the first-scroll log line appears once per opened popup.
                TermsDetailModel.firstTime = true;

                termsDetailLayout.Add(webView);
                termsDetailLayout.UpdateLayout();
            }
            catch (System.Exception e)
            {
                VoiceInstantLogger.E($"{e.Message}");
            }
        }

        private void WebViewPageLoadFinished(object sender, WebViewPageLoadEventArgs e)
        {
            VoiceInstantLogger.E($"WebViewPageLoadFinished ");
            try
            {
                // The heights below need ContentSize, so the method does nothing, and no scroll
                // bar is created, if it is missing.
                if ((webView == null) || (webView.ContentSize == null))
                {
                    return;
                }

                bool needToCreateScroll = true;

                int scrollBarSize;
                int peekScrollPixelSize;
                int scrollBarPageSize;

                uint maxSeperateScrollBarSize;
                uint scrollBarMaxValue;

                VoiceInstantLogger.E($"webView.ContentSize.Height({webView.ContentSize.Height.ToString()})");
                VoiceInstantLogger.E($"webView.SizeHeight({webView.SizeHeight.ToString()})");

                scrollBarSize = termsDetailLayout.UnitSizeHeight;
                // Each key press scrolls half the visible height, rounded up; for example, a 600
                // px view gives a 300 px step.
                TermsDetailModel.SCROL_DELTA_Y_PIXEL_SIZE = (int)Math.Ceiling((double)(webView.SizeHeight / 2));
                peekScrollPixelSize = DisplayMetrics.Instance.PixelToUnit((int)webView.SizeHeight);
                // Counts the whole pages beyond the first; with 2000 px of content in a 600 px
                // view this is ceil(1400 / 600) = 3.
                maxSeperateScrollBarSize = (uint)Math.Ceiling((double)((webView.ContentSize.Height - webView.SizeHeight) / webView.SizeHeight));
                // Counts the key presses needed to reach the bottom, one bar step per press; for
                // the same page this is ceil(1400 / 300) = 5.
                scrollBarMaxValue = (uint)Math.Ceiling((double)((webView.ContentSize.Height - webView.SizeHeight) / TermsDetailModel.SCROL_DELTA_Y_PIXEL_SIZE));

                try
                {
                    // The thumb length is the view height in units split by the extra-page count.
                    // When the content is exactly as tall as the view, that count is 0, the
                    // integer division throws, and the catch uses a size of 2 and skips showing
                    // the bar.
                    scrollBarPageSize = peekScrollPixelSize / (int)maxSeperateScrollBarSize;
                }
                catch (System.Exception excep)
                {
                    VoiceInstantLogger.E($"Exception occurred");
                    VoiceInstantLogger.E($"{excep.Message}");
                    scrollBarPageSize = 2;
                    needToCreateScroll = false;
                }

                // The bar is built even when it will not be shown, so handleScroll still receives
                // a non-null scroll bar.
                scrollBar = new ScrollBar("C_ScrollBarV_01")
                {
                    MinValue = 0,
                    MaxValue = scrollBarMaxValue,
                    CurrentValue = 0,
                    ScrollColor = Color.Black,
                    UnitSizeHeight = scrollBarSize,
                    UnitSizeWidth = 1,
                    ScrollSize = new UnitSize(1, scrollBarPageSize),
                    ParentOrigin = Tizen.NUI.ParentOrigin.TopRight,
                };

                if (needToCreateScroll)
                {
                    VoiceInstantLogger.E($"ScrollBar ADD!!!");
                    termsDetailLayout.Add(scrollBar);
                    termsDetailLayout.UpdateLayout();
                }

                // Storing the bar here is what turns on key scrolling; this line is not reached if
                // an earlier step threw.
                TermsDetailModel._scrollBar = scrollBar;
            }
            catch (Exception excep)
            {
                VoiceInstantLogger.E($"{excep.Message} {excep.StackTrace}");
            }
        }

        public override void Destroy()
        {
            // Disposes the child views first and only then the base popup.
            CommonFunc.ViewDestroy(ref scrollBar);
            CommonFunc.ViewDestroy(ref termsDetailLayout);
            CommonFunc.ViewDestroy(ref webView);

            base.Destroy();
        }
    }
}
