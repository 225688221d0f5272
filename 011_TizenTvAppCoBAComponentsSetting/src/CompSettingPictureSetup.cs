/*
 * Drives the picture-setup accelerator entry in the settings layer: it decides whether the entry
 * is dimmed and what happens when it is chosen. Enablement comes from six menu flags in
 * CompSettingEnableChecker, which are refreshed by UpdateEnable and combined by UpdateEnableStatus
 * before being passed to SetEnableStatus. The listeners are registered either in Run or, when
 * useCache is set, in UpdateByOnShow, and OnExit removes them. Selecting the entry launches the
 * picture setup app if the setting is enabled; otherwise it shows an information message box.
 * PictureSetupElement turns the enable state into a dim flag that selects its UI data.
 */
using System.Collections.Generic;
using Tizen.TV.System.Avoc;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.MessageBox;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

using Tizen.TV.App.CoBA.Resource.Setting;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CompSettingPictureSetup : CompSettingAcceleratorBase, IEnableListener ,IAdditionalConfigIntListener
    {
        public static readonly string CLASS_ID = "s/setting.layer.picture_setup";

        public CompSettingPictureSetup(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.DebugC("CompSettingPictureSetup");
            // When useCache is set, the element is built later, in UpdateByOnShow. An element
            // created here starts dimmed if settingEnable is false.
            if (!useCache)
            {
                Elements = new Element[]{ new PictureSetupElement(this, settingEnable)};
                CurrentElement = Elements[0];
            }
        }

        ~CompSettingPictureSetup()
        {
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            // This is paired with UpdateByOnShow. Listeners are registered here only when useCache
            // is false, and there only when it is true, so the subscriptions are not added twice
            // for one cache state.
            if(!useCache)
            {
                RegisterUpdateHandler();
            }
        }

        public override void OnExit()
        {
            base.OnExit();
            // By the time the entry has been shown, UpdateByOnShow has cleared useCache, so the
            // listeners it registered are removed here as well.
            if(!useCache)
            {
                UnregisterUpdateHandler();
            }
        }

        /// <summary>
        /// Subscribes to the home-setting config key, to the six enable keys whose values feed
        /// UpdateEnableStatus, and to picture mode changes. With force set, the flags are refreshed
        /// immediately.
        /// </summary>
        private void RegisterUpdateHandler(bool force = true)
        {
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(CompSettingCommon.VCONF_HOME_SETTING_CHANGED, this);
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.PICTURE_EXPERT_SETTING, this);
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.BRIGHTNESS, this);
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.CONTRAST, this);
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.SHARPNESS, this);
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.COLOR, this);
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.TINT, this);
            Avocd.PictureModeChanged += OnAvocPictureModeChanged;

            if (force == true)
            {
                UpdateEnable();
            }
        }

        /// <summary>
        /// This must mirror RegisterUpdateHandler key for key. Any key left out here would keep
        /// calling back into this component after it exits.
        /// </summary>
        private void UnregisterUpdateHandler()
        {
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(CompSettingCommon.VCONF_HOME_SETTING_CHANGED, this);
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.PICTURE_EXPERT_SETTING, this);
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.BRIGHTNESS, this);
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.CONTRAST, this);
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.SHARPNESS, this);
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.COLOR, this);
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.TINT, this);
            Avocd.PictureModeChanged -= OnAvocPictureModeChanged;
        }

        /// <summary>
        /// A picture mode change triggers a full refresh, because the checker flags themselves may
        /// depend on the mode.
        /// </summary>
        private void OnAvocPictureModeChanged(object sender, AvocPictureModeChangedEventArgs e)
        {
            FSLogger.DebugC("CompSettingPictureSetup OnAvocPictureModeChanged");
            UpdateEnable();
        }

        public override void UpdateEnable()
        {
            // The checker flags are only refreshed when this check passes. Otherwise the dim state
            // stays as it was.
            if (CompSettingCommon.QuickSettingShowState() == false)
            {
                //Ignore when it is in quickset menu open or quickset in menu open state
                return;
            }
            // All six flags are refreshed before UpdateEnableStatus reads them back from the
            // checker's cache.
            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.PICTURE_EXPERT_SETTING);
            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.BRIGHTNESS);
            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.CONTRAST);
            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.SHARPNESS);
            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.COLOR);
            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.TINT);
            UpdateEnableStatus();
        }
        /// <summary>
        /// For enable-key changes, the entry is only recombined from the cached flags, without
        /// asking the checker to refresh them.
        /// </summary>
        public void OnChange(string key, bool changedValue)
        {
            FSLogger.DebugC("key: %s1, changedValue: %s2", key, changedValue ? "T" : "F");
            UpdateEnableStatus();
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            FSLogger.DebugC("CompSettingPictureSetup Alloc");
            return new CompSettingPictureSetup(parent, instanceId);
        }

        public override string VoiceSelectCommandSid()
        {
            return "TV_SID_PICTURE_SETUP";
        }

        public override void UpdateByOnShow()
        {
            FSLogger.DebugC("UpdateByOnShow");
            if(useCache)
            {
                // Deferred element creation and listener registration for the cached path. Force
                // is passed as false because UpdateEnable runs right after this block.
                Elements = new Element[]{ new PictureSetupElement(this, settingEnable)};
                CurrentElement = Elements[0];
                RegisterUpdateHandler(false);
            }
            UpdateEnable();
            // After the first show, later Run and OnExit calls take the non-cached path.
            useCache = false;

            base.UpdateByOnShow();
        }

        public override void OnSelected(Element element)
        {
            FSLogger.DebugC("CompSettingPictureSetup OnSelected");
            base.OnSelected(element);
            KPIManager.SendSelect(this);
            // settingEnable decides whether this selection launches the picture setup app or only
            // explains why the entry is unavailable.
            if (settingEnable == true)
            {
                CompSettingCommon.LaunchSettingApp("eden-picture-setup", CompSettingCommon.RelocateType.Below, false);
            }
            else
            {
                ShowDisableInformation();
            }
        }

        /// <summary>
        /// The entry is enabled when the expert setting is enabled and at least one of brightness,
        /// contrast, sharpness, color or tint is enabled. For example, expert true and only tint
        /// true gives true; expert true and all five false gives false; expert false gives false
        /// whatever the other five are.
        /// </summary>
        private void UpdateEnableStatus()
        {
            bool expertSettingEnable;
            Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.PICTURE_EXPERT_SETTING, out expertSettingEnable);
            bool brightnessEnable, contrastEnable, sharpnessEnable, colorEnable, tintEnable;
            Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.BRIGHTNESS, out brightnessEnable);
            Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.CONTRAST, out contrastEnable);
            Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.SHARPNESS, out sharpnessEnable);
            Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.COLOR, out colorEnable);
            Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.TINT, out tintEnable);
            bool flagEnable = brightnessEnable | contrastEnable | sharpnessEnable | colorEnable | tintEnable;
            flagEnable &= expertSettingEnable;
            FSLogger.DebugC("flagEnable: %s1, expertSettingEnable: %s2, brightnessEnable: %s3, contrastEnable: %s4", flagEnable ? "T" : "F", expertSettingEnable ? "T" : "F", brightnessEnable ? "T" : "F", contrastEnable ? "T" : "F");
            FSLogger.DebugC("sharpnessEnable: %s1, colorEnable: %s2, tintEnable: %s3", sharpnessEnable ? "T" : "F", colorEnable ? "T" : "F", tintEnable ? "T" : "F");

            SetEnableStatus(flagEnable);
        }

        /// <summary>
        /// Shows a message box with a title, an explanatory text and a single OK button that has no
        /// handler.
        /// </summary>
        private void ShowDisableInformation()
        {
            List<Button> buttons = new List<Button>
            {
                new Button(ResourcePictureSetup.Text(ResourcePictureSetup.TextType.Ok), null)
            };

            string title = ResourcePictureSetup.Text(ResourcePictureSetup.TextType.Information);
            string info = ResourcePictureSetup.Text(ResourcePictureSetup.TextType.Disable);

            MessageBox messageBox = new MessageBox(title, info, buttons, 0, DimType.Single);
            messageBox.Show();
        }

        public override string AcceleratorInfo()
        {
            return "PS";
        }

        public override bool WantToMaintainLastFocus()
        {
            // The last focus is kept only when the caller application id matches the menu app
            // exactly. Any other id, including an empty one, returns false.
            string callerAppId = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.CALLER_APPLICATION_ID);

            FSLogger.DebugC("CallerAppId: %s1", callerAppId);

            if(callerAppId == "org.tizen.menu") {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A change to the home-setting config key triggers a full UpdateEnable, unlike the bool
        /// overload, which only recombines the cached flags.
        /// </summary>
        public void OnChange(string key, int changedValue)
        {
            FSLogger.DebugC("key: %s1 /changedValue: %d1", changedValue, key);
            UpdateEnable();
        }
    }

    internal sealed class PictureSetupElement : SettingAcceleratorElementBase
    {
        /// <summary>
        /// Stores the inverse of the enable state, so an enabled entry is not dimmed.
        /// </summary>
        private bool flagDim = false;
        public PictureSetupElement(Entity parent, bool enable) : base(parent)
        {
            flagDim = !enable;
        }
        public override void Update()
        {
            // The UI data is chosen from the dim flag on every update, so a change stored by
            // UpdateEnable appears at the next Update call.
            UIJson = ResourcePictureSetup.Data(flagDim);
            base.Update();
        }
        /// <summary>
        /// This only records the new state. The visible UI changes when Update next rebuilds
        /// UIJson.
        /// </summary>
        public override void UpdateEnable(bool enable)
        {
            flagDim = !enable;
        }
    }
}
