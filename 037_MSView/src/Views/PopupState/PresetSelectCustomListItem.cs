/*
 * A channel tile for the preset list, built on a double-line text tile template with a fixed size.
 * The constructor puts a check icon into the template's "ComponentArea" element and hides it, and
 * it keeps the "MainImage" element showing a placeholder image. The bridge calls MakeIcon on every
 * bind. With a URL, MakeIcon shows that image and removes any fallback text. Without one, it shows
 * the placeholder with the channel number laid over it. ShowCurrentMark and HideCurrentMark only
 * toggle the check area. Dispose releases the two child elements kept here before the base tile is
 * disposed.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Constants;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

namespace MSView.Views.PopupState
{
    /// <summary>
    /// Item of PresetChannelSelectPopup list
    /// </summary>
    public class PresetSelectCustomListItem : TextTileDoubleLine
    {
        public PresetSelectCustomListItem()
            : base("C_TextTileDoubleLine_02", true)
        {
            Initialize();
            UpdateLayout();
        }

        /// <summary>
        /// Passes the kept child elements by ref so they are released and the fields cleared before
        /// the base disposes the tile.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            FSLogger.Error(string.Format("Dispose() {0} type :{1}", Name, type));
            MSView.Utils.EraseUtil.DisposeAndErase(ref mainImagebox);
            MSView.Utils.EraseUtil.DisposeAndErase(ref defaultChannelTextbox);
            base.Dispose(type);
        }

        /// <summary>
        /// Exists only while the tile shows the placeholder icon; otherwise null.
        /// </summary>
        Tizen.TV.FLUX.Component.TextBox defaultChannelTextbox;
        /// <summary>
        /// Stays null if the template has no "MainImage" element, which is why every use goes
        /// through ?..
        /// </summary>
        ImageBox mainImagebox;

        void Initialize()
        {
            UnitSize = new UnitSize(63,16); //hard coding unitsize
            Focusable = true;
            ComponentAreaUnitSize = new UnitSize(4, 4);

            // The check icon is added and then the whole area is hidden; ShowCurrentMark reveals
            // it without rebuilding it.
            Component componentArea = GetElement("ComponentArea") as Component;
            if (componentArea != null)
            {
                InfoTray check = new InfoTray("C_InfoTray_01");
                check.UnitSize = new UnitSize(4, 4);
                check.ResourceUrlList = new System.Collections.Generic.List<string> { ResourceUtility.GetCommonResourcePath("i_icon_info_check", ResourceUtility.ResourceSizes._50) };
                componentArea.Add(check);
                componentArea.Hide();
                componentArea.UpdateLayout();
            }

            ImageBox mainImage = GetElement("MainImage") as ImageBox;
            if (mainImage != null)
            {
                mainImagebox = mainImage;
                mainImagebox.ResourceUrl = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "icon_bg_sample.png") ;
            }
        }

        /// <summary>
        /// Example: with an empty iconUrl and SubText1 "7-1", the tile shows the placeholder with a
        /// centred "7-1" box. A later call with a real URL swaps in that image and removes and
        /// disposes the box.
        /// </summary>
        public void MakeIcon(string iconUrl)
        {
            if(!string.IsNullOrEmpty(iconUrl))
            {
                FSLogger.Info("MakeIcon() " + Name + " : " + iconUrl);
                MainImageResourceURL = iconUrl;
                if(defaultChannelTextbox != null)
                {
                    mainImagebox?.Remove(defaultChannelTextbox);
                    mainImagebox?.UpdateLayout();
                    // The field is cleared after this, so a later empty URL
                    // on this tile builds a new one.
                    defaultChannelTextbox.Dispose();
                    defaultChannelTextbox = null;
                }
            }
            else
            {
                FSLogger.Info("MakeDefaultIcon() " + Name + " : " + SubText1);
                MainImageResourceURL = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "icon_bg_sample.png") ;
                // Reuses an existing text box, so repeated binds without an icon do not stack
                // boxes; only its text is refreshed below.
                if(defaultChannelTextbox == null)
                {
                    defaultChannelTextbox = new Tizen.TV.FLUX.Component.TextBox("C_TextBoxSingleLine_01");
                    defaultChannelTextbox.HorizontalAlign = HorizontalAlignment.Center;
                    defaultChannelTextbox.VerticalAlign = VerticalAlignment.Center;

                    defaultChannelTextbox.WidthResizePolicy = ResizePolicyType.FillToParent;
                    defaultChannelTextbox.HeightResizePolicy = ResizePolicyType.FillToParent;

                    mainImagebox?.Add(defaultChannelTextbox);
                    mainImagebox?.UpdateLayout();
                }
                // The number comes from SubText1, so SubText1 must be set before MakeIcon is
                // called, as the bridge does.
                defaultChannelTextbox.Text = SubText1;
            }
        }

        public void MakeDefaultIcon()
        {
        }

        public void ShowCurrentMark()
        {
            // The element is looked up on each call; if it is missing nothing happens, and the
            // tile's UpdateLayout applies the visibility change.
            Component componentArea = GetElement("ComponentArea") as Component;
            if(componentArea != null)
            {
                componentArea.Show();
                UpdateLayout();
            }
        }

        public void HideCurrentMark()
        {
            Component componentArea = GetElement("ComponentArea") as Component;
            if(componentArea != null)
            {
                componentArea.Hide();
                UpdateLayout();
            }
        }
    }
}
