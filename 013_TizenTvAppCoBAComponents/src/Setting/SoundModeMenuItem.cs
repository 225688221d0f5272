/*
 * Menu item that opens the sound equalizer: it launches an app in sound bar mode, or opens the
 * equalizer settings app for TV speakers. UpdateEnable recomputes Enable from the enable checker
 * and the current Avoc sound mode, and reports whether the value changed. OnSelected runs the
 * disable checks in SoundModeCommon before choosing what to launch or which message to show.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.System.Avoc;
using static Tizen.TV.System.Avoc.LibavocEnum;
namespace Tizen.Tv.App.CoBA.Components.Setting 
{
    public sealed class SoundModeMenuItem : CompSettingMenuBase
    {
        /// <summary>
        /// Captured once in the constructor and never refreshed; OnSelected uses it on the TV
        /// equalizer path.
        /// </summary>
        private bool aiStatus;
        private Element parent;

        public SoundModeMenuItem(Element parent, bool aiStatus)
        {
            FSLogger.DebugC("aiStatus: %s1", s1: aiStatus?"T":"F");
            base.ID = "SoundModeSetting";
            this.parent = parent;
            this.aiStatus = aiStatus;
            base.Enable = true;
        }

        /// <summary>
        /// Returns true only when Enable differs from its value on entry. If the checker gives no
        /// answer, Enable keeps its previous value going into the sound mode check. Example: Enable
        /// was true, the checker gives true and the Avoc mode is not standard, so Enable becomes
        /// false and the method returns true.
        /// </summary>
        public bool UpdateEnable()
        {
            bool previousEnable = base.Enable;

            if(SoundModeCommon.FlagSoundBarMode())
            {
                bool tempEnableEqualizer;
                if(Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(CompSettingEnableChecker.EXTENAL_EQUALIZER, out tempEnableEqualizer))
                {
                    base.Enable = tempEnableEqualizer;
                }
            }
            else
            {
                bool tempEnable;
                if (Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(CompSettingEnableChecker.TV_EQUALIZER, out tempEnable))
                {
                    base.Enable = tempEnable;
                }
            }
            
            UpdateEnableBySoundMode();

            bool currentEnable = base.Enable;
            FSLogger.DebugC("previousEnable: %s1, currentEnable: %s2", s1: previousEnable?"T":"F", s2: currentEnable?"T":"F");

            if(currentEnable == previousEnable)
                return false;
            return true;
        }

        /// <summary>
        /// Can only clear Enable, never set it. In TV speaker mode, a successfully read sound mode
        /// other than standard disables the item, while a failed read leaves it unchanged.
        /// </summary>
        private void UpdateEnableBySoundMode()
        {
            if (!base.Enable)
                return;

            if(!(SoundModeCommon.FlagSoundBarMode()))
            {
                using(new CheckDeadlock("AvocGetSoundMode"))
                {
                    AvocAudioSoundModee soundModee;
                    if (Avocd.AvocGetSoundMode(out soundModee, AvocSaveTypee.AVOC_SAVE_TYPE_APPTOKEN) == (int)AvocRetValue.AVOC_SUCCESS)
                    {
                        if(AvocAudioSoundModee.AVOC_AUDIO_SOUND_MODE_STANDARD != soundModee)
                        {
                            base.Enable = false;
                        }
                    }
                }
            }
        }

        public override void Update()
        {
            base.Title = ResourceSoundMode.Text(ResourceSoundMode.TextType.MENU_SUBTITLE);
        }

        public override string VoiceMenuCommandSid()
        {
            return "TV_SID_EQUALIZER_SETUP";
        }

        public override void OnSelected()
        {
            base.OnSelected();
            // The selection is reported before any checks, so it is sent even when a message box
            // follows.
            KPIManager.SendMenuSelect(this, parent);
            // True means a message box has already been shown, so selection stops here.
            if(SoundModeCommon.ShowDisableInfomation(Enable))
                return;//1. Check TV Speaker & TV Function is Enabled

            if(SoundModeCommon.FlagSoundBarMode())
            {
                //2. SoundMode is SoundBar Mode
                if(!Enable)
                {
                    SoundModeCommon.ShowErrorInfomation(SoundModeCommon.MessageType.FunctionUnavailable);
                    return;
                }

                // The relocate parameter passes this process's name to the launched app.
                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("__K_RELOCATE_BELOW", CompSettingCommon.GetProcessName());

                AppLauncher.LaunchApp("org.tizen.ug-load", param);
                return;
            }

            //3. SoundMode is TV Equalizer
            if(aiStatus && (!Enable))
            {
                SoundModeCommon.ShowErrorInfomation(SoundModeCommon.MessageType.FunctionUnavailable);
                return;
            }

            // A failed read is handled the same as a non-standard mode and shows
            // SoundModeUnavailable; only the standard mode opens the equalizer.
            using(new CheckDeadlock("AvocGetSoundMode"))
            {
                AvocAudioSoundModee soundModee;
                if (Avocd.AvocGetSoundMode(out soundModee, AvocSaveTypee.AVOC_SAVE_TYPE_APPTOKEN) == (int)AvocRetValue.AVOC_SUCCESS &&
                    AvocAudioSoundModee.AVOC_AUDIO_SOUND_MODE_STANDARD == soundModee)
                {
                    //TV Equalizer
                    if(!Enable)
                    {
                        SoundModeCommon.ShowErrorInfomation(SoundModeCommon.MessageType.FunctionUnavailable);
                        return;
                    }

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
