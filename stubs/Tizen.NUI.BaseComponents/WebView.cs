// Stand-in for the UI toolkit's web view: LoadUrl prints `webview: load <url>` and keeps the URL
// (`dump` shows it); nothing is fetched or drawn, so the page's content is as big as the view and
// PageLoadFinished follows on the main loop. ScrollEdgeBy moves the scroll position within it.
using System;
using StubHost;
using Tizen.NUI;

namespace Tizen.NUI.BaseComponents
{
    public class WebViewPageLoadEventArgs : EventArgs
    {
        public WebView WebView { get; internal set; }
        public string PageUrl { get; internal set; }
    }

    public class WebView : View
    {
        float scrollX, scrollY;

        /// <summary>Whether the page takes mouse events (kept).</summary>
        public bool MouseEventsEnabled { get; set; } = true;

        public WebView()
        {
        }

        public WebView(string[] args)
        {
        }

        public string Url { get; private set; } = "";

        public event EventHandler<WebViewPageLoadEventArgs> PageLoadStarted;
        public event EventHandler<WebViewPageLoadEventArgs> PageLoadFinished;

        public void LoadUrl(string url)
        {
            Url = url ?? "";
            Host.Print("webview", "load " + Url);
            Host.Loop.Post(() =>
            {
                var args = new WebViewPageLoadEventArgs { WebView = this, PageUrl = Url };
                PageLoadStarted?.Invoke(this, args);
                PageLoadFinished?.Invoke(this, args);
            });
        }

        /// <summary>The loaded page's size: the view's own (no page is laid out here).</summary>
        public Size ContentSize => new Size(SizeWidth, SizeHeight);

        public Size ScrollSize => ContentSize;

        public Position ScrollPosition => new Position(scrollX, scrollY);

        public bool ScrollEdgeBy(int deltaX, int deltaY)
        {
            scrollX = Math.Clamp(scrollX + deltaX, 0, Math.Max(0, ContentSize.Width - SizeWidth));
            scrollY = Math.Clamp(scrollY + deltaY, 0, Math.Max(0, ContentSize.Height - SizeHeight));
            return true;
        }

        internal override string DumpDetails() => " url=\"" + Url + "\"";
    }
}
