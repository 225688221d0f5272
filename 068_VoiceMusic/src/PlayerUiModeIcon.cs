/*
 * Shows a small corner badge with an animated equalizer and the content-provider logo from the
 * latest PlayerUiArg. The constructor builds the hidden badge once and adds it to the existing
 * root layout. UpdateContent stores the argument and refreshes the logo and the animation. Show
 * reuses the stored argument to resync the animation when the badge appears. OnContrastChanged
 * swaps the background between the normal and high-contrast image, which createScene first chose
 * from the contrast setting at build time.
 */
using Log = Tizen.Log;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;

namespace VoiceMusic
{
    class PlayerUiModeIcon : PlayerUiParent
    {
        // ---- variates: start ----
        private PlayerUiArg m_playerUiArg;
        // ---- variates: end ----

        // ---- UI: start ----
        private Layout m_layout;

        private FrameImageBox m_equalizerImage;
        private ImageBox m_cpLogoImage;
        // ---- UI: end ----

        public PlayerUiModeIcon()
        {
            Log.Debug("VOICEMUSIC", "");
            createScene();
        }

        public override void Destroy()
        {
            Log.Info("VOICEMUSIC", "");
            destroyScene();
            base.Destroy();
        }

        public override void Show()
        {
            Log.Info("VOICEMUSIC", "");
            if (m_layout == null)
            {
                return;
            }
            m_layout.Show();
            // updateEqualizerIcon reads m_playerUiArg, so UpdateContent must have been called at
            // least once before the badge is shown.
            updateEqualizerIcon();
        }

        public override void Hide()
        {
            Log.Info("VOICEMUSIC", "");
            if (m_layout != null)
            {
                m_layout.Hide();
            }
        }

        public override void UpdateContent(PlayerUiArg playerUiArg)
        {
            Log.Info("VOICEMUSIC", "");
            // The argument is kept so Show can later resync the equalizer without a new update.
            m_playerUiArg = playerUiArg;
            updateContent();
        }

        private void createScene()
        {
            Log.Info("VOICEMUSIC", "start");
            if (m_layout != null)
            {
                Log.Info("VOICEMUSIC", "view alredy created, finish");
                return;
            }
            bool bHighContrast = UIUtils.IsHighContrast();
            Log.Info("VOICEMUSIC", "bHighContrast:" + bHighContrast);

            Log.Debug("VOICEMUSIC","");
            m_layout = new Layout((LayoutTypes)1);
            m_layout.UnitSize = new UnitSize(19, 13);
            if (Dbg.UiDebugShowLayout)
            {
                m_layout.BackgroundColor = new Color(0.3f, 0.5f, 0.5f, 0.6f);
            }
            // Direction value 1 mirrors the badge: it is anchored top right with x offset -5,
            // otherwise top left with x offset 5, so either way it sits 5 units in from the edge
            // and 4 units down.
            if (SystemProperty.Instance.UIDirection == (UIDirection)1)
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
            // Positioning uses the pivot, so the offset is measured from the matching corner of
            // the badge itself.
            m_layout.PositionUsesPivotPoint = true;
            m_layout.LayoutParam.Align = (Aligns)2;
            m_layout.LayoutParam.Rearrange = (RearrangeRules)1;
            m_layout.LayoutParam.Padding.Top = 3;
            // The background is picked once here from the contrast setting read above; later
            // changes arrive through OnContrastChanged.
            m_layout.BackgroundImage = UIUtils.SelectByHighContrast(bHighContrast,
                 UIUtils.getResourceFullPath("/Flux/tvmusic_bg_small.png"), 
                 UIUtils.getResourceFullPath("/Flux/tvmusic_bg_small_highcontrast.png"));
            // The badge stays hidden until Show.
            m_layout.Hide();

            m_equalizerImage = new FrameImageBox();
            m_equalizerImage.UnitSize = new UnitSize(6, 6);
            if (Dbg.UiDebugShowLayout)
            {
                m_equalizerImage.BackgroundColor = new Color(0.6f, 0.5f, 0.3f, 0.4f);
            }
            m_equalizerImage.JsonFilePath = UIUtils.getResourceFullPath("/Flux/ic_s_equalizer.json");
            m_equalizerImage.LoopCount = -1;
            m_layout.Add(m_equalizerImage);

            Log.Debug("VOICEMUSIC", "");
            m_cpLogoImage = new ImageBox();
            m_cpLogoImage.UnitSize = new UnitSize(6, 6);
            if (Dbg.UiDebugShowLayout)
            {
                m_cpLogoImage.BackgroundColor = new Color(0.6f, 0.1f, 0.6f, 0.3f);
            }
            m_layout.Add(m_cpLogoImage);

            // The badge is laid out before being added to the root layout. Unlike the overlay
            // mode, this class neither creates nor destroys the root layout, so it must already
            // exist.
            m_layout.UpdateLayout();
            UICommon.GetRootLayout().Add(m_layout);
            Log.Info("VOICEMUSIC", "finish");
        }

        private void destroyScene()
        {
            Log.Info("VOICEMUSIC", "start");
            UIUtils.destroyView<FrameImageBox>(ref m_equalizerImage);
            UIUtils.destroyView<ImageBox>(ref m_cpLogoImage);
            // Children are destroyed before the layout that contains them.
            UIUtils.destroyView<Layout>(ref m_layout);
            Log.Info("VOICEMUSIC", "finish");
        }

        private void updateContent()
        {
            Log.Info("VOICEMUSIC", "start");
            // The icon path from the argument is used as is, with no provider-specific override,
            // and is set only when it changes.
            if (m_cpLogoImage.BackgroundImage != m_playerUiArg.CpIconPath)
            {
                m_cpLogoImage.BackgroundImage = m_playerUiArg.CpIconPath;
            }
            updateEqualizerIcon();
            Log.Info("VOICEMUSIC", "finished");
        }

        private void updateEqualizerIcon()
        {
            // This is the same exact match as the overlay: only "PLAYING" runs the animation, and
            // anything else pauses it.
            if (m_playerUiArg.PlayerState == "PLAYING")
            {
                m_equalizerImage.Play();
                return;
            }
            m_equalizerImage.Pause();
        }

        public override void OnContrastChanged(bool bHighContrast)
        {
            Log.Info("VOICEMUSIC", "");
            // m_layout is used without a null check, so this must only be called while the scene
            // exists.
            m_layout.BackgroundImage = UIUtils.SelectByHighContrast(bHighContrast, 
                UIUtils.getResourceFullPath("/Flux/tvmusic_bg_small.png"), 
                UIUtils.getResourceFullPath("/Flux/tvmusic_bg_small_highcontrast.png"));
        }
    }
}
