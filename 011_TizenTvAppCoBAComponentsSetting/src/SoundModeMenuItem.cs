/*
 * Menu item for the sound-mode (equalizer) setting. UpdateEnable recomputes Enable from the
 * product enable checker, using the external equalizer key in sound bar mode and the TV equalizer
 * key otherwise. It then turns Enable off if the TV sound mode is not standard. OnSelected logs
 * the selection, then either shows a message through SoundModeCommon or launches the external
 * ug-load app or the equalizer settings page. The AI status is fixed at construction.
 */
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.Tv.App.CoBA.Components.Setting.Commands;
using Tizen.TV.System.Avoc;


namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class SoundModeMenuItem : CompSettingMenuBase
    {
        private bool aiStatus;
        private Element parent;

        /// <summary>
        /// Enable starts true and stays so until UpdateEnable runs; aiStatus is not refreshed after
        /// construction.
        /// </summary>
        public SoundModeMenuItem(Element parent, bool aiStatus)
        {
            FSLogger.DebugC("aiStatus: %s1", aiStatus ? "T" : "F");

            ID = "SoundModeSetting";
            this.parent = parent;
            this.aiStatus = aiStatus;
            this.Enable = true;
            SelectLoadingTime = 20;
        }

        public bool UpdateEnable()
        {
            bool previousEnable = Enable;
            // 1. Supported by Product
            if (SoundModeCommon.FlagSoundBarMode())
            {
                // If the checker returns false, Enable keeps its previous value rather than being
                // reset.
                if (Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(CompSettingEnableChecker.EXTENAL_EQUALIZER, out bool bVal))
                {
                    this.Enable = bVal;
                }
            }
            else
            {
                if (Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(CompSettingEnableChecker.TV_EQUALIZER, out bool bVal))
                {
                    this.Enable = bVal;
                }
            }

            // 2. If error then set dim menu
            UpdateEnableBySoundMode();

            FSLogger.DebugC("previousEnable: %s1, currentEnable: %s2", previousEnable ? "T" : "F", Enable ? "T" : "F");
            // Returns true only when Enable changed, for example true before and false after a
            // non-standard sound mode was found.
            if (Enable == previousEnable)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// This can only turn Enable off, never on, and it is skipped in sound bar mode. A nonzero
        /// Avoc return leaves Enable unchanged.
        /// </summary>
        private void UpdateEnableBySoundMode()
        {
            if (!Enable)            // 1. Already disable, not need to check
            {
                return;
            }

            if (!SoundModeCommon.FlagSoundBarMode())
            {
                using (new CheckDeadlock("AvocGetSoundMode", "UpdateEnableBySoundMode"))
                {
                    if (Avocd.AvocGetSoundMode(out LibavocEnum.AvocAudioSoundModee mode, LibavocEnum.AvocSaveTypee.AVOC_SAVE_TYPEE_CONTEXT) == 0)
                    {
                        if (mode != LibavocEnum.AvocAudioSoundModee.AVOC_AUDIO_SOUND_MODEE_STANDARD)
                        {
                            Enable = false;
                        }
                    }
                }
            }
        }

        public override void Update()
        {
            Title = ResourceSoundMode.Text(ResourceSoundMode.TextType.MenuTitle);
        }

        public override string VoiceMenuCommandSid()
        {
            return "TV_SID_EQUALIZER_SETUP";
        }

        public override void OnSelected()
        {
            base.OnSelected();

            KPIManager.SendMenuSelect(this, parent);

            // When Enable is false, ShowDisableInfomation shows a speaker-route message and
            // returns true, so the method ends here.
            if (SoundModeCommon.ShowDisableInfomation(Enable))    // Sound Out Zero
            {
                return;
            }

            if (SoundModeCommon.FlagSoundBarMode())     // External mode
            {
                if (!Enable)
                {
                    // Notice(Unavailable)
                    SoundModeCommon.ShowErrorInfomation(SoundModeCommon.MessageType.FunctionUnavailable);
                }
                else
                {
                    // The launched app gets a force-boost flag and the current process name to
                    // relocate below.
                    Dictionary<string, string> kKeys = new Dictionary<string, string>();
                    kKeys.Add("__K_EX_FORCE_BOOST", "enable");
                    kKeys.Add("__K_RELOCATE_BELOW", CompSettingCommon.GetProcessName());
                    AppLauncher.LaunchApp("org.tizen.ug-load", kKeys);
                }
            }
            else                                        // TV mode.
            {
                // 1. If Ai sound is On, check enable.
                if (aiStatus && !Enable)
                {
                    // Notice(Unavailable)
                    SoundModeCommon.ShowErrorInfomation(SoundModeCommon.MessageType.FunctionUnavailable);
                    return;
                }

                // 2. Not Bluetooth speaker
                using (new CheckDeadlock("AvocGetSoundMode", "OnSelected"))
                {
                    // The equalizer opens only when the Avoc call returns 0 and the mode is
                    // standard. A failed call or any other mode shows the SoundModeUnavailable
                    // message instead.
                    if (Avocd.AvocGetSoundMode(out LibavocEnum.AvocAudioSoundModee mode, LibavocEnum.AvocSaveTypee.AVOC_SAVE_TYPEE_CONTEXT) == 0 && mode == LibavocEnum.AvocAudioSoundModee.AVOC_AUDIO_SOUND_MODEE_STANDARD)
                    {
                        if (!Enable)
                        {
                            SoundModeCommon.ShowErrorInfomation(SoundModeCommon.MessageType.FunctionUnavailable);
                            return;
                        }

                        // Opens the settings app's equalizer page, relocated below the current
                        // app.
                        CompSettingCommon.LaunchSettingApp("equalizer", CompSettingCommon.RelocateType.Below);
                    }
                    else
                    {
                        SoundModeCommon.ShowErrorInfomation(SoundModeCommon.MessageType.SoundModeUnavailable);
                    }
                }
            }
        }        
    }
}
