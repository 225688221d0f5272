/*
 * Ties a full-screen screen effector, an Edje cover window, to the multiview state machine so that
 * transitions wait for its show and hide animations. The singleton builds the effector at
 * construction from a config of geometry, Edje group, image part and signal names. Init then
 * subscribes to the state machine's completion and change events. At a precondition or a failure,
 * the current effect type decides whether to start an animation, record in effectorStatus what is
 * awaited, and arm a one-second timer. The effector's own event or the timer tick then clears that
 * status and calls OnDone, and static Show, Hide and Stop members let other code drive the
 * effector directly.
 */
using System;
using System.Runtime.CompilerServices;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.ScreenOnScreen.Common;
using Tizen.TV.ScreenOnScreen.ScreenEffector;
using Tizen.TV.ScreenOnScreen.StateMachine;
using Tizen.TV.UIFW.UIConfig;
using MSView.Common;
using MSView.Models.Layout;
using MSView.Models.Multiview;
using MSView.Controls.StateChange;
using MSView.Controls.System;
using System.Threading.Tasks;

namespace MSView.Controls.Effector
{
    /// <summary>
    /// Implementing IScreenEffector lets the effector created in InitScreenEffector report its
    /// events back through OnScreenEffectorEvent.
    /// </summary>
    internal class EffectorManager : Singleton<EffectorManager>, IScreenEffector, IEffectorManager
    {
        /// <summary>
        /// The Edje group loaded from EdjeFilePath, and the part that receives the image from
        /// ImageContentFilePath.
        /// </summary>
        private const string FILE_GROUP = "MultiViewFirstCoverImage";
        private const string IMG_CONTENT_PART = "swal_image";

        /// <summary>
        /// Signal source and signal names handed to the effector config: set and animated
        /// show/hide, plus the completion signals of the two animations.
        /// </summary>
        private const string SIG_SOURCE = "prog";
        private const string SIG_SHOW = "show,set";
        private const string SIG_HIDE = "hide,set";
        private const string SIG_SHOW_ANIM = "show,motion";
        private const string SIG_HIDE_ANIM = "hide,motion";
        private const string SIG_SHOW_ANIM_DONE = "show,motion,fin";
        private const string SIG_HIDE_ANIM_DONE = "hide,motion,fin";
        /// <summary>
        /// Raised whenever the effector reports RemoveWind, before the pending-status check in
        /// OnScreenEffectorEvent.
        /// </summary>
        public delegate void onRemoveWind();
        public event onRemoveWind OnRemoveWind = null;
        /// <summary>
        /// Which completion is still owed to the state machine after an animation starts; None
        /// means no OnDone is pending.
        /// </summary>
        private enum EffectorStatus
        {
            None,
            ShowWaiting,
            HideWaiting
        }
        /// <summary>
        /// Static so the static Hide can read it: Init sets it and Terminate clears it.
        /// </summary>
        private static bool isIntialized;
        /// <summary>
        /// Changes away from NoAnimation only through SetEffectMode, and goes back to NoAnimation
        /// on Init and on a Cancel status.
        /// </summary>
        private EffectType effectType = EffectType.NoAnimation;
        private StateMachineControl stateMachine = null;
        private Timer screenEffectorWaiting = null;
        private EffectorStatus effectorStatus = EffectorStatus.None;
        private ScreenEffector screenEffector = null;
        private static string imageContentFilePath;
        
        /// <summary>
        /// The effector exists from construction, so the static Show and Hide work before Init, but
        /// stateMachine stays null and no events are subscribed until Init runs.
        /// </summary>
        private EffectorManager()
        {
            PreInitialize();
        }

        private void PreInitialize()
        {
            FSLogger.Info("PreInitialize EffectorManager");
            InitScreenEffector();
        }

        /// <summary>
        /// Must run before any transition that relies on the effector, because the status handlers
        /// call OnDone on the stateMachine reference stored here.
        /// </summary>
        public void Init()
        {
            FSLogger.Info("Init EffectorManager");
            this.stateMachine = Singleton<StateMachineControl>.GetInstance();
            this.effectType = EffectType.NoAnimation;
            isIntialized = true;
            AddCallback();
        }

        /// <summary>
        /// Only unsubscribes and clears the flag; the effector object itself is kept.
        /// </summary>
        public void Terminate()
        {
            FSLogger.Info("Terminate EffectorManager");
            isIntialized = false;
            RemoveCallback();
        }

        private void AddCallback()
        {
            Singleton<StateMachineControl>.GetInstance().OnCompleteStatus += OnCompleteStatus;
            Singleton<StateMachineControl>.GetInstance().OnChangeStatus += OnChangeStatus;
        }

        /// <summary>
        /// The stateMachine check means unsubscribing happens only if Init has run.
        /// </summary>
        private void RemoveCallback()
        {
            if (stateMachine != null)
            {
                Singleton<StateMachineControl>.GetInstance().OnCompleteStatus -= OnCompleteStatus;
                Singleton<StateMachineControl>.GetInstance().OnChangeStatus -= OnChangeStatus;
            }
        }

        /// <summary>
        /// Only PreCondition starts the show side, Fail starts the hide side, and Cancel resets the
        /// effect type; other statuses pass through untouched.
        /// </summary>
        private void OnCompleteStatus(MVState src, MVState dest, Status status, RequestInfo requestInfo)
        {
            FSLogger.Error(string.Format("OnCompleteStatus : {0}|{1}", status, requestInfo.Reason));
            using (new CheckTime("MSprofile EffectorManager "+ status.ToString()))
            {
                switch (status)
                {
                    case Status.PreCondition:
                        HandleScreenEffectorInPreCondition();
                        break;
                    case Status.Fail:
                        // Failures of the initial request are handled in OnChangeStatus, which
                        // hides the effector outright instead of animating.
                        if (requestInfo.Reason != RequestReason.Init)
                        {
                            HandleScreenEffectorInDone();
                        }

                        break;
                    case Status.Cancel:
                    {
                        // Resetting to NoAnimation lets the next SetEffectMode call take effect,
                        // since it only accepts a type while the current one is NoAnimation.
                        this.effectType = EffectType.NoAnimation;
                        FSLogger.Error(string.Format("{0}: {1}", status, effectType));
                        break;
                    }
                }
            }
        }

        private void OnChangeStatus(MVState src, MVState dest, Status status, RequestInfo requestInfo)
        {
            FSLogger.Error(string.Format("OnChangeStatus : {0}|{1}", status, requestInfo.Reason));
            using (new CheckTime("MSprofile EffectorManager "+ status.ToString()))
            {
                // A failed initial request hides the effector immediately, with no animation,
                // timer or OnDone from this class.
                if ((requestInfo.Reason == RequestReason.Init) && (status == Status.Fail))
                {
                    Hide();
                }
            }
        }

        /// <summary>
        /// Only FullScreenAnimation and the two wind rotation types act here; every other type does
        /// nothing.
        /// </summary>
        private void HandleScreenEffectorInPreCondition()
        {
            FSLogger.Error(string.Format("PreCondition: {0}", effectType));
            switch (effectType)
            {
                case EffectType.FullScreenAnimation:
                {
                    // Shows the application window only; OnDone is not called on this path.
                    Tizen.NUI.Window.Instance.Show();
                    break;
                }
                case EffectType.RotationAnimation_Wind:
                case EffectType.RotationAnimation_Horizontal_Wind:
                {
                    // While the screen is rotating, the animation is skipped and the state machine
                    // is released at once.
                    if (Singleton<AutoRotationControl>.GetInstance().CheckRotatingState())
                    {
                        stateMachine.OnDone();
                    }
                    else
                    {
                        ShowAnimation();
                        // From here OnDone is owed exactly once: by OnScreenEffectorEvent if the
                        // effector reports first, otherwise by the timer tick after one second.
                        effectorStatus = EffectorStatus.ShowWaiting;
                        SetEffectorWaitingTimer();
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// With forceOnDone the effector is hidden and the state machine released without waiting;
        /// otherwise the hide animation starts and the wait mirrors the show path.
        /// </summary>
        private void HandleScreenEffectorInDone(bool forceOnDone = false)
        {
            FSLogger.Error(string.Format("Done: {0}|{1}", effectType, forceOnDone));
            switch (effectType)
            {
                case EffectType.RotationAnimation_Wind:
                case EffectType.RotationAnimation_Horizontal_Wind:
                {
                    if (Singleton<AutoRotationControl>.GetInstance().CheckRotatingState())
                    {
                        stateMachine.OnDone();
                    }
                    else if (forceOnDone)
                    {
                        Hide();
                        effectorStatus = EffectorStatus.None;
                        stateMachine.OnDone();
                    }
                    else
                    {
                        // HideAnimation runs on a worker task and returns before the animation
                        // starts, so the timer bounds how long the transition waits.
                        HideAnimation();
                        effectorStatus = EffectorStatus.HideWaiting;
                        SetEffectorWaitingTimer();
                    }
                    break;
                }
            }
        }

        private void SetEffectorWaitingTimer()
        {
            FSLogger.Error("Set Effector Timer");
            // A 1000 ms fallback in case the effector never reports the animation as finished.
            screenEffectorWaiting = new Timer(1000);
            screenEffectorWaiting.Tick += ScreenEffectorWaitingCB;
            screenEffectorWaiting.Start();
        }

        private void UnSetEffectorWaitingTimer()
        {
            FSLogger.Error("UN SET Effector Timer");
            // Clearing the status together with stopping the timer keeps a late effector event or
            // a tick from calling OnDone a second time.
            effectorStatus = EffectorStatus.None;
            if (screenEffectorWaiting != null)
            {
                screenEffectorWaiting.Stop();
                screenEffectorWaiting = null;
            }
        }

        /// <summary>
        /// Returning false ends the timer after this single tick. After a hide wait, the effector
        /// is also asked to stop before the state machine is released.
        /// </summary>
        private bool ScreenEffectorWaitingCB(object source, Timer.TickEventArgs e)
        {
            FSLogger.Error(string.Format("m_ScreenEffectorWaitingCB {0}", effectorStatus));
            switch (effectorStatus)
            {
                case EffectorStatus.ShowWaiting:
                    effectorStatus = EffectorStatus.None;
                    stateMachine.OnDone();
                    break;
                case EffectorStatus.HideWaiting:
                    effectorStatus = EffectorStatus.None;
                    TryToStopScreenEffector();
                    stateMachine.OnDone();
                    break;
                // No wait is pending, so there is nothing to release.
                default:
                    FSLogger.Error("Something wrong");
                    break;
            }
            return false;
        }

        private void InitScreenEffector()
        {
            ScreenEffectorConfig config;
            GetScreenEffectorConfig(out config);
            this.screenEffector = new ScreenEffector(config, this);
        }
        
        private void TerminateScreenEffector()
        {
            this.screenEffector = null;
        }

        /// <summary>
        /// The window covers the maximum panel resolution, and the Edje file, image and signal
        /// names come from the constants and path properties of this class.
        /// </summary>
        private void GetScreenEffectorConfig(out ScreenEffectorConfig config)
        {
            config = new ScreenEffectorConfig
            {
                Title = "MV_WIND",
                Geometry = new ScreenEffectorConfig.GeometryInfo
                {
                    W = ResolutionConfig.MaximumPixelWidth,
                    H = ResolutionConfig.MaximumPixelHeight
                },
                Edje = new ScreenEffectorConfig.EdjeInfo
                {
                    File = new ScreenEffectorConfig.EdjeInfo.EdjeFile
                    {
                        Group = FILE_GROUP,
                        Path = EdjeFilePath
                    },

                    ImageContent = new ScreenEffectorConfig.EdjeInfo.EdjeImageContent()
                    {
                        Part = IMG_CONTENT_PART,
                        Path = ImageContentFilePath
                    },

                    Signal = new ScreenEffectorConfig.EdjeInfo.EdjeSignal
                    {
                        Source = SIG_SOURCE,
                        Show = SIG_SHOW,
                        Hide = SIG_HIDE,
                        ShowAnimation = SIG_SHOW_ANIM,
                        HideAnimation = SIG_HIDE_ANIM,
                        ShowAnimationDone = SIG_SHOW_ANIM_DONE,
                        HideAnimationDone = SIG_HIDE_ANIM_DONE
                    }
                }
            };
        }

        private string EdjeFilePath
        {
            get
            {
                // The compiled Edje file under the application's resource directory.
                return DB.PATH_RES + "/" + "edje/screeneffector.edj";
            }
        }

        /// <summary>
        /// Resolved on first use and cached in a static field, so the resource lookup runs once per
        /// process.
        /// </summary>
        private string ImageContentFilePath
        {
            get
            {
                if (imageContentFilePath == null)
                {
                    imageContentFilePath = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "BG_Main.png");
                    FSLogger.Error("Get ImageContentFilePath: [" + imageContentFilePath + "]");
                }
                return imageContentFilePath;
            }
        }

        /// <summary>
        /// RemoveWind is always forwarded. After that, any event that arrives while a wait is
        /// pending settles the wait: it clears the status, stops the timer and calls OnDone.
        /// </summary>
        public void OnScreenEffectorEvent(ScreenEffectorEvent effectorEvent)
        {
            FSLogger.CheckTime(string.Format("Effector Status:{0} Event:{1}", effectorStatus, effectorEvent));
            if (effectorEvent == ScreenEffectorEvent.RemoveWind)
            {
                OnRemoveWind?.Invoke();
            }

            if (effectorStatus == EffectorStatus.None)
            {
                return;
            }

            effectorStatus = EffectorStatus.None;
            UnSetEffectorWaitingTimer();

            // Only after a show animation does the 150 ms sleep block the calling thread before
            // OnDone.
            if (effectorEvent == ScreenEffectorEvent.ShowAnimationDone)
            {
                // When screen effect first cover and the logo in Android TV are over first cover
                global::System.Threading.Thread.Sleep(150);
            }
            stateMachine.OnDone();

        }


        // Static API
        // Show EffectorManager
        public static void Show(bool checkOffReason = false, bool useTimer = true, [CallerMemberName]string caller = "")
        {
            // When checkOffReason is set and multiview is being turned off for the ambient reason,
            // the effector is not shown.
            if (checkOffReason && Singleton<Exiter>.GetInstance().GetOffReason() == MultiViewOffReason.AMBIENT)
            {
                return;
            }
            FSLogger.Error("MSprofileMajor0" + " " + "Show ScreenEffector Start ...by " + caller);
            Singleton<EffectorManager>.GetInstance().screenEffector.Show(useTimer);
            FSLogger.Error("MSprofileMajor0" + " " + "Show ScreenEffector End");
        }

        public static void Hide(bool delay = false, [CallerMemberName]string caller = "")
        {
            FSLogger.Error(string.Format("{0} Hide ScreenEffector Start ({1}) ...by {2}", "MSprofileMajor0", delay, caller));
            // CallerMemberName supplies the calling member's name. Before Init or after Terminate,
            // a call from a member whose name contains OnResume passes false as the first
            // argument, and every other call passes true.
            if (!isIntialized && caller.Contains("OnResume"))
            {
                Singleton<EffectorManager>.GetInstance().screenEffector.Hide(false, delay);
            }
            else
            {
                Singleton<EffectorManager>.GetInstance().screenEffector.Hide(true, delay);
            }
            
            FSLogger.Error("MSprofileMajor0" + " " + "Hide ScreenEffector End");
        }
        
        /// <summary>
        /// Only the first type after a reset is kept; later calls are logged and ignored until Init
        /// or a Cancel status restores NoAnimation.
        /// </summary>
        public void SetEffectMode(EffectType type)
        {
            FSLogger.Error(string.Format("Set type Cur:[{0}] New:[{1}]", effectType,type));
            if (effectType == EffectType.NoAnimation)
            {
                this.effectType = type;
            }
        }

        public void ShowAnimation([CallerMemberName]string caller = "")
        {
            FSLogger.Error("ShowAnimation ScreenEffector Start ...by " + caller);
            // The flag is true only for RotationAnimation_Wind, so the horizontal wind type and
            // any other type pass false.
            Singleton<EffectorManager>.GetInstance().screenEffector.ShowAnimation((this.effectType == EffectType.RotationAnimation_Wind));
        }
        
        public void HideAnimation([CallerMemberName]string caller = "")
        {
            Task.Run(() =>
            {
                FSLogger.Error("HideAnimation ScreenEffector Start ...by " + caller);
                Singleton<EffectorManager>.GetInstance().screenEffector.HideAnimation();
            });
        }
        
        private void TryToStopScreenEffector()
        {
            this.screenEffector.TryToStopScreenEffector();
        }
        
        public static void StopScreenEffector([CallerMemberName]string caller = "")
        {
            FSLogger.Error("StopScreenEffector ...by " + caller);
            Singleton<EffectorManager>.GetInstance().screenEffector.StopScreenEffector();
        }
        
        /// <summary>
        /// True while the effector's RefCount is above zero.
        /// </summary>
        public static bool IsScreenEffectorOn
        {
            get
            {
                bool isOn = Singleton<EffectorManager>.GetInstance().screenEffector.RefCount > 0;
                FSLogger.Error(string.Format("IsScreenEffectorOn : {0}", isOn));
                return isOn;
            }
        }
    }
    
    /// <summary>
    /// Public wrapper that forwards each IEffectorManager call to the internal singleton obtained
    /// through EffectorManagerFactory.
    /// </summary>
    public class EffectorManagerHandler: IEffectorManager
    {
        public void SetEffectMode(EffectType type)
        {
            EffectorManagerFactory.Get().SetEffectMode(type);
        }
        
        public void ShowAnimation([CallerMemberName]string caller = "")
        {
            EffectorManagerFactory.Get().ShowAnimation(caller);
        }
        
        public void HideAnimation([CallerMemberName]string caller = "")
        {
            EffectorManagerFactory.Get().HideAnimation(caller);
        }
    }
    internal class EffectorManagerFactory
    {
        public static IEffectorManager Get()
        {
            return EffectorManager.GetInstance();
        }
    }
}
