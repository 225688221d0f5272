/*
 * A single-element setting accelerator for screen ratio. The constructor works out availability,
 * builds its one element and subscribes to three Avoc picture and game events, the TV viewer
 * status config string and the DATA_STANDART TVS signal. Each notification goes through
 * UpdateCurrentElement, which hands the work to FSEventManager.Send and drops it in standby. The
 * rest reaches UpdateEnable, which combines the game mode flags with availability and viewer state
 * and pushes the result to the element. Selecting the item launches an external popup app when
 * screen ratio is available and shows a not-supported toast otherwise. OnExit must run to undo the
 * subscriptions the constructor made.
 */
using System;
using System.Collections.Generic;

using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Avoc;
using Tizen.TV.Broadcast.TVService.Types;
using static Tizen.TV.Service.CoBA.Common.FSEventManager;
using Tizen.TV.Service.CoBA.BIZArea.ViewCategory;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Setting Screen Ratio Component
    /// </summary>
    public sealed class CompSettingScreenRatio : CompSettingAcceleratorBase, ITvsSignalListener, IConfigStrListener
    {
        /// <summary>
        /// Component class id
        /// </summary>
        public static readonly string CLASS_ID = "s/setting.layer.screenratio";

        /// <summary>
        /// Screen Ratio Component Constructor
        /// </summary>
        public CompSettingScreenRatio(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            // call class instance's method
            settingEnable = ScreenRatioCommon.IsScreenRatioAvailable();
            // The element starts dimmed when the availability check returns false; later changes
            // reach it through SetEnableStatus in UpdateEnable.
            this.Elements = new Element[] { new ScreenRatioElement(this, settingEnable) };
            // Elements was just set to a one-item array, so CurrentElement is always that single
            // element.
            this.CurrentElement = this.Elements == null ? null : this.Elements[0];
            // Registration comes last so the handlers and the immediate UpdateEnable run with the
            // element already in place.
            RegisterUpdateHandler();
        }

        /// <summary>
        /// Screen Ratio Component Destructor
        /// </summary>
        ~CompSettingScreenRatio()
        {

        }

        /// <summary>
        /// Screen Ratio Component Allocate
        /// </summary>
        public static Component Alloc(Component parent, string instanceId)
        {
            FSLogger.Info("[Screen Ratio] [Screen Ratio] CompSettingScreenRatio Alloc");
            // The constructor already subscribes to events, so each instance created here needs
            // OnExit to detach them.
            return new CompSettingScreenRatio(parent, instanceId);
        }
        /// <summary>
        /// Accelerator Callback function
        /// </summary>
        public override void OnSelected(Element element)
        {
            FSLogger.Info("[Screen Ratio] CompSettingScreenRatio OnSelected");
            base.OnSelected(element);
            // Availability is checked again at selection time instead of using settingEnable or
            // the element's dim flag, because the source, game mode or viewer state may have
            // changed since the last update.
            if (ScreenRatioCommon.IsScreenRatioAvailable())
            {
                KPIManager.SendSelect(this);
                Dictionary<string, string> launchParamsDictionary = new Dictionary<string, string>();
                // The mode value asks the launched app for its screen ratio popup, and the
                // relocate key carries this app's DB.PACKAGE_NAME.
                launchParamsDictionary.Add("mode", "srpopup");
                launchParamsDictionary.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);
                AppLauncher.LaunchApp("com.quavilor.tv.gamebar", launchParamsDictionary, false);
            }
            else
            {
                ScreenRatioCommon.ShowDisableMessage();
            }
        }

        /// <summary>
        /// Update Current Element
        /// </summary>
        public void UpdateCurrentElement()
        {
            FSLogger.Info("[Screen Ratio] UpdateCurrentElement");
            // The refresh does not run directly in the event handler; it runs in the local
            // OnCallback passed to FSEventManager.Send.
            FSEventManager.Send<FSEventManager.Object>(function => OnCallback(function));

            void OnCallback(FSEventManager.Object function)
            {
                // In standby the refresh is dropped, not queued, so the state is corrected only by
                // the next event after standby.
                if (IsStandByMode())
                {
                    FSLogger.Info("[Screen Ratio] CompSettingScreenRatio Skip update stand by powerstate");
                    return;
                }
                UpdateEnable();
            }
        }

        /// <summary>
        /// update Screen Ratio component.
        /// </summary>
        public override void UpdateEnable()
        {
            var screenRatioAvailable = ScreenRatioCommon.IsScreenRatioAvailable();
            var tvViewerResumed = ScreenRatioCommon.IsTVviewerResumed();
            Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.GAME_MODE, out var gameEnable);
            Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.GAME_MODE_AUTO, out var gameAutoEnable);
            Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.GAME_MODE_SETTING, out var gameSettingEnable);
            // Enabled only when at least one of the three cached game mode menu flags is set,
            // screen ratio is available and the viewer is resumed; e.g. gameEnable false,
            // gameAutoEnable true, gameSettingEnable false, available true, resumed true gives
            // true, but resumed false gives false.
            bool flagEnable = (gameEnable || gameAutoEnable || gameSettingEnable)&& screenRatioAvailable && tvViewerResumed;
            FSLogger.Info($"[Screen Ratio] flagEnable: {flagEnable}, screenRatioAvailable: {screenRatioAvailable}, gameEnable: {gameEnable}, gameAutoEnable: {gameAutoEnable}, gameSettingEnable: {gameSettingEnable}, IsTVviewerResumed {tvViewerResumed}");
            // set enable status of each UI Element
            SetEnableStatus(flagEnable);
        }

        /// <summary>
        /// run
        /// </summary>
        public override void Run(int syncCount = 0)
        {
            // call the base class run method
            base.Run(syncCount);
        }

        /// <summary>
        /// Call OnExit function of Component class and finalize some values
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();
            // Runs after base.OnExit and removes every subscription made in RegisterUpdateHandler;
            // without it the event sources keep calling into an exited component.
            UnregisterUpdateHandler();
        }

        #region Broadcast Notification Center

        private void RegisterUpdateHandler()
        {
            // All five sources registered here end up in UpdateCurrentElement.
            Avocd.PictureModeChanged += OnAvocPictureModeChanged;
            Avocd.PictureSettingPeriod += OnAvocPictureSettingChanged;
            Avocd.GameItemChanged += OnAvocGameModeChanged;
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.SCREEN_SAVER_TVVIEWER_STATUS, this);
            Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(SignalType.DATA_STANDART, this);
            // This first refresh calls UpdateEnable directly, bypassing FSEventManager and the
            // standby check, so the initial state is set at once.
            UpdateEnable();
        }

        /// <summary>
        /// Must mirror RegisterUpdateHandler one for one, with the same handlers, key and signal
        /// type.
        /// </summary>
        private void UnregisterUpdateHandler()
        {
            Avocd.PictureModeChanged -= OnAvocPictureModeChanged;
            Avocd.PictureSettingPeriod -= OnAvocPictureSettingChanged;
            Avocd.GameItemChanged -= OnAvocGameModeChanged;
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.SCREEN_SAVER_TVVIEWER_STATUS, this);
            Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(SignalType.DATA_STANDART, this);
        }

        private void OnAvocPictureModeChanged(object sender, AvocPictureModeChangedEventArgs e)
        {
            FSLogger.Info("[Screen Ratio] CompSettingGameMode OnAvocPictureModeChanged");
            UpdateCurrentElement();
        }

        private void OnAvocPictureSettingChanged(object sender, AvocPictureSettingPeriodEventArgs e)
        {
            FSLogger.Info("[Screen Ratio] OnAvocPictureSettingChanged");
            UpdateCurrentElement();
        }

        private void OnAvocGameModeChanged(object sender, AvocGameItemChangedEventArgs e)
        {
            FSLogger.Info("[Screen Ratio] OnAvocGameModeChanged");
            UpdateCurrentElement();
        }
        /// <summary>
        /// Only the TV viewer status key is registered, and its value is only logged; availability
        /// reads the config again itself.
        /// </summary>
        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            FSLogger.Debug($"key: {key} /changedValue: {changedValue}");
            UpdateCurrentElement();
        }
        public void OnTvsSignalReceived(SignalType signal)
        {
            FSLogger.Info($"[Screen Ratio] OnTvsSignalReceived signal: {signal}");
            // Other signal types are ignored, so only DATA_STANDART triggers a refresh.
            if (signal != SignalType.DATA_STANDART) return;
            UpdateCurrentElement();
        }

        #endregion
    }
}
