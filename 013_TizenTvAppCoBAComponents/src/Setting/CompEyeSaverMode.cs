/*
 * Presents the eye saver setting as a three-state accelerator row that cycles Off, Low and High
 * each time it is selected. The current mode is read from the Avoc picture service into
 * currentMode, and that value picks the highlighted element. A selection first passes the
 * disabled-menu check, then computes the next mode. When the energy regulation flag is set, a
 * Yes/No popup must confirm Low or High before the mode is written. Handlers for picture-mode and
 * enable changes are attached in Run and removed in OnExit.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System.Avoc;
using Tizen.Tv.App.CoBA.Components.Hotel;
using Button = Tizen.TV.Service.CoBA.BPI.MessageBox.Button;
using Component = Tizen.TV.Service.CoBA.Core.Component;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CompEyeSaverMode : CompSettingAcceleratorBase, IEnableListener
    {
        public static readonly string CLASS_ID = "s/hotel.setting.layer.eyesavermode";
        /// <summary>
        /// Equals the number of EyeSaverMode values and of Elements, so modulo by it wraps the
        /// cycle, e.g. High (2) gives (2+1)%3 = 0, Off.
        /// </summary>
        private static readonly int iEyeSaverModeMaxCount = 3;

        /// <summary>
        /// Values are used directly as indexes into Elements and cast to and from the Avoc mode
        /// enum, so the order Off, Low, High must not change.
        /// </summary>
        private enum EyeSaverMode
        {
            Off,
            Low,
            High,
        }

        /// <summary>
        /// Cached device mode that selection math starts from; refreshed by UpdateCurrentElement
        /// and advanced in place by OnCancelButtonSelected.
        /// </summary>
        private EyeSaverMode currentMode;

        public CompEyeSaverMode(Component parent, string instanceId) :
            base(parent, CLASS_ID, instanceId)
        {
            // Element order must match EyeSaverMode order because UpdateCurrentElement indexes
            // this array by the enum value.
            Elements = new Element[]
            {
                new EyeSaverModeElement(this, ResourceEyeSaverMode.UIType.Off, settingEnable),
                new EyeSaverModeElement(this, ResourceEyeSaverMode.UIType.Low, settingEnable),
                new EyeSaverModeElement(this, ResourceEyeSaverMode.UIType.High, settingEnable)
            };

            UpdateCurrentElement();
        }

        public void UpdateCurrentElement()
        {
            currentMode = CurrentEyeSaverMode();
            CurrentElement = Elements[Convert.ToInt32(currentMode)];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompEyeSaverMode(parent, instanceId);
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            RegisterUpdateHandler();
        }

        public override void OnExit()
        {
            base.OnExit();
            UnregisterUpdateHandler();
        }

        /// <summary>
        /// Any failure status or exception falls through to Off, so callers always get a valid
        /// index into Elements.
        /// </summary>
        private static EyeSaverMode CurrentEyeSaverMode()
        {
            using (new CheckDeadlock("CurrentEyeSaver", nameof(CurrentEyeSaverMode)))
            {
                try
                {
                    LibavocEnum.AvocEyeSaverModeTypee eyeSaverMode;
                    if (Avocd.AvocGetEyeSaverMode(out eyeSaverMode) == LibavocEnum.AvocErrore.Success)
                    {
                        FSLogger.DebugC("AvocGetEyeSaverMode: %s1 ", s1: FSLogger.GetEnumName(eyeSaverMode));
                        return (EyeSaverMode)eyeSaverMode;
                    }
                    else
                    {
                        FSLogger.ErrorC("AvocGetEyeSaverMode has failed");
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
                return EyeSaverMode.Off;
            }
        }

        private void RegisterUpdateHandler()
        {
            Avocd.PictureModeChanged += OnAvocPictureModeChanged;
            // UpdateEnable runs right after registering so the row shows the current enable state
            // without waiting for a change event.
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.EYE_SAVER_MODE, this);
            UpdateEnable();
        }

        private void UnregisterUpdateHandler()
        {
            Avocd.PictureModeChanged -= OnAvocPictureModeChanged;
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.EYE_SAVER_MODE, this);
        }

        public override void UpdateEnable()
        {
            // The checker state is refreshed first so the cached flag read on the next line
            // reflects the latest conditions.
            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.EYE_SAVER_MODE);
            bool condition;
            Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.EYE_SAVER_MODE, out condition);
            SetEnableStatus(condition);
        }

        public override string VoiceSelectCommandSid()
        {
            return "COM_SID_SMNT_CAJUL_EYE_SAVER_MODE";
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);
            // Returns true only after a disabled message has been shown; the mode is then left
            // unchanged.
            if (EyeSaverModeCommon.ShowDisableInfomation())
            {
                return;
            }
            ToggleEyeSaverMode();
        }

        /// <summary>
        /// Advances one step from currentMode rather than taking the target as a parameter, so
        /// currentMode must still hold the mode that was checked or confirmed. Even when the set
        /// call fails, the mode is re-read afterwards so the UI shows whatever the device reports.
        /// </summary>
        private void UpdateEyeSaverMode()
        {
            int iCurrentIndex = Convert.ToInt32(currentMode);
            FSLogger.DebugC("Previous Index: %d1 , EyeSaverMode: %s1 ", iCurrentIndex, s1: FSLogger.GetEnumName(currentMode));
            iCurrentIndex = (iCurrentIndex + 1) % iEyeSaverModeMaxCount;
            FSLogger.DebugC("Set Index:: %d1 , Set EyeSaverMode: %s1 ", iCurrentIndex, s1: FSLogger.GetEnumName((EyeSaverMode)iCurrentIndex));

            using (new CheckDeadlock("ToggleEyeSaverMode AvocSetEyeSaverMode"))
            {
                try
                {
                    if (Avocd.AvocSetEyeSaverMode((LibavocEnum.AvocEyeSaverModeTypee)iCurrentIndex) != LibavocEnum.AvocErrore.Success)
                    {
                        FSLogger.ErrorC("AvocSetEyeSaverMode has failed");
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }

            UpdateCurrentElement();
            UpdateItem();
            KPIManager.SendSelect(this);
        }

        public override string AcceleratorInfo()
        {
            // Queries the device each call instead of using currentMode, giving "CS_Off", "CS_Low"
            // or "CS_High".
            return "CS_" + CurrentEyeSaverMode().ToString();
        }

        private void ToggleEyeSaverMode()
        {
            // The next index is computed here only for the regulation check; UpdateEyeSaverMode
            // recomputes the same value from the unchanged currentMode.
            int iCurrentIndex = Convert.ToInt32(currentMode);
            FSLogger.DebugC("Previous Index: %d1 , EyeSaverMode: %s1 ", iCurrentIndex, s1: FSLogger.GetEnumName(currentMode));
            iCurrentIndex = (iCurrentIndex + 1) % iEyeSaverModeMaxCount;
            FSLogger.DebugC("Set Index: %d1 , Set EyeSaverMode: %s1 ", iCurrentIndex, s1: FSLogger.GetEnumName((EyeSaverMode)iCurrentIndex));

            if (EnergyRegulationCheck(iCurrentIndex))
            {
                return;
            }

            UpdateEyeSaverMode();
        }

        /// <summary>
        /// Returns true when a confirmation popup was shown and the change must wait for a button.
        /// Moving to Off (index 0) is never held back.
        /// </summary>
        private bool EnergyRegulationCheck(int iNextIndex)
        {
            if (!CompSettingCommon.FlagEnergyRegulation)
            {
                return false;
            }

            FSLogger.InfoC("EnergyRegulationCheck: %d1 ", iNextIndex);
            if (iNextIndex == 1)
            {
                ShowEnergyRegulationMessageBox(ResourceHotel.Text(ResourceHotel.TextType.Text_Eye_Saver_Mode_Ess_Low));
                return true;
            }
            else if (iNextIndex == 2)
            {
                ShowEnergyRegulationMessageBox(ResourceHotel.Text(ResourceHotel.TextType.Text_Eye_Saver_Mode_Ess_High));
                return true;
            }
            return false;
        }

        private void ShowEnergyRegulationMessageBox(string strOption)
        {
            var listButtons = new List<Button>() {
                new Button(ResourcePictureMode.Text(ResourcePictureMode.TextType.BtnYes), OnOkButtonSelected),
                new Button(ResourcePictureMode.Text(ResourcePictureMode.TextType.BtnNo), OnCancelButtonSelected)
            };

            string title = ResourcePictureMode.Text(ResourcePictureMode.TextType.PopupTitle);
            string contents = string.Format(ResourcePictureMode.Text(ResourcePictureMode.TextType.PopupComment), strOption);

            // The popup is built and shown inside the callback handed to FSEventManager.Send
            // rather than directly here.
            FSEventManager.Send<FSEventManager.Object>(
                (_) =>
                {
                    var messageBox = new MessageBox(title, contents, listButtons);
                    messageBox.Show();
                },
                null
            );
        }

        /// <summary>
        /// currentMode has not moved while the popup was open, so this applies the same next mode
        /// the user confirmed.
        /// </summary>
        private void OnOkButtonSelected()
        {
            UpdateEyeSaverMode();
        }

        /// <summary>
        /// Declining skips the proposed mode by advancing currentMode locally without writing it to
        /// the device, then checks the mode after it. For example, from Off: Low is declined, so
        /// currentMode becomes Low and High is proposed. If High is declined too, currentMode
        /// becomes High, the next index is 0, and UpdateEyeSaverMode sets Off.
        /// </summary>
        private void OnCancelButtonSelected()
        {
            int iCurrentIndex = (Convert.ToInt32(currentMode) + 1) % iEyeSaverModeMaxCount;
            currentMode = (EyeSaverMode)iCurrentIndex;

            int iNextIndex = (iCurrentIndex + 1) % iEyeSaverModeMaxCount;
            FSLogger.InfoC("iCurrentIndex: %s1, iNextIndex: %s2", iCurrentIndex, iNextIndex);

            if (EnergyRegulationCheck(iNextIndex))
            {
                return;
            }

            UpdateEyeSaverMode();
        }

        /// <summary>
        /// Listener callback from CompSettingEnableChecker for the EYE_SAVER_MODE key registered in
        /// RegisterUpdateHandler.
        /// </summary>
        public void OnChange(string key, bool changedValue)
        {
            FSLogger.DebugC("key: %s1, changedValue: %s2", s1: key.ToString(), s2: changedValue.ToString());
            SetEnableStatus(changedValue);
        }

        private void OnAvocPictureModeChanged(object sender, AvocPictureModeChangedEventArgs e)
        {
            FSLogger.DebugC("OnAvocPictureModeChanged");
            // A picture mode change can change both the eye saver value and whether the menu is
            // allowed, so both are refreshed.
            UpdateCurrentElement();
            UpdateEnable();
        }

        public override void UpdateByOnShow()
        {
            FSLogger.DebugC("UpdateByOnShow");
            base.UpdateByOnShow();
            
            // Re-reads the device mode on every show so changes made elsewhere appear before the
            // item is redrawn.
            UpdateCurrentElement();
            UpdateItem();
        }
    }

    internal sealed class EyeSaverModeElement : SettingAcceleratorElementBase
    {
        /// <summary>
        /// Identifies which of the three modes this element renders.
        /// </summary>
        private readonly ResourceEyeSaverMode.UIType uiType;

        /// <summary>
        /// Inverse of the enable state; Update passes it on so disabled rows get dimmed resources.
        /// </summary>
        private bool flagDim = false;

        public EyeSaverModeElement(Entity parent, ResourceEyeSaverMode.UIType type, bool enable) : base(parent)
        {
            uiType = type;
            flagDim = !enable;
        }

        public override void Update()
        {
            UIJson = ResourceEyeSaverMode.GetUIResources(uiType, flagDim);
        }

        public override void UpdateEnable(bool enable)
        {
            UpdateMenu(enable);
            flagDim = !enable;
        }
    }

    public sealed class EyeSaverModeCommon
    {
        /// <summary>
        /// Returns false when the checker cannot answer, so selection proceeds instead of being
        /// blocked by a lookup failure.
        /// </summary>
        public static bool ShowDisableInfomation()
        {
            bool flagEnable;
            if (!Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(CompSettingEnableChecker.EYE_SAVER_MODE, out flagEnable))
            {
                FSLogger.ErrorC("CompSettingEnableChecker.FlagMenuEnable return false");
                return false;
            }

            if (flagEnable)
            {
                return false;
            }

            CompSettingCommon.ShowDisableMessage();
            return true;
        }
    }

}
