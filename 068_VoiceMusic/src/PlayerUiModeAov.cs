/*
 * Builds and drives a notification-level overlay showing one row with an animated equalizer, an
 * artist and title line, and a content-provider logo. The constructor sets up the shared root
 * layout and the window, builds the views once through createScene, and subscribes keys. Destroy
 * undoes these steps in reverse, tearing down the views before the root layout. Show and Hide only
 * toggle the inner row, which starts hidden. UpdateContent passes each PlayerUiArg to the
 * equalizer, text and logo updaters, which change a view only when its shown value or the logo
 * layout differs; m_uiCpType tracks the logo layout.
 */
using Log = Tizen.Log;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;

namespace VoiceMusic
{
    class PlayerUiModeAov : PlayerUiParent
    {
        /// <summary>
        /// Which logo width the row is laid out for. It is Unknown until the first UpdateContent,
        /// so the first logo update always applies one of the two widths.
        /// </summary>
        private enum UiCpType
        {
            Unknown = 0,
            SpotifyCp = 1,
            OtherCp = 2,
        };

        private UiCpType m_uiCpType = UiCpType.Unknown;

        // ---- UI: start ----
        private Layout m_layout;

        /// <summary>
        /// Inner row that holds every visible child; Show and Hide switch its visibility.
        /// </summary>
        private Layout m_uiLayout;

        private FrameImageBox m_equalizerImage;
        private TextBox m_titleText;

        private Layout m_gapLayout;
        private ImageBox m_cpLogoImage;
        private Layout m_gap2Layout;
        // ---- UI: end ----

        public PlayerUiModeAov()
        {
            Log.Debug("VOICEMUSIC", "");
            UICommon.CreateRootLayout();
            // The overlay runs as a top-level notification window that does not take app focus,
            // and these window settings are made before the scene is built.
            AppWindowManager.SetAppWindowType(WindowType.Notification);
            Window.Instance.SetNotificationLevel(NotificationLevel.Top);
            AppWindowManager.SetAppFocus(false);
            createScene();
            // Keys are subscribed only after the views exist, and Destroy unsubscribes them right
            // after the views are torn down.
            UICommon.SubscribeKeyAov();
        }

        public override void Destroy()
        {
            Log.Info("VOICEMUSIC", "");
            destroyScene();
            UICommon.UnsubscribeKeyAov();
            base.Destroy();
            // The root layout goes last, after the base class and after the outer layout that was
            // added to it has been destroyed.
            UICommon.DestroyRootLayout();
        }

        public override void Show()
        {
            Log.Info("VOICEMUSIC", "");
            // The outer layout marks that createScene has run, while the row it holds is what
            // actually changes visibility.
            if (m_layout != null)
            {
                m_uiLayout.Show();
            }
        }

        public override void Hide()
        {
            Log.Info("VOICEMUSIC", "");
            if (m_layout != null)
            {
                m_uiLayout.Hide();
            }
        }

        private void createScene()
        {
            Log.Info("VOICEMUSIC", "start");
            // A repeated call returns here, so the views are never built or added twice.
            if (m_layout != null)
            {
                Log.Info("VOICEMUSIC", "view alredy created, finish");
                return;
            }
            m_layout = new Layout((LayoutTypes)1);
            // The 219x135 container is added to the root layout, and both are laid out before any
            // children go in; its 49-unit top padding and 5-unit side padding offset the row
            // inside it.
            m_layout.UnitSize = new UnitSize(219, 135);
            if (Dbg.UiDebugShowLayout)
            {
                m_layout.BackgroundColor = new Color(0.1f, 0.3f, 0.3f, 0.5f);
            }
            m_layout.LayoutParam.WidthResizePolicy = (ResizePolicyTypes)4;
            m_layout.LayoutParam.HeightResizePolicy = (ResizePolicyTypes)4;
            m_layout.LayoutParam.Align = (Aligns)1;
            m_layout.LayoutParam.Padding.Top = 49;
            m_layout.LayoutParam.Padding.Left = 5;
            m_layout.LayoutParam.Padding.Right = 5;
            m_layout.LayoutParam.ItemGap = 0;
            RootLayout rootLayout = UICommon.GetRootLayout();
            rootLayout.Add(m_layout);
            rootLayout.UpdateLayout();
            m_layout.UpdateLayout();

            m_uiLayout = new Layout((LayoutTypes)1);
            // The row's 49-unit width equals the sum of its children: equalizer 7 + title 33 + gap
            // 2 + logo 6 + gap 1 = 49.
            m_uiLayout.UnitSize = new UnitSize(49, 7);
            if (Dbg.UiDebugShowLayout)
            {
                m_uiLayout.BackgroundColor = new Color(0.3f, 0.5f, 0.3f, 0.4f);
            }
            m_uiLayout.LayoutParam.Align = (Aligns)5;
            m_uiLayout.LayoutParam.Rearrange = (RearrangeRules)1;
            m_uiLayout.LayoutParam.ItemGap = 0;
            m_uiLayout.BackgroundImage = UIUtils.getResourceFullPath("/Flux/Bixby_AOV/HMP_bg.svg");
            m_layout.Add(m_uiLayout);
            m_layout.UpdateLayout();
            // The row starts hidden and appears only when Show is called.
            m_uiLayout.Hide();

            m_equalizerImage = new FrameImageBox();
            m_equalizerImage.UnitSize = new UnitSize(7, 7);
            if (Dbg.UiDebugShowLayout)
            {
                m_equalizerImage.BackgroundColor = new Color(0.2f, 0.5f, 0.3f, 0.4f);
            }
            // The animation is loaded from a JSON resource; it runs only when updateEqualizer
            // calls Play.
            m_equalizerImage.JsonFilePath = UIUtils.getResourceFullPath("/Flux/ic_s_equalizer.json");
            m_equalizerImage.LoopCount = -1;
            m_uiLayout.Add(m_equalizerImage);

            Log.Debug("VOICEMUSIC", "");
            m_titleText = new TextBox("C_TextBoxSingleLine_01");
            m_titleText.UnitSize = new UnitSize(33, 7);
            if (Dbg.UiDebugShowLayout)
            {
                m_titleText.BackgroundColor = new Color(0.1f, 0.1f, 0.6f, 0.5f);
            }
            m_titleText.LayoutParam.WidthResizePolicy = (ResizePolicyTypes)3;
            m_titleText.LayoutParam.HeightResizePolicy = (ResizePolicyTypes)2;
            m_titleText.PointSize = 20;
            m_titleText.TextWeight = "QuavilorOneUI_400";
            m_titleText.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";
            m_titleText.OverflowOption = (4 + 1);
            m_titleText.AutoScrollLoopCount = 0;
            m_titleText.AutoScrollLoopDelay = 2.0f;
            m_titleText.VerticalAlign = VerticalAlignment.Center;
            m_uiLayout.Add(m_titleText);

            Log.Debug("VOICEMUSIC", "");
            m_gapLayout = new Layout((LayoutTypes)1);
            if (Dbg.UiDebugShowLayout)
            {
                m_gapLayout.BackgroundColor = new Color(0.4f, 0.1f, 0.4f, 0.5f);
            }
            // A fixed 2-unit spacer sits between the title and the logo, and the 1-unit spacer
            // added after the logo closes the row.
            m_gapLayout.UnitSize = new UnitSize(2, 7);
            m_gapLayout.LayoutParam.WidthResizePolicy = (ResizePolicyTypes)1;
            m_gapLayout.LayoutParam.HeightResizePolicy = (ResizePolicyTypes)2;
            m_gapLayout.LayoutParam.ItemGap = 0;
            m_uiLayout.Add(m_gapLayout);

            m_cpLogoImage = new ImageBox();
            // The logo starts 6 units wide; updateCpLogoInfo widens it to 14 for the Spotify
            // layout and sets it back to 6 otherwise.
            m_cpLogoImage.UnitSize = new UnitSize(6, 6);
            m_cpLogoImage.LayoutParam.WidthResizePolicy = (ResizePolicyTypes)2;
            m_cpLogoImage.LayoutParam.HeightResizePolicy = (ResizePolicyTypes)2;
            m_uiLayout.Add(m_cpLogoImage);

            m_gap2Layout = new Layout((LayoutTypes)1);
            if (Dbg.UiDebugShowLayout)
            {
                m_gap2Layout.BackgroundColor = new Color(0.4f, 0.1f, 0.4f, 0.5f);
            }
            m_gap2Layout.UnitSize = new UnitSize(1, 7);
            m_gap2Layout.LayoutParam.WidthResizePolicy = (ResizePolicyTypes)1;
            m_gap2Layout.LayoutParam.HeightResizePolicy = (ResizePolicyTypes)2;
            m_gap2Layout.LayoutParam.ItemGap = 0;
            m_uiLayout.Add(m_gap2Layout);

            Log.Info("VOICEMUSIC", "finish");
        }

        private void destroyScene()
        {
            Log.Info("VOICEMUSIC", "start");
            // Children are destroyed before the row, and the row before the outer layout, the
            // reverse of how they were nested.
            UIUtils.destroyView<FrameImageBox>(ref m_equalizerImage);
            UIUtils.destroyView<TextBox>(ref m_titleText);
            UIUtils.destroyView<Layout>(ref m_gapLayout);
            UIUtils.destroyView<ImageBox>(ref m_cpLogoImage);
            UIUtils.destroyView<Layout>(ref m_gap2Layout);
            UIUtils.destroyView<Layout>(ref m_uiLayout);
            UIUtils.destroyView<Layout>(ref m_layout);
            Log.Info("VOICEMUSIC", "finish");
        }

        public override void UpdateContent(PlayerUiArg playerUiArg)
        {
            Log.Info("VOICEMUSIC", "start");
            // All three updaters use views from createScene without null checks, so this must only
            // run between construction and Destroy.
            updateEqualizer(playerUiArg);
            updateTextInfo(playerUiArg);
            updateCpLogoInfo(playerUiArg);
            Log.Info("VOICEMUSIC", "finished");
        }

        private void updateEqualizer(PlayerUiArg playerUiArg)
        {
            // This is an exact, case-sensitive string match: any other state, including an empty
            // or null one, pauses the animation.
            if (playerUiArg.PlayerState == "PLAYING")
            {
                m_equalizerImage.Play();
                return;
            }
            m_equalizerImage.Pause();
        }

        private void updateTextInfo(PlayerUiArg playerUiArg)
        {
            // Title and Artist must be non-null, since Length is read directly; empty strings are
            // allowed.
            bool bHasTitle = (playerUiArg.Title.Length > 0);
            bool bHasArtist = (playerUiArg.Artist.Length > 0);
            string textInfo = "";
            // The localized unknown text is used only when both values are empty; otherwise the
            // joiner gets the artist first, then the title, with " - " as separator.
            if (bHasTitle == false && bHasArtist == false)
            {
                textInfo = VoiceAssistantMusicTextResources.TextResources.Resources.COM_SID_UNKNOWN;
            }
            else
            {
                textInfo = UIUtils.joinString(playerUiArg.Artist, playerUiArg.Title, " - ");
            }
            Log.Debug("VOICEMUSIC", "textInfo:" + textInfo);
            // The text is replaced only when it differs, so repeated updates for the same song
            // leave a running scroll alone; on a change, auto scroll is off during the assignment
            // and turned back on for the new text.
            if (m_titleText.Text != textInfo)
            {
                m_titleText.EnableAutoScroll = false;
                m_titleText.Text = textInfo;
                m_titleText.EnableAutoScroll = true;
            }
        }

        private void updateCpLogoInfo(PlayerUiArg playerUiArg)
        {
            CPId cpId = playerUiArg.CpId;
            string logoPath = playerUiArg.CpIconPath;
            Log.Debug("VOICEMUSIC", "cpId:" + cpId);
            // Dbg.ForceSpotifyIcon takes this path for any provider. Here the bundled Spotify logo
            // replaces the icon path from the argument.
            if (cpId == CPId.CP_ID_SPOTIFY || Dbg.ForceSpotifyIcon)
            {
                Log.Debug("VOICEMUSIC", "layout for Spotify, m_uiCpType:" + m_uiCpType);
                logoPath = UIUtils.getResourceFullPath("/music_cplogo_spotify.png");
                // The width change and relayout run only when the provider type switches. At width
                // 14 the children add up to 57 units instead of 49, and the row is laid out again
                // to take in the new width.
                if (m_uiCpType != UiCpType.SpotifyCp)
                {
                    m_cpLogoImage.UnitSize.Width = 14;
                    m_uiLayout.UpdateLayout();
                    m_uiCpType = UiCpType.SpotifyCp;
                }
            }
            else
            {
                Log.Debug("VOICEMUSIC", "layout for otherCP, m_uiCpType:" + m_uiCpType);
                if (m_uiCpType != UiCpType.OtherCp)
                {
                    m_cpLogoImage.UnitSize.Width = 6;
                    m_uiLayout.UpdateLayout();
                    m_uiCpType = UiCpType.OtherCp;
                }
            }
            // The logo is reassigned only when the path changes, so an unchanged path is not set
            // again.
            if (m_cpLogoImage.BackgroundImage != logoPath)
            {
                m_cpLogoImage.BackgroundImage = logoPath;
            }
        }
    }
}
