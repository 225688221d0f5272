using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// What the content area shows while a category's page loads: the category's title over the
    /// area, hidden again when the page is in (or the load gave up).
    /// </summary>
    internal class PageLoadingView
    {
        private View parent;
        private TextBox title;

        internal PageLoadingView(View parent)
        {
            this.parent = parent;
        }

        internal void Show(Tile tile)
        {
            if (parent == null)
            {
                return;
            }
            if (title == null)
            {
                title = new TextBox
                {
                    Name = "pageLoadingView",
                    UnitSize = GUIDef.DEFAULT_CONTENT_VIEW_UNITSIZE
                };
                parent.Add(title);
            }
            title.Text = tile?.CurrentElement?.Title ?? "";
            title.RaiseToTop();
            title.Show();
        }

        internal void Hide()
        {
            title?.Hide();
        }

        internal void DestroyItems()
        {
            if (title != null)
            {
                title.Unparent();
                title.Dispose();
                title = null;
            }
            parent = null;
        }
    }
}
