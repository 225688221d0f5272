/*
 * Hosts the guide, selected-volume and the-other overlays in one full-size frame and shows at most
 * one of them at a time. ShowSoundDistributionView hides everything, records the requested type
 * and shows the matching child, seeded with the last stored volume. UpdateVolume passes the
 * previous and new volume to the child for the current type, then stores the new value and starts
 * a one-second timer. When the timer fires, that child resets its banner icon to the default, and
 * for VolumeAdjust it also sets its indicators for the settled volume.
 */
using MSView.Controls.Common;
using MSView.Controls.Sound;
using MSView.Models.MVLayout;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace MSView.Views.MVLayout
{
    internal class MVScreenSoundDistributionView : Layout
    {
        /// <summary>
        /// Starts as Guide, for which a timer tick does nothing; both ShowSoundDistributionView and
        /// UpdateVolume overwrite it.
        /// </summary>
        private SoundDistributionViewType currentType = SoundDistributionViewType.Guide;
        private SoundDistributionTheOtherView theOtherView;
        private SoundDistributionGuideView guideView;
        private SoundDistributionSelectedView selectedView;
        /// <summary>
        /// Last volume given to UpdateVolume, used as the "current" value compared against each new
        /// one. It starts at 0, so a VolumeAdjust or TheOther view shown before any update reads
        /// 0%.
        /// </summary>
        private int volumeValue;
        private Timer updateTimer;

        public MVScreenSoundDistributionView() : base(LayoutTypes.Frame)
        {
            Name = "MVScreenSoundDistributionView";
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            LayoutParam.Align = Aligns.Center;
            CreateUI();
            CreateTimer();
            // Runs after CreateUI so every child exists; the whole view stays hidden until
            // ShowSoundDistributionView is called.
            HideAll();
        }

        private void CreateUI()
        {
            guideView = new SoundDistributionGuideView();
            Add(guideView);
            theOtherView = new SoundDistributionTheOtherView();
            Add(theOtherView);
            selectedView = new SoundDistributionSelectedView();
            Add(selectedView);
        }

        private void CreateTimer()
        {
            // Interval of 1000 ms. OnTimerExpired returns false, so each Start produces a single
            // settle tick rather than a repeating one.
            updateTimer = new Timer(1000);
            updateTimer.Tick += OnTimerExpired;
        }

        private bool OnTimerExpired(object source, Timer.TickEventArgs e)
        {
            FSLogger.Error($"OnTimerExpired {currentType}");
            switch (currentType)
            {
                case SoundDistributionViewType.VolumeAdjust:
                    selectedView?.OnTimerExpired(volumeValue);
                    break;
                case SoundDistributionViewType.TheOther:
                    theOtherView?.OnTimerExpired();
                    break;
                default:
                    break;
            }
            // Returning false stops the NUI timer after this tick.
            return false;
        }

        public void ShowSoundDistributionView(SoundDistributionViewType type,
                                              ScreenInfo screen = ScreenInfo.ScreenInfo1)
        {
            FSLogger.Error($"ShowSoundDistributionView {type}, {screen}, {volumeValue}");
            currentType = type;
            HideAll();
            switch (type)
            {
                case SoundDistributionViewType.VolumeAdjust:
                    selectedView?.ShowView();
                    // Seeds the child with the stored volume through the one-value form, so the
                    // text and indicator opacity match it at once without animation.
                    selectedView?.UpdateVolumeUI(volumeValue);
                    break;
                case SoundDistributionViewType.TheOther:
                    theOtherView?.ShowTheOtherView();
                    theOtherView?.UpdateVolumeUI(volumeValue);
                    break;
                case SoundDistributionViewType.Guide:
                    guideView?.ShowGuideView(screen);
                    break;
                default:
                    break;
            }
            Show();
            this.UpdateLayout();
        }

        public void UpdateSoundDistributionGuideView(bool isHighContrast,
                                                     ScreenInfo screen = ScreenInfo.ScreenInfo1)
        {
            guideView?.UpdateGuideView(screen, isHighContrast);
        }

        public void HideAll()
        {
            selectedView?.HideView();
            guideView?.HideGuideView();
            theOtherView?.HideTheOtherView();
            Hide();
            this.UpdateLayout();
        }

        public void UpdateVolume(SoundDistributionViewType type, int vol)
        {
            FSLogger.Error($"UpdateVolume {type}, {vol}");
            currentType = type;
            switch (currentType)
            {
                case SoundDistributionViewType.VolumeAdjust:
                    // Old value first, new value second. For example, a stored 40 and vol 50 shows
                    // the plus icon and 50%. Equal values leave the banner untouched.
                    selectedView?.UpdateVolumeUI(volumeValue, vol);
                    break;
                case SoundDistributionViewType.TheOther:
                    theOtherView?.UpdateVolumeUI(volumeValue, vol);
                    break;
                default:
                    break;
            }
            // Stored only after the child has compared old and new, which is why this line follows
            // the switch.
            volumeValue = vol;
            updateTimer.Start();
        }
    }
}
