/*
 * Gathers the virtual remote's events on one lazily made shared instance. Each On method raises
 * the event of the same name, and OnPlayExitEvent also logs the reason first. Handlers run one
 * after another on the thread that calls the On method. Raising an event that has no subscribers
 * does nothing, and OnKpiProcessEvent only logs.
 */
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.VRView.NUI
{
    /// <summary>
    /// The virtual remote's event hub: the app's steps (resume, pause, exit), the pads' keys and
    /// focus, and what the CoBA side asks of the presentation (a setting item shown, focused,
    /// selected, moved or changed, a menu for an entity) are raised here, and the managers and
    /// pads that subscribed hear them.
    /// </summary>
    internal class EventMgr
    {
        /// <summary>
        /// Stays null until Instance is first read.
        /// </summary>
        private static EventMgr instance = null;

        public static EventMgr Instance
        {
            get
            {
                // The instance is made on first access and the same one is returned afterwards.
                if (instance == null)
                {
                    instance = new EventMgr();
                }
                return instance;
            }
        }

        /// <summary>
        /// Whether a named item gains focus or loses it.
        /// </summary>
        public enum FocusState
        {
            On,
            Out,
        }

        /// <summary>From which pad to which the remote switches.</summary>
        public enum ViewChangeType
        {
            Number2Option,
            Option2Number,
            Number2Setting,
            Setting2Num,
        }

        /// <summary>
        /// Each delegate gives the argument list of the events that use it.
        /// </summary>
        public delegate void EntityHandler(Entity entity);
        public delegate void EntityMoveHandler(Entity entity, int from, int to);
        public delegate void EntityDataHandler(EntityData entityData);
        public delegate void EntityVisibleHandler(EntityData entityData, bool removed);
        public delegate void MoveEntityHandler(Entity current, Entity previous);
        /// <summary>
        /// playEmptyTTS and isPreHide are passed on unchanged to ExitEvent's handlers.
        /// </summary>
        public delegate void ExitHandler(bool playEmptyTTS, bool isPreHide);
        public delegate void ReasonHandler(string reason);
        public delegate void NameHandler(string name);
        public delegate void FocusHandler(string name, FocusState state);
        /// <summary>
        /// The type says which pads the view switches between, and keyName gives the key name.
        /// </summary>
        public delegate void ViewChangeHandler(ViewChangeType type, string keyName);
        public delegate void StateHandler(bool value);
        public delegate void Handler();

        public event EntityHandler RequestMenuEvent;
        public event EntityHandler EntityShowHandlerEvent;
        public event EntityHandler EntityHideHandlerEvent;
        public event EntityHandler EntityFocusedHandlerEvent;
        public event EntityHandler EntityUnFocusedHandlerEvent;
        public event EntityHandler EntitySelectedHandlerEvent;
        public event EntityMoveHandler EntityMoveHandlerEvent;
        public event EntityDataHandler EntityUpdateEvent;
        public event EntityVisibleHandler EntityUpdateVisibleHandlerEvent;
        public event EntityDataHandler UpdateSettingListHandlerEvent;
        public event MoveEntityHandler MoveEntityEvent;
        public event ExitHandler ExitEvent;
        public event ReasonHandler PlayExitEvent;
        public event NameHandler KeyPressedEvent;
        public event FocusHandler FocusEvent;
        public event ViewChangeHandler ViewChangeEvent;
        /// <summary>
        /// Uses the same handler type as ViewChangeEvent.
        /// </summary>
        public event ViewChangeHandler SwitchEvent;
        public event StateHandler RotationEvent;
        public event StateHandler TvAccessChangeCbEvent;
        public event Handler AppResumeHandlerEvent;
        public event Handler AppPauseHandlerEvent;
        public event Handler ToggleUpdateEvent;
        public event Handler FinishedDisplaySwitchEvent;
        public event Handler TtsReadCompleteEvent;
        public event Handler UIShowEvent;
        public event Handler UIResumShowEvent;

        /// <summary>
        /// The null-conditional call makes raising with no subscribers a no-op.
        /// </summary>
        public void OnRequestMenuEvent(Entity entity) => RequestMenuEvent?.Invoke(entity);

        public void OnEntityShowHandlerEvent(Entity entity) => EntityShowHandlerEvent?.Invoke(entity);

        public void OnEntityHideHandlerEvent(Entity entity) => EntityHideHandlerEvent?.Invoke(entity);

        public void OnEntityFocusedHandlerEvent(Entity entity) => EntityFocusedHandlerEvent?.Invoke(entity);

        public void OnEntityUnFocusedHandlerEvent(Entity entity) => EntityUnFocusedHandlerEvent?.Invoke(entity);

        public void OnEntitySelectedHandlerEvent(Entity entity) => EntitySelectedHandlerEvent?.Invoke(entity);

        public void OnEntityUpdateEvent(EntityData entityData) => EntityUpdateEvent?.Invoke(entityData);

        public void OnEntityUpdateVisibleHandlerEvent(EntityData entityData, bool removed) => EntityUpdateVisibleHandlerEvent?.Invoke(entityData, removed);

        public void OnUpdateSettingListEvent(EntityData entityData) => UpdateSettingListHandlerEvent?.Invoke(entityData);

        public void OnMoveEntityEvent(Entity current, Entity previous) => MoveEntityEvent?.Invoke(current, previous);

        /// <summary>The pad is gone: the app hides (isPreHide: it already did).</summary>
        public void OnExitEvent(bool playEmptyTTS, bool isPreHide) => ExitEvent?.Invoke(playEmptyTTS, isPreHide);

        /// <summary>The pad is asked to close (a key, a timeout, a check); it plays its exit and then exits.</summary>
        public void OnPlayExitEvent(string reason)
        {
            // Every exit request is logged at error level, whatever its reason.
            CommLogger.Error("PlayExit: " + reason);
            PlayExitEvent?.Invoke(reason);
        }

        public void OnKeyPressedEvent(string name) => KeyPressedEvent?.Invoke(name);

        public void OnFocusEvent(string name, FocusState state) => FocusEvent?.Invoke(name, state);

        public void OnViewChangeEvent(ViewChangeType type, string keyName) => ViewChangeEvent?.Invoke(type, keyName);

        public void OnAppResumeHandlerEvent() => AppResumeHandlerEvent?.Invoke();

        public void OnAppPauseHandlerEvent() => AppPauseHandlerEvent?.Invoke();

        /// <summary>
        /// Raises ToggleUpdateEvent, despite the Handler suffix in the method's name.
        /// </summary>
        public void OnToggleUpdateEventHandler() => ToggleUpdateEvent?.Invoke();

        public void OnTtsReadCompleteEvent() => TtsReadCompleteEvent?.Invoke();

        public void OnUIShowEvent() => UIShowEvent?.Invoke();

        public void OnUIResumShowEvent() => UIResumShowEvent?.Invoke();

        /// <summary>A step of the launch's key performance measure (logged).</summary>
        public void OnKpiProcessEvent(TypeDef.KPIEvents kpi, string detail = "")
        {
            // Not an event: nothing subscribes, the step and detail are only logged, as in "[KPI]
            // step detail".
            CommLogger.Info($"[KPI] {kpi} {detail}");
        }
    }
}
