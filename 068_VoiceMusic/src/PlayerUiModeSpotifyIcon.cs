/*
 * Builds and drives a compact, single-row player strip that holds album art, a one-line title, an
 * animated equalizer and a logo image. The constructor builds the widgets once and attaches them,
 * hidden, to the root layout; Show and Hide only toggle that layout. UpdateContent fills the art,
 * title and equalizer state from a PlayerUiArg, and OnContrastChanged (called through the parent's
 * contrast subscription) swaps the background and any placeholder art. Destroy removes the widgets
 * and then lets the base class drop its event subscription.
 */
using Tizen;
using Tizen.NUI;
using Tizen.NUI.Binding;
using System.Diagnostics;
using VoiceAssistantMusicTextResources;

using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace VoiceMusic
{
    class PlayerUiModeSpotifyIcon : PlayerUiParent
    {
        Layout m_layout;
        ImageBox m_albumArtImage;
        TextBox m_titleText;
        FrameImageBox m_equalizerImage;
        ImageBox m_cpLogoImage;
        /// <summary>
        /// True while the album art shows the bundled placeholder rather than a URL from
        /// PlayerUiArg. OnContrastChanged reads it so that it replaces only the placeholder and
        /// leaves loaded art alone. It starts true, so a contrast change before the first update
        /// also sets the placeholder.
        /// </summary>
        bool m_bAlbumArtImageDefault = true;

        public PlayerUiModeSpotifyIcon() {
            Log.Debug(Tags.Tag, "");
            createScene();
        }
        public override void Destroy()
        {
            Log.Info(Tags.Tag, "");
            destroyScene();
            base.Destroy();
        }
        public override void Show()
        {
            Log.Info(Tags.Tag, "");
            if (m_layout != null)
            {
                m_layout.Show();
            }
        }
        public override void Hide()
        {
            Log.Info(Tags.Tag, "");
            if (m_layout != null)
            {
                m_layout.Hide();
            }
        }
        public override void UpdateContent(PlayerUiArg m_playerUiArg)
        {
            Log.Info(Tags.Tag, "");
            updateContent(m_playerUiArg);
        }



        //---- private methods ----//

        void createScene() {

            Log.Info(Tags.Tag, "start");
            // Makes createScene idempotent: a second call keeps the existing widgets instead of
            // building and attaching a duplicate layout.
            if (m_layout != null) {
                Log.Info(Tags.Tag, "view alredy created, finish");
                return;
            }
            bool bHighContrast = UIUtils.IsHighContrast();
            Log.Info(Tags.Tag, "bHighContrast:" + bHighContrast);

            //--- create widgets
            m_layout = new Layout(LayoutTypes.Linear);
            m_layout.UnitSize = new UnitSize( 69, 12 );
            if (Dbg.UiDebugShowLayout)
            {
                m_layout.BackgroundColor = new Color(0.3f, 0.5f, 0.3f, 0.4f); // green
            }
            // For right-to-left UI the strip is anchored at the top-right corner with x = -5,
            // mirroring the 5-unit inset used on the left. Because PositionUsesPivotPoint is set,
            // the offset is measured from the matching corner of the strip itself.
            if (SystemProperty.Instance.UIDirection == UIDirection.Rtol)
            {
                m_layout.ParentOrigin = ParentOrigin.TopRight;
                m_layout.UnitPosition = new UnitPosition(-5, 4);
                m_layout.PivotPoint = PivotPoint.TopRight;
            }
            else
            {
                m_layout.ParentOrigin = ParentOrigin.TopLeft;
                m_layout.UnitPosition = new UnitPosition(5, 4);
                m_layout.PivotPoint = PivotPoint.TopLeft;
            }
            m_layout.PositionUsesPivotPoint = true;

            //m_layout
            m_layout.LayoutParam.Align = Aligns.Center;
            // Rearrange stays Ltor whatever the UIDirection is, so the children keep the order in
            // which they are added below.
            m_layout.LayoutParam.Rearrange = RearrangeRules.Ltor;


            m_layout.BackgroundImage = UIUtils.SelectByHighContrast( bHighContrast, 
                UIUtils.getResourceFullPath("/Flux/tvmusic_bg_small_spotify.png"),
                UIUtils.getResourceFullPath("/Flux/tvmusic_bg_small_spotify_highcontrast.png") );
            // Starts hidden and becomes visible only through Show().
            m_layout.Hide();

            //m_albumArtImage
            m_albumArtImage = new ImageBox();
            m_albumArtImage.UnitSize = new UnitSize(6, 6);
            m_layout.Add(m_albumArtImage);

            //m_titleText
            m_titleText = new TextBox("C_TextBoxSingleLine_01");
            // The children take 6 + 34 + 6 + 14 = 60 of the layout's 69 width units. The Fill
            // policies set below stretch the title within the linear layout.
            m_titleText.UnitSize = new UnitSize(34, 5);
            m_titleText.PointSize = 24;
            m_titleText.TextWeight = "QuavilorOneUI_600";
            if (Dbg.UiDebugShowLayout)
            {
                m_titleText.BackgroundColor = new Color(0.1f, 0.1f, 0.6f, 0.5f); // blue
            }
            m_titleText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            m_titleText.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
            m_titleText.AutoScrollLoopCount = 0;
            m_titleText.AutoScrollLoopDelay = 2;
            // m_titleText.AutoScroll (2 seconds) per TV Music UI Spec  
            m_titleText.OverflowOption = 5;
            m_titleText.VerticalAlign = VerticalAlignment.Center;
            m_layout.Add(m_titleText);

            //m_equalizerImage
            m_equalizerImage = new FrameImageBox();
            m_equalizerImage.UnitSize = new UnitSize(6, 6);
            if (Dbg.UiDebugShowLayout)
            {
                m_equalizerImage.BackgroundColor = new Color(0.2f, 0.5f, 0.3f, 0.4f); // green
            }
            m_equalizerImage.JsonFilePath = UIUtils.getResourceFullPath("/Flux/ic_s_equalizer.json");
            m_equalizerImage.LoopCount = -1;
            m_layout.Add(m_equalizerImage);

            // spotify logo

            Log.Debug(Tags.Tag, "");
            m_cpLogoImage = new ImageBox();
            m_cpLogoImage.UnitSize = new UnitSize(14, 6);
            m_cpLogoImage.BackgroundImage = UIUtils.getResourceFullPath("/music_cplogo_spotify.png");
            m_layout.Add(m_cpLogoImage);

            

            // Runs once every child has been added, so the linear layout arranges all four
            // children before it is attached to the root.
            m_layout.UpdateLayout();
            //--- add widgets to view



            UICommon.GetRootLayout().Add(m_layout);

            Log.Info(Tags.Tag, "finish");
        }

        /// <summary>
        /// Destroys the children before the layout that contains them.
        /// </summary>
        void destroyScene() {

            Log.Info(Tags.Tag, "start");
            //--- destory widgets
            UIUtils.destroyView<ImageBox>(ref m_albumArtImage);
            UIUtils.destroyView<TextBox>(ref m_titleText);
            UIUtils.destroyView<FrameImageBox>(ref m_equalizerImage);
            UIUtils.destroyView<ImageBox>(ref m_cpLogoImage);
            //--- destory layout
            UIUtils.destroyView<Layout>(ref m_layout);
            Log.Info(Tags.Tag, "finish");
        }

        /// <summary>
        /// AlbumArtUrl may be null or empty, but Title and Artist are read through .Length, so both
        /// must be non-null.
        /// </summary>
        void updateContent(PlayerUiArg m_playerUiArg )
        {
            Log.Info(Tags.Tag, "start");
            if (string.IsNullOrEmpty(m_playerUiArg.AlbumArtUrl))
            {
                bool bHighContrast = UIUtils.IsHighContrast();
                Log.Info(Tags.Tag, "bHighContrast:" + bHighContrast);
                m_albumArtImage.BackgroundImage = UIUtils.SelectByHighContrast( bHighContrast, 
                    UIUtils.getResourceFullPath("/Flux/tvmusic_album_default.svg"),
                    UIUtils.getResourceFullPath("/Flux/tvmusic_album_default_highcontrast.svg")
                );
                m_bAlbumArtImageDefault = true;
            }
            else
            {
                m_albumArtImage.BackgroundImage = m_playerUiArg.AlbumArtUrl;
                m_bAlbumArtImageDefault = false;
            }

            Log.Debug(Tags.Tag, "");

            // Whether a field counts as empty is judged only by its length. A title made of spaces
            // is treated as present.
            bool bTitleEmpty = false;
            if (m_playerUiArg.Title.Length == 0)
            {
                bTitleEmpty = true;
            }
            bool bArtistEmpty = false;
            if (m_playerUiArg.Artist.Length == 0)
            {
                bArtistEmpty = true;
            }
            string titleText = "";
            // Falls back to the localized "unknown" text only when both fields are empty. If just
            // one is empty, both are still passed to joinString, with the artist first.
            if (bTitleEmpty && bArtistEmpty)
            {
                titleText = TextResources.Resources.COM_SID_UNKNOWN;
            }else{
                titleText = UIUtils.joinString(m_playerUiArg.Artist, m_playerUiArg.Title, "|");
            }
            Log.Debug(Tags.Tag, "spotify.titleText:" + titleText);

            // The text is reassigned only when it changes, so repeated updates with the same
            // metadata do not disturb a scroll already in progress. Auto-scroll is turned off and
            // on around the assignment so that it is re-enabled for the new text.
            if( m_titleText.Text != titleText )
            {
                m_titleText.EnableAutoScroll = false;
                m_titleText.Text = titleText;
                m_titleText.EnableAutoScroll = true;
            }

            // The comparisons are exact and case-sensitive. Any state other than "PLAYING",
            // including unknown values, pauses the equalizer animation.
            if (m_playerUiArg.PlayerState == "PLAYING")
            {
                m_equalizerImage.Play();
            }
            else if (m_playerUiArg.PlayerState == "PAUSED")
            {
                m_equalizerImage.Pause();
            }
            else // "STOPPED"
            {
                m_equalizerImage.Pause();
            }

            Log.Info(Tags.Tag,"finished");
        }

        /// <summary>
        /// Uses the contrast flag passed in by the event rather than querying UIUtils again. Album
        /// art loaded from a URL is left untouched.
        /// </summary>
        public override void OnContrastChanged(bool bHighContrast)
        {
            Log.Info(Tags.Tag, "");
            m_layout.BackgroundImage = UIUtils.SelectByHighContrast( bHighContrast, 
                UIUtils.getResourceFullPath("/Flux/tvmusic_bg_small_spotify.png"),
                UIUtils.getResourceFullPath("/Flux/tvmusic_bg_small_spotify_highcontrast.png") );
            if( m_bAlbumArtImageDefault )
            {
                m_albumArtImage.BackgroundImage = UIUtils.SelectByHighContrast( bHighContrast, 
                    UIUtils.getResourceFullPath("/Flux/tvmusic_album_default.svg"),
                    UIUtils.getResourceFullPath("/Flux/tvmusic_album_default_highcontrast.svg") );
            }
        }
    }
}
