using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// A tile of the sidebar: its icon and title (and subtitle) in a row, bound to a sidebar
    /// tile's element (unfocused/focused icon, title). The category, system and composite tiles
    /// derive from it.
    /// </summary>
    internal class SideBarItemTileView : TileView
    {
        internal Layout rootLayout = null;
        internal ImageBox image = null;
        internal TextBox title = null;
        internal TextBox subTitle = null;

        protected string tileID = null;
        protected string focusedIconURL = null;
        protected string selectedIconURL = null;
        protected bool isIconOverlay = true;

        /// <summary>The app (BP) id of the bound tile; its data is preloaded when bound.</summary>
        internal string bpId = null;

        public SideBarItemTileView(string presetName) : base(presetName)
        {
            rootLayout = new Layout(LayoutTypes.HORIZONTAL)
            {
                Name = "rootLayout"
            };
            rootLayout.LayoutParam.ItemGap = 2;
            rootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            rootLayout.LayoutParam.Align = Aligns.CENTER_VERTICAL;
            Add(rootLayout);

            image = new ImageBox
            {
                Name = "image",
                UnitSize = new UnitSize(12, 12)
            };
            rootLayout.Add(image);

            title = new TextBox
            {
                Name = "title",
                UnitSize = new UnitSize(GUIDef.SIDEBAR_EXTENDED_WIDTH - 14, 12)
            };
            rootLayout.Add(title);
        }

        /// <summary>The icon shown now.</summary>
        public string ImageResourceUrl
        {
            get => image?.ResourceUrl;
            set
            {
                if (image != null)
                {
                    image.ResourceUrl = value;
                }
            }
        }

        public override void BindData(TileViewModel data)
        {
            TileElement element = data?.CurrentElement;
            tileID = data?.Tile?.ID;
            bpId = data?.Tile != null ? Singleton<PresentationData>.GetInstance().GetAppID(data.Tile) : null;
            focusedIconURL = element?.UnfocusedIcon;
            selectedIconURL = string.IsNullOrEmpty(element?.FocusedIcon) ? element?.UnfocusedIcon : element.FocusedIcon;
            ImageResourceUrl = focusedIconURL;
            title.Text = element?.Title ?? "";
            if (!string.IsNullOrEmpty(element?.Subtitle))
            {
                if (subTitle == null)
                {
                    subTitle = new TextBox { Name = "subTitle" };
                    rootLayout.Add(subTitle);
                }
                subTitle.Text = element.Subtitle;
            }
            base.BindData(data);
            rootLayout.UpdateLayout();
        }

        /// <summary>The shown page changed: the tile of the selected page shows its selected icon.</summary>
        public virtual void PageChanged(string selectedIcon = null, string systemColorPreset = null)
        {
        }
    }
}
