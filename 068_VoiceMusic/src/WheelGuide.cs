/*
 * Shows a one-time animated overlay that explains wheel rotation for previous and next, and limits
 * how often it appears. A counter stored in a text file is loaded lazily by Init. IsGuideNeeded
 * allows the guide while the counter is below GuideDisplayMax and the guide has not been counted
 * in this launch. IncGuideDisplayCounter counts it once per launch. Show builds a single instance
 * and starts a chain of animations, each started from the previous one's Finished handler: fade
 * in, rotate clockwise, rotate counter-clockwise, then either repeat or fade out and destroy the
 * views. Hide destroys the instance at once, without fading.
 */
using System;
using Tizen;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using VoiceAssistantMusicTextResources;

namespace VoiceMusic
{
    class WheelGuide
    {
        /// <summary>
        /// Single live instance. Show creates it only when this is null, and Hide nulls it.
        /// </summary>
        static private WheelGuide m_wheelGuide = null;
        private Layout m_layoutGuide = null;
        private Layout m_layoutImages = null;
        private FluxView m_viewImages = null;
        private ImageBox m_imageCircle = null;
        private ImageBox m_imageArrowCw = null;
        private ImageBox m_imageArrowCcw = null;
        private TextBox m_textGuide = null;

        private FluxAnimation m_animation = null;
        private const string WheelGuidCounterFile = "option_WheelGuideCounter";
        /// <summary>
        /// int.MinValue marks "not yet loaded from file", so Init reads the file only once per
        /// process.
        /// </summary>
        static int m_guideDisplayCouner = int.MinValue;
        /// <summary>
        /// Static, so it resets only when the process restarts. This makes the guide appear at most
        /// once per app launch.
        /// </summary>
        static bool m_bGuideCounterIncreased = false;
        private const int GuideDisplayMax = 5;

        /// <summary>
        /// Counts finished clockwise and counter-clockwise cycles. With AnimationCountMax 1, the
        /// first counter-clockwise completion raises it to 1, the loop stops and the guide fades
        /// out after one cycle.
        /// </summary>
        private int m_animationCount = 0;
        private const int AnimationCountMax = 1;

        /// <summary>
        /// Rotation axis for all orientation changes, so the images spin in the screen plane.
        /// </summary>
        private Vector3 m_axisZ = new Vector3(0, 0, 1);


        private WheelGuide()
        {
            Log.Info(Settings.DEBUG_TAG_NAME, "");
        }

        /// <summary>
        /// If the file cannot be read, the counter starts at 0 and is written back, so the next
        /// launch finds a file. Later calls do nothing once the counter holds a real value.
        /// </summary>
        static public void Init()
        {
            if (m_guideDisplayCouner == int.MinValue)
            {
                if(!FileSystem.ReadIntFromTxtFile(WheelGuidCounterFile, ref m_guideDisplayCouner))
                {
                    m_guideDisplayCouner = 0;
                    FileSystem.WriteIntToTxtFile(WheelGuidCounterFile, m_guideDisplayCouner);
                }
            }
        }

        /// <summary>
        /// The debug flag forces true before the wheel check and ignores both limits. Without it, a
        /// device with no wheel returns false without touching the counter file. Otherwise the
        /// result is true only if the guide has not been counted this launch and the stored count
        /// is below 5. For example, a count of 4 returns true and a count of 5 returns false.
        /// </summary>
        static public bool IsGuideNeeded()
        {
            if (Dbg.ForceArkWheelGuide)
            {
                Init();
                Log.Info(Settings.DEBUG_TAG_NAME, "Dbg.ForceArkWheelGuide:" + Dbg.ForceArkWheelGuide);
                return true;
            }

            if (!WheelDevice.IsWheelSupported())
            {
                Log.Debug(Settings.DEBUG_TAG_NAME, "ignored");
                return false;
            }

            Init();

            Log.Debug(Settings.DEBUG_TAG_NAME, "m_bGuideCounterIncreased:" + m_bGuideCounterIncreased);
            if(m_bGuideCounterIncreased)
            {
                Log.Info(Settings.DEBUG_TAG_NAME, "Already shown in this app launch, no more guide needed");
                return false;
            }

            Log.Info(Settings.DEBUG_TAG_NAME, "m_guideDisplayCouner:" + m_guideDisplayCouner);
            if ( m_guideDisplayCouner < GuideDisplayMax )
            {
                return true;
            }

            Log.Info(Settings.DEBUG_TAG_NAME, "Already shown max number, no more needed");
            return false;
        }

        /// <summary>
        /// Uses the same guards as IsGuideNeeded, so a forced or wheel-less display never changes
        /// the stored count.
        /// </summary>
        static public void IncGuideDisplayCounter()
        {
            if (Dbg.ForceArkWheelGuide)
            {
                Log.Info(Settings.DEBUG_TAG_NAME, "ignored Dbg.ForceArkWheelGuide:" + Dbg.ForceArkWheelGuide);
                return;
            }

            if (!WheelDevice.IsWheelSupported())
            {
                Log.Debug(Settings.DEBUG_TAG_NAME, "ignored");
                return;
            }

            Log.Info(Settings.DEBUG_TAG_NAME, "m_bGuideCounterIncreased:" + m_bGuideCounterIncreased);
            if (m_bGuideCounterIncreased)
            {
                Log.Info(Settings.DEBUG_TAG_NAME, "Already shown in this app launch, no more increase needed");
                return;
            }

            // Set before incrementing so that a second call in the same launch returns early and
            // counts nothing.
            m_bGuideCounterIncreased = true;

            // Because the test is <=, the count grows until it reaches 6 and then stays there. Any
            // value of 5 or more already makes IsGuideNeeded false.
            if (m_guideDisplayCouner <= GuideDisplayMax)
            {
                m_guideDisplayCouner++;
            }

            Log.Info(Settings.DEBUG_TAG_NAME, "m_guideDisplayCouner:" + m_guideDisplayCouner);
            // Written on every counted call, even when the count is already capped, so the file
            // always matches memory.
            FileSystem.WriteIntToTxtFile(WheelGuidCounterFile, m_guideDisplayCouner);
        }

        /// <summary>
        /// Views are built before AnimationShow runs, because every animation targets them.
        /// </summary>
        static public void Show(Layout layout)
        {
            Log.Info(Settings.DEBUG_TAG_NAME, "");
            if (m_wheelGuide == null)
            {
                m_wheelGuide = new WheelGuide();
                m_wheelGuide.Initialize(layout);
                m_wheelGuide.AnimationShow();
            }
        }

        /// <summary>
        /// Destroys the views immediately with no fade-out, unlike the end of the animation chain.
        /// </summary>
        static public void Hide()
        {
            Log.Info(Settings.DEBUG_TAG_NAME, "");
            if (m_wheelGuide != null)
            {
                m_wheelGuide.Destroy();
                m_wheelGuide = null;
            }
        }

        /// <summary>
        /// Builds a vertical stack under layoutParent: a background panel holding a 20x20 image
        /// area above a text line. Inside the image area, the wheel circle and two arrow images are
        /// stacked in a FluxView.
        /// </summary>
        private void Initialize(Layout layoutParent)
        {
            Log.Info(Settings.DEBUG_TAG_NAME, "");
            m_layoutGuide = new Layout(LayoutTypes.Linear);
            m_layoutGuide.UnitSize = new UnitSize(66, 29);
            // Starts fully transparent so that AnimationShow can fade it in from 0.
            m_layoutGuide.Opacity = 0f;
            m_layoutGuide.LayoutParam.Rearrange = RearrangeRules.Vertical;
            m_layoutGuide.LayoutParam.ItemGap = 0;
            m_layoutGuide.LayoutParam.Padding.Top = 1;
            m_layoutGuide.LayoutParam.Padding.Bottom = 3;
            m_layoutGuide.LayoutParam.Align = Aligns.Center;
            m_layoutGuide.BackgroundImage = UIUtils.getResourceFullPath("/ARK/img_arkdial_keyguide_bg.svg");
            layoutParent.Add(m_layoutGuide);

            m_layoutImages = new Layout(LayoutTypes.Linear);
            m_layoutImages.UnitSize = new UnitSize(20, 20);
            if (Dbg.UiDebugShowLayout) m_layoutImages.BackgroundColor = new Color(0.0f, 0.4f, 0.1f, 0.7f);
            m_layoutImages.LayoutParam.Rearrange = RearrangeRules.Vertical;
            m_layoutImages.LayoutParam.ItemGap = 0;
            m_layoutImages.LayoutParam.Align = Aligns.Center;
            m_layoutGuide.Add(m_layoutImages);

            m_viewImages = new FluxView();
            m_viewImages.UnitSize = new UnitSize(20, 20);
            if (Dbg.UiDebugShowLayout) m_viewImages.BackgroundColor = new Color(0.7f, 0.2f, 0.3f, 0.3f);
            m_layoutImages.Add(m_viewImages);

            m_imageCircle = new ImageBox();
            m_imageCircle.UnitSize = new UnitSize(18, 18);
            m_imageCircle.UnitPosition = new UnitPosition(1, 1);
            m_imageCircle.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            m_imageCircle.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            m_imageCircle.BackgroundImage = UIUtils.getResourceFullPath("/ARK/img_wheel_n.png");
            m_viewImages.Add(m_imageCircle);

            m_imageArrowCw = new ImageBox();
            m_imageArrowCw.UnitSize = new UnitSize(20, 20);
            m_imageArrowCw.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            m_imageArrowCw.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            // The clockwise arrow starts at -30 degrees, where AnimationRotateCw also resets it.
            m_imageArrowCw.Orientation = new Rotation(new Radian(new Degree(-30)), m_axisZ);
            m_imageArrowCw.BackgroundImage = UIUtils.getResourceFullPath("/ARK/img_wheel_rotateguide_right.png");
            m_viewImages.Add(m_imageArrowCw);

            m_imageArrowCcw = new ImageBox();
            m_imageArrowCcw.UnitSize = new UnitSize(20, 20);
            m_imageArrowCcw.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            m_imageArrowCcw.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            // The counter-clockwise arrow starts hidden, because the clockwise step plays first.
            m_imageArrowCcw.Opacity = 0f;
            m_imageArrowCcw.BackgroundImage = UIUtils.getResourceFullPath("/ARK/img_wheel_rotateguide_left.png");
            m_viewImages.Add(m_imageArrowCcw);

            var str_previous = VoiceAssistantMusicTextResources.TextResources.Resources.SID_PREVIOUS_VOICE;
            // If a text resource is empty or null, it falls back to a fixed English word, so the
            // label never shows only " / ".
            if (string.IsNullOrEmpty(str_previous))
            {
                str_previous = "previous";
            }
            var str_next = VoiceAssistantMusicTextResources.TextResources.Resources.COM_SID_NEXT_ABBR_8;
            if (string.IsNullOrEmpty(str_next))
            {
                str_next = "next";
            }
            string str_text = str_previous + " / " + str_next;
            m_textGuide = new TextBox("C_TextBoxSingleLine_01");
            m_textGuide.UnitSize = new UnitSize(60, 5);
            if (Dbg.UiDebugShowLayout) m_textGuide.BackgroundColor = new Color(0.2f, 0.3f, 0.5f, 0.3f);
            m_textGuide.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            m_textGuide.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            m_textGuide.PointSize = 24;
            m_textGuide.ThemeColor["TextColor"].ColorPreset = "CP_Info1100A";
            m_textGuide.TextWeight = "QuavilorOneUI_600";
            m_textGuide.VerticalAlign = VerticalAlignment.Center;
            m_textGuide.HorizontalAlign = HorizontalAlignment.Center;
            m_textGuide.OverflowOption = 2;
            m_textGuide.Text = str_text;
            m_layoutGuide.Add(m_textGuide);
            // Relayouts the parent after all additions, so the new views are placed before the
            // fade-in starts.
            layoutParent.UpdateLayout();
        }

        private void AnimationShow()
        {
            Log.Info(Settings.DEBUG_TAG_NAME, "");
            // Each animation step first releases the previous animation, so only the newest one is
            // held in m_animation.
            AnimationClear();
            m_animation = new FluxAnimation(1000);
            m_animation.AnimateTo(m_layoutGuide, "Opacity", 1f, 0, 1000);
            m_animation.Finished += AnimationShowCompleted;
            m_animation.Play();
        }
        private void AnimationShowCompleted(object sender, EventArgs ea)
        {
            Log.Info(Settings.DEBUG_TAG_NAME, "");
            AnimationRotateCw();
        }

        private void AnimationHide()
        {
            Log.Info(Settings.DEBUG_TAG_NAME, "");
            AnimationClear();
            m_animation = new FluxAnimation(1000);
            // The fade runs from 500 to 1000 in the timeline, so the guide stays fully visible for
            // the first half before it fades.
            m_animation.AnimateTo(m_layoutGuide, "Opacity", 0f, 500, 1000);
            m_animation.Finished += AnimationHideCompleted;
            m_animation.Play();
        }
        /// <summary>
        /// Destroys the views after the fade-out. m_wheelGuide itself is left as it is.
        /// </summary>
        private void AnimationHideCompleted(object sender, EventArgs ea)
        {
            Log.Info(Settings.DEBUG_TAG_NAME, "");
            Destroy();
        }

        private void AnimationRotateCw()
        {
            Log.Info(Settings.DEBUG_TAG_NAME, "");
            AnimationClear();
            // Resets the arrow because the previous cycle's counter-clockwise step can leave the
            // clockwise arrow at +30.
            m_imageArrowCw.Orientation = new Rotation(new Radian(new Degree(-30)), m_axisZ);
            m_animation = new FluxAnimation(1500);
            // In the 1500 timeline, the arrow fades in between 500 and 833, turns from -30 to +30
            // degrees between 500 and 1500, and fades out between 1167 and 1500. The circle turns
            // to 179 degrees over the same span.
            m_animation.AnimateTo(m_imageArrowCw, "Opacity", 1f, 500, 833);
            m_animation.AnimateTo(m_imageArrowCw, "Opacity", 0f, 1167, 1500);
            m_animation.AnimateTo(m_imageArrowCw, "Orientation", new Rotation(new Radian(new Degree(30)), m_axisZ), 500, 1500);
            m_animation.AnimateTo(m_imageCircle, "Orientation", new Rotation(new Radian(new Degree(179)), m_axisZ), 500, 1500);
            m_animation.Finished += AnimationRotateCwCompleted;
            m_animation.Play();
        }
        private void AnimationRotateCwCompleted(object sender, EventArgs ea)
        {
            Log.Info(Settings.DEBUG_TAG_NAME, "");
            AnimationRotateCcw();
        }

        private void AnimationRotateCcw()
        {
            Log.Info(Settings.DEBUG_TAG_NAME, "");
            AnimationClear();
            m_imageArrowCcw.Orientation = new Rotation(new Radian(new Degree(30)), m_axisZ);
            m_animation = new FluxAnimation(1500);
            m_animation.AnimateTo(m_imageArrowCcw, "Opacity", 1f, 500, 833);
            m_animation.AnimateTo(m_imageArrowCcw, "Opacity", 0f, 1167, 1500);
            m_animation.AnimateTo(m_imageArrowCcw, "Orientation", new Rotation(new Radian(new Degree(-30)), m_axisZ), 500, 1500);
            // This mirrors the clockwise step: the arrow turns from +30 to -30 degrees and the
            // circle returns to 0 degrees, ready for another clockwise cycle.
            m_animation.AnimateTo(m_imageCircle, "Orientation", new Rotation(new Radian(new Degree(0)), m_axisZ), 500, 1500);
            m_animation.Finished += AnimationRotateCcwCompleted;
            m_animation.Play();
        }
        private void AnimationRotateCcwCompleted(object sender, EventArgs ea)
        {
            Log.Info(Settings.DEBUG_TAG_NAME, "");
            // With the debug flag set, the cycle repeats endlessly without counting, and the guide
            // never fades out by itself.
            if(Dbg.ForceArkWheelGuide)
            {
                Log.Info(Settings.DEBUG_TAG_NAME, "Dbg.ForceArkWheelGuide:" + Dbg.ForceArkWheelGuide);
                AnimationRotateCw();
                return;
            }

            m_animationCount++;
            Log.Info(Settings.DEBUG_TAG_NAME, "m_animationCount:" + m_animationCount);
            if (m_animationCount < AnimationCountMax)
            {
                AnimationRotateCw();
                return;
            }

            AnimationHide();
        }

        /// <summary>
        /// Null-conditional calls allow the first step, when no animation exists yet, and repeated
        /// calls.
        /// </summary>
        private void AnimationClear()
        {
            m_animation?.Stop();
            m_animation?.Clear();
            m_animation?.Dispose();
            m_animation = null;
        }

        private void Destroy()
        {
            Log.Info(Settings.DEBUG_TAG_NAME, "");
            // The animation is released first, before the views it targets are destroyed. Child
            // views go before their containers, and m_layoutGuide goes last.
            AnimationClear();
            UIUtils.destroyView<ImageBox>(ref m_imageCircle);
            UIUtils.destroyView<ImageBox>(ref m_imageArrowCw);
            UIUtils.destroyView<ImageBox>(ref m_imageArrowCcw);
            UIUtils.destroyView<FluxView>(ref m_viewImages);
            UIUtils.destroyView<Layout>(ref m_layoutImages);
            UIUtils.destroyView<TextBox>(ref m_textGuide);
            UIUtils.destroyView<Layout>(ref m_layoutGuide);
        }
    }
}
