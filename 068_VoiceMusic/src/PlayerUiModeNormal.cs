/*
 * Builds a hidden music-player panel on the shared root layout when constructed, then refreshes it
 * from each PlayerUiArg passed to UpdateContent. The panel is a horizontal root holding one
 * vertical column with three rows: an info row (album art or an animated equalizer, then title and
 * artist, then a provider logo), a progress row (play-state icon and progress bar), and a
 * sound-wall hint row that appears only for Bluetooth playback on devices that support the sound
 * wall. updateContent first settles the logo width and the hint visibility, caching each choice in
 * an enum field so that layouts are redone only when the choice changes. It then refreshes the
 * logo, art, play state, texts, timing and the spoken summary that getTts returns. Show,
 * updateTimingInfo and OnContrastChanged read the stored argument, so UpdateContent must run
 * before them, and Destroy tears down every view this class created, leaves first and the root
 * panel last.
 */
using System;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;
using VoiceAssistantMusicTextResources;

namespace VoiceMusic
{
    class PlayerUiModeNormal : PlayerUiParent
    {
        /// <summary>
        /// Last argument given to UpdateContent, and null until then. updateContent writes the
        /// Spotify logo path back into it so that updateCpLogoInfo shows that logo.
        /// </summary>
        private PlayerUiArg m_playerUiArg;
        /// <summary>
        /// Logo width that was last applied. Starting at Unknown makes the first updateContent
        /// apply one of the two widths and lay out again; later calls lay out again only when the
        /// provider kind changes.
        /// </summary>
        private UiCpType m_uiCpType = UiCpType.Unknown;
        /// <summary>
        /// Same caching for the hint row. Unknown makes the first update set the column size,
        /// background and hint visibility; after that they are touched only when visibility flips.
        /// </summary>
        private HintVisibility m_hintVisibility = HintVisibility.Unknown;

        // ui
        private Layout m_layout = null;
        private Layout m_layout1V = null;
        private Layout m_layout1V1H = null;
        private Layout m_layout1V2H = null;
        private Layout m_albumArtLayout = null;
        private FrameImageBox m_equalizerImage = null;
        private ImageBox m_albumArtImage = null;
        private Layout m_mediaInfoLayout = null;
        private TextBox m_titleTextBox = null;
        private TextBox m_artistTextBox = null;
        private ImageBox m_cpLogoImage = null;
        private Layout m_playStateLayout = null;
        private ImageBox m_playStateImage = null;
        private ProgressBarStack m_progressBar = null;
        private Layout m_layoutHint = null;
        private TextBox m_soundWallHint_1 = null;
        private TextBox m_soundWallHint_2 = null;
        /// <summary>
        /// High-contrast state read in createScene and replaced by OnContrastChanged. updateContent
        /// uses it when it swaps the column background.
        /// </summary>
        private bool m_bHighContrast;
        /// <summary>
        /// True while the art slot shows the bundled placeholder rather than AlbumArtUrl.
        /// OnContrastChanged swaps the art image only when this is set, so a fetched cover is left
        /// alone.
        /// </summary>
        private bool m_bAlbumArtImageDefault = true;

        // tts
        private string m_ttsContent = "";

        /// <summary>
        /// The whole view tree is built here and left hidden. UpdateContent must supply content
        /// before Show is called.
        /// </summary>
        public PlayerUiModeNormal()
        {
            Log.Info("");

            createScene();
        }

        /// <summary>
        /// Views are destroyed before the base class runs its own Destroy.
        /// </summary>
        public override void Destroy()
        {
            Log.Info("");

            destroyScene();

            base.Destroy();
        }

        public override void Show()
        {
            Log.Info("");

            // With no root panel there is nothing to show.
            if (m_layout == null)
            {
                return;
            }

            m_layout.Show();
            // Plays or pauses the equalizer animation to match the stored player state. This reads
            // m_playerUiArg, so UpdateContent must have run before Show.
            updateEqualizerIcon();
        }

        public override void Hide()
        {
            Log.Info("");

            if (m_layout != null)
            {
                m_layout.Hide();
            }
        }

        public override void UpdateContent(PlayerUiArg playerUiArg)
        {
            Log.Info("");
            // Stored first because updateContent and its helpers read the field, not only the
            // argument.
            m_playerUiArg = playerUiArg;
            updateContent(m_playerUiArg);
        }

        private void createScene()
        {
            Log.Info("start");

            // m_layout marks a built tree, so the build runs at most once per instance.
            if (m_layout != null)
            {
                Log.Info("view alredy created, finish");
                return;
            }

            // Read once here for the initial background. Later changes arrive through
            // OnContrastChanged.
            var bHighContrast = UIUtils.IsHighContrast();
            m_bHighContrast = bHighContrast;
            Log.Info("bHighContrast:" + bHighContrast);

            m_layout = new Layout(LayoutTypes.Horizontal);
            // The root spans a 240 by 135 unit grid and fills its parent; the column inside it
            // uses 69 by 22 of those units.
            m_layout.UnitSize = new UnitSize(240, 135);
            if (Dbg.UiDebugShowLayout)
            {
                m_layout.BackgroundColor = new Color(0.1f, 0.3f, 0.3f, 0.5f);
            }
            m_layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            m_layout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            // In a right-to-left UI the panel is vertically centred on the right edge; otherwise
            // it sits on the left.
            if (SystemProperty.Instance.UIDirection == UIDirection.RTL)
            {
                m_layout.LayoutParam.Align = Aligns.VCenterRight;
            }
            else
            {
                m_layout.LayoutParam.Align = Aligns.Left;
            }

            m_layout.LayoutParam.Padding.Top = 4;
            m_layout.LayoutParam.Padding.Left = 5;
            m_layout.LayoutParam.Padding.Right = 5;
            m_layout.LayoutParam.ItemGap = 0;
            m_layout.LayoutParam.ExpandWidthToUIArea = true;

            // add layout to RootLayout
            RootLayout root = VoiceMusic.UICommon.GetRootLayout();
            // The panel is attached to the shared root layout and laid out before its column and
            // rows are built under it.
            root.Add(m_layout);
            root.UpdateLayout();
            m_layout.UpdateLayout();

            m_layout1V = new Layout(LayoutTypes.Vertical);
            // A height of 22 units is the size without hints. updateContent switches between 22
            // and 33 as the hint row is hidden or shown, and swaps the background image with it.
            m_layout1V.UnitSize = new UnitSize(69, 22);
            if (Dbg.UiDebugShowLayout)
            {
                m_layout1V.BackgroundColor = new Color(0.1f, 0.2f, 0.2f, 0.3f);
            }
            m_layout1V.LayoutParam.ItemGap = 0;
            m_layout1V.BackgroundImage = UIUtils.SelectByHighContrast(bHighContrast, UIUtils.getResourceFullPath("/Flux/tvmusic_bg_full.png"), UIUtils.getResourceFullPath("/Flux/tvmusic_bg_full_highcontrast.png"));
            m_layout.Add(m_layout1V);
            m_layout.UpdateLayout();

            // Rows appear in the column in call order: the info row, then the progress row, then
            // the hint row.
            createInfoSection();
            createProgressBarSection();
            createSoundWallHint();

            // hide view by default
            m_layout.Hide();
            Log.Info("finish");
        }

        private void createInfoSection()
        {
            Log.Debug("");

            // layout1V1H: Layout - Horizontal
            //              + albumArtLayout
            //              + mediaInfoLayout
            //              + cpLogoImage
            m_layout1V1H = new Layout(LayoutTypes.Horizontal);
            // Info row of 69 by 13 units holding, left to right, the 9 by 9 art slot, the text
            // column and the provider logo.
            m_layout1V1H.UnitSize = new UnitSize(69, 13);
            if (Dbg.UiDebugShowLayout)
            {
                m_layout1V1H.BackgroundColor = new Color(0.3f, 0.6f, 0.4f, 0.3f);
            }
            m_layout1V1H.LayoutParam.Rearrange = RearrangeRules.HtoH;
            m_layout1V1H.LayoutParam.Padding.Top = 3;
            m_layout1V1H.LayoutParam.Padding.Left = 3;
            m_layout1V1H.LayoutParam.Padding.Right = 3;
            m_layout1V1H.LayoutParam.Padding.Bottom = 1;
            m_layout1V.Add(m_layout1V1H);

            // albumArtLayout
            // visualizionImage
            // equalizerImage
            m_albumArtLayout = new Layout(LayoutTypes.Vertical);
            // One 9 by 9 slot is shared by the album art image and the equalizer animation. Both
            // start hidden, and after each updateContent exactly one of them is visible.
            m_albumArtLayout.UnitSize = new UnitSize(9, 9);
            if (Dbg.UiDebugShowLayout)
            {
                m_albumArtLayout.BackgroundColor = new Color(0.4f, 0.2f, 0.2f, 0.2f);
            }
            m_albumArtLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Auto;
            m_albumArtLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Auto;
            m_layout1V1H.Add(m_albumArtLayout);

            m_albumArtImage = new ImageBox();
            m_albumArtImage.UnitSize = new UnitSize(9, 9);
            if (Dbg.UiDebugShowLayout)
            {
                m_albumArtImage.BackgroundColor = new Color(0.2f, 0.7f, 0.2f, 0.7f);
            }
            m_albumArtImage.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Auto;
            m_albumArtImage.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Auto;
            m_albumArtLayout.Add(m_albumArtImage);
            m_albumArtImage.Hide();

            m_equalizerImage = new FrameImageBox();
            m_equalizerImage.UnitSize = new UnitSize(9, 9);
            if (Dbg.UiDebugShowLayout)
            {
                m_equalizerImage.BackgroundColor = new Color(0.9f, 0.2f, 0.2f, 0.3f);
            }
            m_equalizerImage.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Auto;
            m_equalizerImage.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Auto;

            // The equalizer is a frame animation loaded from a JSON file. updateEqualizerIcon
            // plays it only while the state is PLAYING and pauses it otherwise.
            m_equalizerImage.JsonFilePath = UIUtils.getResourceFullPath("/Flux/ic_s_equalizer.json");
            m_equalizerImage.LoopCount = -1;

            m_albumArtLayout.Add(m_equalizerImage);

            m_equalizerImage.Hide();

            // mediaInfoLayout: Layout - Vertical
            //      + Title
            //      + Artist
            m_mediaInfoLayout = new Layout(LayoutTypes.Vertical);
            // The text column matches the row width and is vertically centred, with the title
            // above the artist.
            m_mediaInfoLayout.UnitSize = new UnitSize(54, 9);
            if (Dbg.UiDebugShowLayout)
            {
                m_mediaInfoLayout.BackgroundColor = new Color(0.2f, 0.4f, 0.5f, 0.3f);
            }
            m_mediaInfoLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            m_mediaInfoLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Auto;
            m_mediaInfoLayout.LayoutParam.Align = Aligns.VCenter;
            m_mediaInfoLayout.LayoutParam.ItemGap = 0;
            m_mediaInfoLayout.LayoutParam.Rearrange = RearrangeRules.HtoH;
            m_layout1V1H.Add(m_mediaInfoLayout);

            m_titleTextBox = new TextBox("C_TextBoxSingleLine_01");
            m_titleTextBox.UnitSize = new UnitSize(43, 5);
            if (Dbg.UiDebugShowLayout)
            {
                m_titleTextBox.BackgroundColor = new Color(0.2f, 0.3f, 0.4f, 0.3f);
            }
            m_titleTextBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            m_titleTextBox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Auto;

            m_titleTextBox.PointSize = 24;
            m_titleTextBox.TextWeight = "QuavilorOneUI_600";
            m_titleTextBox.ThemeColor["TextColor"].ColorChip = "CC_Basic170"; ;
            m_titleTextBox.AutoScrollLoopDelay = 2;     // SECOND
            m_titleTextBox.OverflowOption = Text.Overflow.Scroll;
            m_mediaInfoLayout.Add(m_titleTextBox);

            m_artistTextBox = new TextBox("C_TextBoxSingleLine_01");
            m_artistTextBox.UnitSize = new UnitSize(43, 4);
            if (Dbg.UiDebugShowLayout)
            {
                m_artistTextBox.BackgroundColor = new Color(0.4f, 0.1f, 0.2f, 0.4f);
            }
            m_artistTextBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            m_artistTextBox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Auto;
            m_artistTextBox.PointSize = 20;
            m_artistTextBox.TextWeight = "QuavilorOneUI_400";
            m_artistTextBox.ThemeColor["TextColor"].ColorChip = "CC_Basic170"; ;
            m_artistTextBox.AutoScrollLoopDelay = 2;     // SECOND
            m_artistTextBox.OverflowOption = Text.Overflow.Scroll;
            m_mediaInfoLayout.Add(m_artistTextBox);

            // cpLogoImage
            m_cpLogoImage = new ImageBox();
            // The logo starts 6 units wide. updateContent widens it to 14 for Spotify and sets it
            // back to 6 for any other provider.
            m_cpLogoImage.UnitSize = new UnitSize(6, 6);
            if (Dbg.UiDebugShowLayout)
            {
                m_cpLogoImage.BackgroundColor = new Color(0.4f, 0.7f, 0.4f, 0.2f);
            }
            m_cpLogoImage.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Auto;
            m_cpLogoImage.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Auto;
            m_layout1V1H.Add(m_cpLogoImage);
        }

        private void createProgressBarSection()
        {
            Log.Debug("");

            // layout1V2H: Layout - Horizontal
            //              + playStateLayout
            //              + progressBar
            m_layout1V2H = new Layout(LayoutTypes.Horizontal);
            // Progress row: the play/pause icon on the left, then the bar.
            m_layout1V2H.UnitSize = new UnitSize(69, 8);
            m_layout1V2H.LayoutParam.Align = Aligns.Left;
            if (Dbg.UiDebugShowLayout)
            {
                m_layout1V2H.BackgroundColor = new Color(0.5f, 0.1f, 0.4f, 0.4f);
            }
            m_layout1V2H.LayoutParam.Rearrange = RearrangeRules.HtoH;
            m_layout1V2H.LayoutParam.Padding.Top = 1;
            m_layout1V2H.LayoutParam.Padding.Left = 3;
            m_layout1V.Add(m_layout1V2H);

            // playStateLayout
            m_playStateLayout = new Layout(LayoutTypes.Horizontal);
            m_playStateLayout.UnitSize = new UnitSize(5, 5);
            if (Dbg.UiDebugShowLayout)
            {
                m_playStateLayout.BackgroundColor = new Color(0.3f, 0.1f, 0.2f, 0.4f);
            }
            m_playStateLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Auto;
            m_playStateLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Auto;
            m_playStateLayout.LayoutParam.Align = Aligns.Center;

            m_playStateImage = new ImageBox();
            // The state icon is 2 by 2 units, centred in its 5 by 5 holder.
            m_playStateImage.UnitSize = new UnitSize(2, 2);
            if (Dbg.UiDebugShowLayout)
            {
                m_playStateImage.BackgroundColor = new Color(0.2f, 0.7f, 0.2f, 0.7f);
            }
            m_playStateImage.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Auto;
            m_playStateImage.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Auto;
            m_playStateLayout.Add(m_playStateImage);
            m_layout1V2H.Add(m_playStateLayout);

            // progressBar
            m_progressBar = new ProgressBarStack("C_ProgressBarStack_01");
            m_progressBar.UnitSize = new UnitSize(56, 6);
            if (Dbg.UiDebugShowLayout)
            {
                m_progressBar.BackgroundColor = new Color(0.1f, 0.3f, 0.1f, 0.4f);
            }
            // The bar uses a 0 to 1000 scale, so updateTimingInfo can map the position fraction to
            // an integer. It starts full until timing data arrives.
            m_progressBar.MaxValue = 1000;
            m_progressBar.CurrentValue = m_progressBar.MaxValue;
            // modify element
            TextBox currentValue1TextBox = (m_progressBar.GetElement("CurrentValue1") as TextBox);
            // The time labels of the bar's style template are looked up by element name. If a name
            // is absent or is not a TextBox, the cast gives null and that label keeps its template
            // styling.
            if (currentValue1TextBox != null)
            {
                Log.Debug("progressBar currentValue1 settings");

                if (Dbg.UiDebugShowLayout)
                {
                    currentValue1TextBox.BackgroundColor = new Color(0.2f, 0.3f, 0.2f, 0.7f);
                }
                currentValue1TextBox.PointSize = 16;
                currentValue1TextBox.TextWeight = "QuavilorOneUI_400";
                currentValue1TextBox.OverflowOption = Text.Overflow.LetterSplitOverLine;
                currentValue1TextBox.VerticalAlign = VerticalAlignment.Top;
            }
            TextBox totalValue1TextBox = (m_progressBar.GetElement("TotalValue1") as TextBox);
            if (totalValue1TextBox != null)
            {
                Log.Debug("progressBar totalValue1 settings");

                if (Dbg.UiDebugShowLayout)
                {
                    totalValue1TextBox.BackgroundColor = new Color(0.4f, 0.3f, 0.2f, 0.7f);
                }
                totalValue1TextBox.PointSize = 16;
                totalValue1TextBox.TextWeight = "QuavilorOneUI_400";
                totalValue1TextBox.OverflowOption = Text.Overflow.LetterSplitOverLine;
                totalValue1TextBox.VerticalAlign = VerticalAlignment.Top;
            }

            m_layout1V2H.Add(m_progressBar);
        }

        private void createSoundWallHint()
        {
            Log.Debug("");

            // Each hint line is 4 units tall, and the hint row is sized for two lines.
            int tempHintHeight = 4;

            // soundWallHint
            string soundWallTitleStr = UIUtils.GetSoundWallTitleStr();

            // Hint texts are built only here, once, and no other method in this class rewrites
            // them. The built-in English text is used when the resource string is null or empty,
            // and {0} is the placeholder filled in below.
            string tempHintStr_1 = TextResources.Resources.TV_SID_SOUNDWALL_MIX_GOTO;
            if (string.IsNullOrEmpty(tempHintStr_1))
            {
                tempHintStr_1 = "Go to {0} !";
            }

            string tempHintStr_2 = TextResources.Resources.TV_SID_SOUNDWALL_MIX_PRESS_HOLD_ON_REMOTE;
            if (string.IsNullOrEmpty(tempHintStr_2))
            {
                tempHintStr_2 = "Press and hold {0} on your remote!";
            }

            if (Dbg.LongHint)
            {
                tempHintStr_2 += " checking if string is much longer, how it looks?";
            }

            // The first line names the sound wall. With a title "X", the fallback becomes "Go to X
            // !", and a colon is appended when it is assigned.
            var tempHintStr_go = tempHintStr_1.Replace("{0}", soundWallTitleStr);

            string hintIcon = "";
            // The second line's {0} becomes a symbol chosen by TV type: the ≡ character on AOT
            // TVs, otherwise the escaped character below.
            if (AotTvApi.IsAotTv())
            {
                hintIcon = "≡";
            }
            else
            {
                hintIcon = "\uF013";
            }
            var tempHintStr_hold = tempHintStr_2.Replace("{0}", hintIcon);

            m_layoutHint = new Layout(LayoutTypes.Vertical);
            m_layoutHint.Name = "layoutHint";
            // Two hint lines of 4 units give a row 8 units tall.
            m_layoutHint.UnitSize = new UnitSize(69, tempHintHeight * 2);
            if (Dbg.UiDebugShowLayout)
            {
                m_layoutHint.BackgroundColor = new Color(0.3f, 0.2f, 0.1f, 0.3f);
            }
            m_layoutHint.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Auto;
            m_layoutHint.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Auto;
            m_layoutHint.LayoutParam.Rearrange = RearrangeRules.HtoH;
            m_layoutHint.LayoutParam.ItemGap = 0;
            m_layoutHint.LayoutParam.Align = Aligns.Left;
            m_layoutHint.LayoutParam.Padding.Left = 14;
            m_layoutHint.LayoutParam.Padding.Right = 3;

            // set as hide in default (To fix the quick create&delete case)
            m_layoutHint.Hide();

            m_soundWallHint_1 = new TextBox("C_TextBoxSingleLine_01");
            m_soundWallHint_1.UnitSize = new UnitSize(52, tempHintHeight);
            if (Dbg.UiDebugShowLayout)
            {
                m_soundWallHint_1.BackgroundColor = new Color(0.4f, 0.1f, 0.3f, 0.5f);
            }
            m_soundWallHint_1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Auto;
            m_soundWallHint_1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Auto;
            m_soundWallHint_1.PointSize = 20;
            m_soundWallHint_1.TextWeight = "QuavilorOneUI_700";
            m_soundWallHint_1.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";
            m_soundWallHint_1.Text = tempHintStr_go + ":";

            m_soundWallHint_1.OutStrokeWidth = 1;

            m_soundWallHint_1.VerticalAlign = VerticalAlignment.Center;
            m_soundWallHint_1.OverflowOption = Text.Overflow.HideWithEllipsis;

            // The second line uses a multi-line text style, unlike the single-line first line.
            m_soundWallHint_2 = new TextBox("C_TextBoxMultiLine_01");
            m_soundWallHint_2.UnitSize = new UnitSize(52, tempHintHeight);
            if (Dbg.UiDebugShowLayout)
            {
                m_soundWallHint_2.BackgroundColor = new Color(0.4f, 0.5f, 0.3f, 0.3f);
            }
            m_soundWallHint_2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Auto;
            m_soundWallHint_2.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Auto;
            m_soundWallHint_2.PointSize = 20;
            m_soundWallHint_2.TextWeight = "QuavilorOneUI_400";
            m_soundWallHint_2.ThemeColor["TextColor"].ColorChip = "CC_Basic170";
            m_soundWallHint_2.Text = tempHintStr_hold;

            m_soundWallHint_2.OutStrokeWidth = 1;

            m_soundWallHint_2.VerticalAlign = VerticalAlignment.Center;
            m_soundWallHint_2.OverflowOption = Text.Overflow.HideWithEllipsis;


            m_layoutHint.Add(m_soundWallHint_1);
            m_layoutHint.Add(m_soundWallHint_2);
            // The hint row joins the column last, below the progress row. It stays hidden until
            // updateContent decides it is needed.
            m_layout1V.Add(m_layoutHint);
            m_layout1V.UpdateLayout();
            Log.Info("finish");
        }

        private void destroyScene()
        {
            Log.Info("start");

            // Views are destroyed leaves first, then their holders, ending with the column and the
            // root panel. Each field is passed by reference to UIUtils.destroyView.
            UIUtils.destroyView(ref m_albumArtImage);
            UIUtils.destroyView(ref m_equalizerImage);
            UIUtils.destroyView(ref m_albumArtLayout);
            UIUtils.destroyView(ref m_titleTextBox);
            UIUtils.destroyView(ref m_artistTextBox);
            UIUtils.destroyView(ref m_mediaInfoLayout);
            UIUtils.destroyView(ref m_cpLogoImage);
            UIUtils.destroyView(ref m_layout1V1H);
            UIUtils.destroyView(ref m_playStateImage);
            UIUtils.destroyView(ref m_playStateLayout);
            UIUtils.destroyView(ref m_progressBar);
            UIUtils.destroyView(ref m_layout1V2H);
            UIUtils.destroyView(ref m_soundWallHint_1);
            UIUtils.destroyView(ref m_soundWallHint_2);
            UIUtils.destroyView(ref m_layoutHint);
            UIUtils.destroyView(ref m_layout1V);
            UIUtils.destroyView(ref m_layout);
            Log.Info("finish");
        }

        private void updateContent(PlayerUiArg playerUiArg)
        {
            Log.Info("start");

            Tizen.Tracer.TraceValue(0, "[VOICE_PERF][PlayerUI.cs] updateContent");

            Log.Debug("playerUiArg.CpId:" + playerUiArg.CpId);

            // Spotify gets its own bundled logo, written into the stored argument so that
            // updateCpLogoInfo shows it. ForceSpotifyIcon forces this branch for any provider.
            if ((playerUiArg.CpId == CPId.CP_ID_SPOTIFY) || Dbg.ForceSpotifyIcon)
            {
                Log.Debug("layout for Spotify, m_uiCpType:" + m_uiCpType);
                m_playerUiArg.CpIconPath = UIUtils.getResourceFullPath("/music_cplogo_spotify.png");
                // The logo width change and the relayout of the info row run only when the
                // provider kind differs from the last one applied.
                if (m_uiCpType != UiCpType.SpotifyCp)
                {
                    m_cpLogoImage.UnitSize.Width = 14;
                    m_layout1V1H.UpdateLayout();
                    m_uiCpType = UiCpType.SpotifyCp;
                }
            }
            else
            {
                Log.Debug("layout for otherCP, m_uiCpType:" + m_uiCpType);
                if (m_uiCpType != UiCpType.OtherCp) {
                    m_cpLogoImage.UnitSize.Width = 6;
                    m_layout1V1H.UpdateLayout();
                    m_uiCpType = UiCpType.OtherCp;
                }
            }

            // The hint row and the sound-wall background apply only to Bluetooth playback on
            // devices with sound-wall support. Every other case uses the compact 22-unit column.
            if ((playerUiArg.CpId == CPId.CP_ID_BLUETOOTH) &&  (Settings.IsSoundWallSupported()))
            {
                Log.Debug("Hint area should be shown, m_hintVisibility:" + m_hintVisibility);
                // With hints shown, the art slot shows the equalizer during media playback and the
                // album art on the no-media screen.
                if (m_playerUiArg.IsNoMediaUi)
                {
                    m_albumArtImage.Show();
                    m_equalizerImage.Hide();
                }
                else
                {
                    m_albumArtImage.Hide();
                    m_equalizerImage.Show();
                }
                if (m_hintVisibility != HintVisibility.Visible)
                {
                    // The column grows from 22 to 33 units to make room for the hint row and takes
                    // the sound-wall background. The text column is laid out again after the
                    // column.
                    m_layout1V.UnitSize = new UnitSize(69, 33);
                    m_layout1V.BackgroundImage = UIUtils.SelectByHighContrast(m_bHighContrast,UIUtils.getResourceFullPath("/Flux/SoundWall/soundwall_bg.png"),UIUtils.getResourceFullPath("/Flux/SoundWall/soundwall_bg_highcontrast.png"));
                    m_layoutHint.Show();          

                    m_layout1V.UpdateLayout();
                    m_mediaInfoLayout.UpdateLayout();

                    m_hintVisibility = HintVisibility.Visible;
                }                
            }
            else
            {
                Log.Debug("Hint area should be hidden, m_hintVisibility:" + m_hintVisibility);
                // Outside the sound-wall case, the slot always shows album art and never the
                // equalizer.
                m_albumArtImage.Show();
                m_equalizerImage.Hide();
                if (m_hintVisibility != HintVisibility.NonVisible)
                {
                    m_layout1V.UnitSize = new UnitSize(69, 22);
                    m_layout1V.BackgroundImage = UIUtils.SelectByHighContrast(m_bHighContrast,UIUtils.getResourceFullPath("/Flux/tvmusic_bg_full.png"),UIUtils.getResourceFullPath("/Flux/tvmusic_bg_full_highcontrast.png"));
                    m_layoutHint.Hide();

                    m_layout1V.UpdateLayout();
                    m_mediaInfoLayout.UpdateLayout();

                    m_hintVisibility = HintVisibility.NonVisible;
                }                
            }

            // These helpers read m_playerUiArg, which is the same object as playerUiArg here, so
            // they see the logo path set above. They must run after the branch that sets it.
            updateCpLogoInfo();
            updateAlbumArtInfo();
            updatePlayState();

            Log.Debug("");
            Log.Debug("playerUiArg.UiTitle:" + playerUiArg.UiTitle +
                "   playerUiArg.UiArtist:" + playerUiArg.UiArtist);
            // Title and artist text use UiTitle and UiArtist, while updateTtsInfo reads Title and
            // Artist.
            updateTitleInfo(playerUiArg);
            updateArtistInfo(playerUiArg);

            updateTimingInfo();
            updateTtsInfo();

            Log.Info("finished");
        }

        private void updateCpLogoInfo()
        {
            // The logo path is assigned only when it differs from the current one.
            if (m_cpLogoImage.BackgroundImage != m_playerUiArg.CpIconPath)
            {
                m_cpLogoImage.BackgroundImage = m_playerUiArg.CpIconPath;
            }
        }

        // albumArt
        private void updateAlbumArtInfo()
        {
            Log.Debug("");
            // change opacity for controllable state
            if (m_playerUiArg.IsNoMediaUi)
            {
                // The whole art slot, equalizer included, is dimmed to 30% on the no-media screen.
                m_albumArtLayout.Opacity = 0.3f;
            }
            else
            {
                m_albumArtLayout.Opacity = 1.0f;
            }

            string albumArtImagePath = "";
            // A null or empty AlbumArtUrl selects the bundled placeholder in its normal or
            // high-contrast form. Contrast is queried afresh here rather than taken from
            // m_bHighContrast.
            if (string.IsNullOrEmpty(m_playerUiArg.AlbumArtUrl))
            {
                var bHighContrast = UIUtils.IsHighContrast();
                Log.Info("bHighContrast:" + bHighContrast);
                albumArtImagePath = UIUtils.SelectByHighContrast(bHighContrast,UIUtils.getResourceFullPath("/Flux/tvmusic_album_default.svg"),UIUtils.getResourceFullPath("/Flux/tvmusic_album_default_highcontrast.svg"));
                m_bAlbumArtImageDefault = true;
            }
            else 
            {
                albumArtImagePath = m_playerUiArg.AlbumArtUrl;
                m_bAlbumArtImageDefault = false;
            }

            // check if AlbumArtUrl is same, return (to update only if it is changed, to avoid updating same resource)
            if (m_albumArtImage.BackgroundImage != albumArtImagePath)
            {
                m_albumArtImage.BackgroundImage = albumArtImagePath;
            }
        }

        // Play/Pause icon with Equalizer
        private void updatePlayState()
        {
            Log.Debug("");

            // The equalizer follows the same PLAYING test as the icon below.
            updateEqualizerIcon();

            string playMark = "";
            // PLAYING shows the play icon and PAUSED the pause icon. Any other state gives an
            // empty path, which is then assigned if it differs, clearing the icon.
            if (m_playerUiArg.PlayerState == PlayerUiArg.PlayerStates.PLAYING)
            {
                playMark = UIUtils.getResourceFullPath("/icon_music_play.png");
            }
            else if (m_playerUiArg.PlayerState == PlayerUiArg.PlayerStates.PAUSED)
            {
                playMark = UIUtils.getResourceFullPath("/icon_music_pause.png");
            }

            if (m_playStateImage.BackgroundImage != playMark)
            {
                m_playStateImage.BackgroundImage = playMark;
            }
        }

        private void updateEqualizerIcon()
        {
            if (m_playerUiArg.PlayerState == PlayerUiArg.PlayerStates.PLAYING)
            {
                m_equalizerImage.Play();
            }
            else
            {
                m_equalizerImage.Pause();
            }
        }

        private void updateTitleInfo(PlayerUiArg playerUiArg)
        {
            // The text is replaced only when it differs from what is shown.
            if (m_titleTextBox.Text != playerUiArg.UiTitle)
            {
                m_titleTextBox.Text = playerUiArg.UiTitle;
            }
        }

        private void updateArtistInfo(PlayerUiArg playerUiArg)
        {
            if (m_artistTextBox.Text != playerUiArg.UiArtist)
            {
                m_artistTextBox.Text = playerUiArg.UiArtist;
            }
        }

        /// <summary>
        /// A public override, so it can be called apart from UpdateContent. It reads only the
        /// stored argument.
        /// </summary>
        public override void updateTimingInfo()
        {
            float tempRate = 0;

            // change opacity for controllable state
            if (m_playerUiArg.IsNoMediaUi)
            {
                // On the no-media screen the progress row dims to 30%, and the bar empties with
                // blank labels.
                m_layout1V2H.Opacity = 0.3f;

                m_progressBar.CurrentValue = 0;
                m_progressBar.CurrentValue1Text = "";
                m_progressBar.TotalValue1Text = "";
            }
            else
            {
                // Needs a non-negative position and a positive duration, which also keeps the
                // division below from dividing by zero. For example, position 30000 and duration
                // 120000 give 0.25, so the bar value is 250 of 1000.
                if (m_playerUiArg.CurrentPosition >= 0 && m_playerUiArg.Duration > 0)
                {
                    m_layout1V2H.Opacity = 1.0f;

                    tempRate = ((float)m_playerUiArg.CurrentPosition) / ((float)m_playerUiArg.Duration);
                    // A position past the end is clamped. For example, 130000 of 120000 shows a
                    // full bar of 1000 rather than 1083.
                    if (tempRate > 1.0f)
                    {
                        tempRate = 1.0f;
                    }
                    m_progressBar.CurrentValue = (int)(tempRate * m_progressBar.MaxValue);

                    var currentStr = UIUtils.LongTimeToString(m_playerUiArg.CurrentPosition);
                    var totalStr = UIUtils.LongTimeToString(m_playerUiArg.Duration);
                    Log.Debug("current:" + currentStr + "  total:" + totalStr + "  (%):" + tempRate.ToString("P1"));
                    m_progressBar.CurrentValue1Text = UIUtils.LongTimeToString(m_playerUiArg.CurrentPosition);
                    m_progressBar.TotalValue1Text = UIUtils.LongTimeToString(m_playerUiArg.Duration);
                }
                else
                {
                    // Without usable timing, the bar is drawn full with blank labels, and the row
                    // opacity is not changed in this branch.
                    m_progressBar.CurrentValue = m_progressBar.MaxValue;
                    m_progressBar.CurrentValue1Text = "";
                    m_progressBar.TotalValue1Text = "";
                }
            }
        }

        private void updateTtsInfo()
        {
            string newTtsContent = "";

            // Priority runs from the no-media prompt, to the paused text, to "title,artist" built
            // from Title and Artist. For example, Title "Song" and Artist "Singer" give
            // "Song,Singer".
            if (m_playerUiArg.IsNoMediaUi)
            {
                Log.Debug("IsNoMediaUi");
                newTtsContent += TextResources.Resources.TV_SID_PLAY_MUSIC_YOUR_MOBILE_DEVICE;
            }
            else if (m_playerUiArg.PlayerState == PlayerUiArg.PlayerStates.PAUSED)
            {
                Log.Debug(".PAUSED");
                newTtsContent += TextResources.Resources.TV_SID_OOBE_PAUSED;
            }
            else
            {
                Log.Debug(" .PLAYING or other");
                newTtsContent += m_playerUiArg.Title;
                newTtsContent += ",";
                newTtsContent += m_playerUiArg.Artist;
            }
                        
            // Only the stored text changes here; nothing is spoken. Callers fetch the text through
            // getTts.
            if (m_ttsContent != newTtsContent)
            {
                m_ttsContent = newTtsContent;
            }
        }

        /// <summary>
        /// Returns the summary built by the last updateTtsInfo, or an empty string before the first
        /// update.
        /// </summary>
        public override string getTts()
        {
            return m_ttsContent;
        }

        /// <summary>
        /// Records the new contrast flag and swaps only the images that have a high-contrast
        /// variant.
        /// </summary>
        public override void OnContrastChanged(bool bHighContrast)
        {
            Log.Info("bHighContrast:" + bHighContrast);
            // m_playerUiArg must already be set, because its CpId chooses the background. The test
            // matches updateContent, so the background follows the current hint state.
            m_bHighContrast = bHighContrast;

            // background
            if ((m_playerUiArg.CpId == CPId.CP_ID_BLUETOOTH) && (Settings.IsSoundWallSupported()))
            {
                m_layout1V.BackgroundImage = UIUtils.SelectByHighContrast(bHighContrast,UIUtils.getResourceFullPath("/Flux/SoundWall/soundwall_bg.png"),UIUtils.getResourceFullPath("/Flux/SoundWall/soundwall_bg_highcontrast.png"));
            }
            else
            {
                m_layout1V.BackgroundImage = UIUtils.SelectByHighContrast(bHighContrast,UIUtils.getResourceFullPath("/Flux/tvmusic_bg_full.png"),UIUtils.getResourceFullPath("/Flux/tvmusic_bg_full_highcontrast.png"));
            }

            // albumArt, only if default image is shown.
            if(m_bAlbumArtImageDefault)
            {
                m_albumArtImage.BackgroundImage = UIUtils.SelectByHighContrast(bHighContrast, UIUtils.getResourceFullPath("/Flux/tvmusic_album_default.svg"),UIUtils.getResourceFullPath("/Flux/tvmusic_album_default_highcontrast.svg"));
            }
        }

        // private definitions ##################################################
        enum UiCpType
        {
            /// <summary>
            /// Unknown means no logo width has been applied yet.
            /// </summary>
            Unknown,
            SpotifyCp,
            OtherCp
        }

        /// <summary>
        /// Hint row state last applied by updateContent. Unknown means none has been applied yet.
        /// </summary>
        enum HintVisibility
        {
            Unknown,
            Visible,
            NonVisible,
        }
    }
}
