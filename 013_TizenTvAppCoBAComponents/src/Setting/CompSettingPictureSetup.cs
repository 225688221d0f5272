/*
 * Builds a one-entry settings shortcut that opens the picture setup app. The entry is dimmed or
 * made active from enable flags held by the shared CompSettingEnableChecker singleton. Run
 * subscribes this component to change notifications for six menu keys and refreshes them, and
 * OnExit unsubscribes the same six, so the two calls must stay paired. Each refresh or OnChange
 * callback reads the cached flags and folds them into one status passed to SetEnableStatus.
 * Selecting the entry launches the setting app when settingEnable is true and shows an information
 * popup otherwise.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using static Tizen.TV.Service.CoBA.BPI.MessageBox;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Logger = Tizen.TV.Service.CoBA.Common.FSLogger;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CompSettingPictureSetup : CompSettingAcceleratorBase, IEnableListener
    {
        /// <summary>
        /// Identifier handed to the base constructor for this component class.
        /// </summary>
        public static readonly string CLASS_ID = "s/setting.layer.picture_setup";

        public CompSettingPictureSetup(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            Logger.DebugC("CompSettingPictureSetup");

            // The component holds exactly one element, and CurrentElement points at it; the
            // element starts dimmed when settingEnable is false at construction time.
            Elements = new Element[]
            {
                new PictureSetupElement(this, settingEnable),
            };

            CurrentElement = Elements[0];
        }

        ~CompSettingPictureSetup()
        {
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            // Registration comes after base.Run, and RegisterUpdateHandler ends with UpdateEnable,
            // so the status is correct as soon as the component runs.
            RegisterUpdateHandler();
        }

        public override void OnExit()
        {
            base.OnExit();
            // Removes the same six keys that RegisterUpdateHandler added; any key added there must
            // also be removed here, or its listener registration outlives the component.
            UnregisterUpdateHandler();
        }

        private void RegisterUpdateHandler()
        {
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.PICTURE_EXPERT_SETTING, this);
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.BRIGHTNESS, this);
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.CONTRAST, this);
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.SHARPNESS, this);
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.COLOR, this);
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.TINT, this);

            UpdateEnable();
        }

        private void UnregisterUpdateHandler()
        {
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.PICTURE_EXPERT_SETTING, this);
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.BRIGHTNESS, this);
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.CONTRAST, this);
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.SHARPNESS, this);
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.COLOR, this);
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.TINT, this);
        }

        /// <summary>
        /// Asks the checker to refresh each of the six keys first, so that UpdateEnableStatus then
        /// reads fresh cached values rather than stale ones.
        /// </summary>
        public override void UpdateEnable()
        {
            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.PICTURE_EXPERT_SETTING);
            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.BRIGHTNESS);
            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.CONTRAST);
            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.SHARPNESS);
            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.COLOR);
            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.TINT);

            UpdateEnableStatus();
        }

        /// <summary>
        /// The key and value are only logged; the status is always recomputed from all six cached
        /// flags, because one change can alter the combined result.
        /// </summary>
        public void OnChange(string key, bool changedValue)
        {
            Logger.DebugC("key: %s1, changedValue: %s2", key, changedValue ? "T" : "F");
            UpdateEnableStatus();
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            Logger.DebugC("CompSettingPictureSetup Alloc");
            return new CompSettingPictureSetup(parent, instanceId);
        }

        public override string VoiceSelectCommandSid()
        {
            return "TV_SID_PICTURE_SETUP";
        }

        public override void UpdateByOnShow()
        {
            Logger.DebugC("UpdateByOnShow");

            base.UpdateByOnShow();
            // Re-runs the full refresh each time the component is shown, since the flags may have
            // changed while it was hidden.
            UpdateEnable();
        }

        public override void OnSelected(Element element)
        {
            Logger.DebugC("CompSettingPictureSetup OnSelected");

            base.OnSelected(element);
            KPIManager.SendSelect(this);

            // settingEnable decides between launching the app and explaining why the entry is
            // unavailable.
            if (settingEnable)
            {
                CompSettingCommon.LaunchSettingApp("eden-picture-setup", CompSettingCommon.RelocateType.Below);
            }
            else
            {
                ShowDisableInformation();
            }
        }

        /// <summary>
        /// Reads the cached flags only and does no refresh itself; callers that need fresh values
        /// go through UpdateEnable.
        /// </summary>
        private void UpdateEnableStatus()
        {
            bool expertSettingEnable;
            Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.PICTURE_EXPERT_SETTING, out expertSettingEnable);

            bool brightnessEnable;
            Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.BRIGHTNESS, out brightnessEnable);

            bool contrastEnable;
            Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.CONTRAST, out contrastEnable);

            bool sharpnessEnable;
            Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.SHARPNESS, out sharpnessEnable);

            bool colorEnable;
            Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.COLOR, out colorEnable);

            bool tintEnable;
            Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.TINT, out tintEnable);

            // Enabled only when the expert setting is on and at least one of the five adjustments
            // is on. For example, expert on with only tint on gives true, expert on with all five
            // off gives false, and expert off with brightness on gives false.
            bool flagEnable = brightnessEnable || contrastEnable || sharpnessEnable || colorEnable || tintEnable;
            flagEnable &= expertSettingEnable;
            Logger.DebugC("flagEnable: %s1, expertSettingEnable: %s2, brightnessEnable: %s3, contrastEnable: %s4", flagEnable ? "T" : "F", expertSettingEnable ? "T" : "F", brightnessEnable ? "T" : "F", contrastEnable ? "T" : "F");
            Logger.DebugC("sharpnessEnable: %s1, colorEnable: %s2, tintEnable: %s3", sharpnessEnable ? "T" : "F", colorEnable ? "T" : "F", tintEnable ? "T" : "F");
            SetEnableStatus(flagEnable);
        }

        /// <summary>
        /// Builds a popup with a single confirm button whose action is null; the title, message and
        /// button text all come from ResourcePictureSetup.
        /// </summary>
        private void ShowDisableInformation()
        {
            List<Button> buttons = new List<Button>()
            {
                new Button(ResourcePictureSetup.Text(ResourcePictureSetup.TextType.Confirm), null)
            };

            string titleText = ResourcePictureSetup.Text(ResourcePictureSetup.TextType.PopupTitle);
            string messageText = ResourcePictureSetup.Text(ResourcePictureSetup.TextType.PopupDesc);

            MessageBox messageBox = new MessageBox(titleText, messageText, buttons, 0, DimType.Dim);
            messageBox.Show();
        }

        public override string AcceleratorInfo()
        {
            return "PS";
        }

        /// <summary>
        /// Returns true only when the stored caller app id exactly equals "org.tizen.menu"; any
        /// other value, including null, gives false.
        /// </summary>
        public override bool WantToMaintainLastFocus()
        {
            string callerAppId = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.CallerAppIdForPictureSetup);
            Logger.DebugC("CallerAppId: %s1", callerAppId);
            if(callerAppId == "org.tizen.menu")
            {
                return true;
            }

            return false;
        }
    }

    internal sealed class PictureSetupElement : SettingAcceleratorElementBase
    {
        /// <summary>
        /// Holds the inverse of the enable state, so true means the element is drawn dimmed.
        /// </summary>
        private bool flagDim = false;

        public PictureSetupElement(Entity parent, bool enable) : base(parent)
        {
            flagDim = !enable;
        }

        public override void Update()
        {
            // UIJson is rebuilt from flagDim before base.Update, so a call to UpdateEnable changes
            // the look only at the next Update.
            UIJson = ResourcePictureSetup.Data(flagDim);
            base.Update();
        }

        public override void UpdateEnable(bool enable)
        {
            flagDim = !enable;
        }
    }
}
