using System;

using Newtonsoft.Json.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;
using Tizen.TV.System;

namespace Tizen.Tv.App.CoBA.VRView.NUI
{
    /// <summary>The keys of the pads that the launch checks turn off; the pads leave them out.</summary>
    internal static class DisUseKey
    {
        public static bool IsDisuseVolumeKey;
        public static bool IsDisuseToggleKey;
        public static bool IsDisuseSecureKey;
        public static bool IsDisuseDoneKey;
        public static bool IsDisusedRecondingsKey;
        public static bool IsDisusedBtnDTVPlayKey;
        public static bool IsDisusedBtnCHListKey;
        public static bool IsDisusedBtnScheculeManger;
        public static bool IsDisusedBtnPlayBack;
        public static bool IsDisuseCIMenuKey;
        public static bool IsDisuseSignalInfoKey;
        public static bool IsDisusedBtnTVKeyHome;
        public static bool IsDisusedBtnRecord;
        public static bool IsDisusedBtnTimeShift;
        public static bool IsDisusedBtnStop;
    }

    /// <summary>The launch's background checks, run on threads of their own.</summary>
    internal static class WorkThread
    {
        public static global::System.Threading.Thread ziggoCheckThread;
        public static global::System.Threading.Thread avoCheckThread;
    }

    /// <summary>
    /// The multi-view state (memory/multiscreen/info: its mode, "off" when single, and the
    /// focused app).
    /// </summary>
    internal static class MutiView
    {
        private static JObject Info()
        {
            try
            {
                string info = Vconf.GetString("memory/multiscreen/info");
                return string.IsNullOrEmpty(info) ? null : JObject.Parse(info);
            }
            catch (Exception e)
            {
                CommLogger.Error(e.Message);
                return null;
            }
        }

        public static bool IsMutiView => Info() is JObject info && (string)info["mode"] is string mode && mode != "off";

        public static string FocusId => (string)Info()?["focused_appid"];

        /// <summary>In multi-view the playback pad is for the focused app, not for a TV viewer.</summary>
        public static bool CheckMutiViewPlayBack()
        {
            return !IsMutiView || (FocusId != "org.tizen.tv-viewer" && FocusId != "org.tizen.tv-viewer-sub1");
        }
    }

    /// <summary>
    /// The AOV mode check the launch starts on its own thread; nothing in the presentation reads
    /// its result, so it only logs.
    /// </summary>
    internal static class Aov
    {
        public static void CheckAovMode()
        {
            CommLogger.Info("CheckAovMode");
        }

        public static void RegisterAvoNoti()
        {
            CommLogger.Info("RegisterAvoNoti");
        }
    }

    /// <summary>Whether the TV shows its own tuner (TV) or another source (memory/eden/source/current_source).</summary>
    internal static class TvSourceMgr
    {
        public enum TvMode
        {
            TV,
            Others,
        }

        public static TvMode CurrentTVMode
        {
            get
            {
                string source = SourceCheck.GetSourceType();
                return string.IsNullOrEmpty(source) || source.Contains("SOURCE_TYPE_TV") ? TvMode.TV : TvMode.Others;
            }
        }
    }

    /// <summary>The TV-access (accessibility) mode, in which the pads hide their arrows and icons.</summary>
    internal static class TVAccess
    {
        public static bool IsTVAccessMode { get; set; }
    }

    /// <summary>The sound of a pad's key (the TV's UI sounds).</summary>
    internal static class FeedBack
    {
        public static void PlaySound(string keyName)
        {
            switch (keyName)
            {
                case "Return":
                    AudioFeedback.Instance.Play(AudioFeedback.Pattern.Select);
                    break;
                case "XF86Back":
                case "XF86Exit":
                    AudioFeedback.Instance.Play(AudioFeedback.Pattern.Back);
                    break;
                default:
                    AudioFeedback.Instance.Play(AudioFeedback.Pattern.MoveNavigation);
                    break;
            }
        }
    }

    /// <summary>
    /// Closes the pad when nothing happens for a while: each start restarts the count; at its end
    /// the pad plays its exit.
    /// </summary>
    internal class ExitTimer
    {
        public enum TimerExitType
        {
            NORMAL_EXIT,
            MBR_INPUT_EXIT,
        }

        private Timer timer;
        private TimerExitType exitType;

        public static ExitTimer Instance { get; } = new ExitTimer();

        public void OnStartTimer(int seconds, TimerExitType type)
        {
            OnEndTimer();
            exitType = type;
            timer = new Timer((uint)seconds * 1000);
            timer.Tick += OnTick;
            timer.Start();
        }

        public void OnEndTimer()
        {
            if (timer != null)
            {
                timer.Tick -= OnTick;
                timer.Stop();
                timer.Dispose();
                timer = null;
            }
        }

        private bool OnTick(object sender, Timer.TickEventArgs e)
        {
            CommLogger.Error($"Exit timer expired: {exitType}");
            OnEndTimer();
            EventMgr.Instance.OnPlayExitEvent(ResourceDef.EXIT_REASON_ETC);
            CheckApi.SetPadShowVconf(0);
            return false;
        }
    }

    /// <summary>Taps (a mouse or touch) on the views a pad attaches.</summary>
    internal class Tap : IDisposable
    {
        private readonly TapGestureDetector detector = new TapGestureDetector();
        private readonly EventHandler<TapGestureDetector.DetectedEventArgs> handler;

        public Tap(EventHandler<TapGestureDetector.DetectedEventArgs> handler)
        {
            this.handler = handler;
            detector.Detected += handler;
        }

        public void Attach(View view)
        {
            if (view != null)
            {
                detector.Attach(view);
            }
        }

        public void Dispose()
        {
            detector.Detected -= handler;
            detector.DetachAll();
        }
    }

    /// <summary>The blurred backdrop behind the setting pad (the blur is not drawn).</summary>
    internal class BlurView : View
    {
    }

    /// <summary>The pads' one blurred backdrop: shown while the app is active.</summary>
    internal static class VrBlurView
    {
        private static BlurView blurView;

        public static BlurView GetBlurView()
        {
            if (blurView == null)
            {
                blurView = new BlurView { Name = "blurView", WidthResizePolicy = ResizePolicyType.FillToParent, HeightResizePolicy = ResizePolicyType.FillToParent };
                Window.Instance.GetDefaultLayer().Add(blurView);
                blurView.LowerToBottom();
            }
            return blurView;
        }

        public static void Active() => blurView?.Show();

        public static void DeActive() => blurView?.Hide();
    }
}
