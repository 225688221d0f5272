/*
 * Decides at startup whether the art app's stored data must be wiped, and carries out the wipe.
 * ResetIfNeeded checks four triggers in turn: a changed factory reset count, the smart hub and app
 * reset flags in vconf, and a changed service reset count. Any one of them runs Reset. Reset
 * clears storage, wallpaper background data and shadow data. It then rewrites vconf values and
 * saves the current reset counts in Preference, so the same triggers do not fire again on the next
 * check.
 */
using System;
using System.IO;
using Tizen.Applications;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class ResetControl
    {
        public static ResetControl Instance { get; } = new ResetControl();
        private ResetControl() { }

        internal bool ResetIfNeeded()
        {
            ArtLog.E("ResetIfNeeded +");

            bool ret = false;

            // Read once and kept, so the same answer both triggers the reset and tells Reset
            // whether it is a factory reset; because || short-circuits, the later checks are
            // skipped once an earlier one is true.
            bool isFactoryReset = IsFactoryReset();
            if (isFactoryReset || CheckVconfResetFlag("db/art-app/smarthub_reset_flag") || CheckVconfResetFlag("db/art-app/app_reset_flag") || IsServiceReset())
            {
                Reset(isFactoryReset);
            }
            ArtLog.E($"ResetIfNeeded - ret({ret})");
            return ret;
        }

        /// <summary>
        /// Wipes data first and only then rewrites vconf values, saved reset counts and the
        /// lifestyle home flag file, so the markers that stop a repeated reset are written after
        /// the wipe has run.
        /// </summary>
        internal void Reset(bool isFactoryReset)
        {
            ArtLog.C("Reset start");
            if (isFactoryReset)
            {
                // Runs before StorageControl.Instance.Reset, so the auto free trial status is read
                // before storage is reset; the flag file is only made when the status is readable
                // and the trial is not available.
                CheckMakeAutoFreeTrialFlag();
            }
            StorageControl.Instance.Reset(isFactoryReset);
            ArtLog.E("StorageControl Reset done");
            WallpaperControl.Instance.ResetBgData();
            ArtShadow.Instance.ResetData();
            ArtLog.E("ArtShadow ResetData done");

            UpdateResetVconfValue();
            UpdateResetCount();
            ResetLifestyleHomeResetFlag();
            ArtLog.C("Reset done");
        }

        /// <summary>
        /// Any exception from the file check is logged and treated as the flag being absent.
        /// </summary>
        internal bool IsExistedLifestyleHomeResetFlag()
        {
            ArtLog.E("+");
            bool ret = false;
            try
            {
                if (File.Exists(Config.Path.LifestyleHomeResetFlag))
                {
                    ret = true;
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }
            ArtLog.E($"- ret : {ret}");
            return ret;
        }

        /// <summary>
        /// Creates the file only if it is missing; an existing file or an exception is just logged,
        /// so repeated calls leave the existing file as is.
        /// </summary>
        internal void CreateLifestyleHomeResetFlag()
        {
            try
            {
                if (!File.Exists(Config.Path.LifestyleHomeResetFlag))
                {
                    ArtLog.E("+++ Create lifestyle home reset flag +++");
                    File.Create(Config.Path.LifestyleHomeResetFlag);
                    ArtLog.E("--- Create lifestyle home reset flag ---");
                }
                else
                {
                    ArtLog.E("lifestyle home reset flag is already created !!!");
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }
        }
        private bool IsFactoryReset()
        {
            return IsReset("db/factory/factory_reset_count", PreferenceKeyDefine.FactoryResetCount);
        }

        private bool IsServiceReset()
        {
            return IsReset("db/factory/service_reset_count", PreferenceKeyDefine.ServiceResetCount);
        }

        /// <summary>
        /// A flag counts as set when it equals its own trigger value: 0 for the smart hub flag, 1
        /// for the app flag. For example, smarthub_reset_flag = 0 returns true, while
        /// app_reset_flag = 0 returns false; a key that cannot be read returns false.
        /// </summary>
        private bool CheckVconfResetFlag(string vconfKey)
        {
            int resetValue;
            if (!VconfKeyUtil.GetVconfInt(vconfKey, out resetValue))
            {
                return false;
            }

            int resetFlag = vconfKey == "db/art-app/smarthub_reset_flag"
                ? 0 : 1;

            bool ret = resetValue == resetFlag;
            ArtLog.I($"({ret}) / vconfKey({vconfKey}):resetValue({resetValue}) ({resetFlag} is true)");
            return ret;
        }

        private void UpdateResetVconfValue()
        {
            VconfKeyUtil.SetVconfInt("db/art-app/settings/offtimer", 4);
            VconfKeyUtil.SetVconfString("db/ambientscreen/latestapp", "");
            VconfKeyUtil.SetVconfInt("memory/ambientscreen/photo_reset_enable", 0);
            VconfKeyUtil.SetVconfString("db/boot/dyboost/ambient_last_app", "");
            VconfKeyUtil.SetVconfBool("db/ambientscreen/routinemode", false);
            VconfKeyUtil.SetVconfString("db/ambientscreen/settingconfig", "");
            VconfKeyUtil.SetVconfString("db/ambientscreen/routine_activation", "");

            UpdateSmartHubResetVconfValue();
            UpdateAppResetVconfValue();
        }

        /// <summary>
        /// Moves the smart hub flag from its trigger value 0 to 1, so CheckVconfResetFlag no longer
        /// reports it; any other value is left alone.
        /// </summary>
        private void UpdateSmartHubResetVconfValue()
        {
            int resetValue;
            if (VconfKeyUtil.GetVconfInt("db/art-app/smarthub_reset_flag", out resetValue) && resetValue == 0)
            {
                ArtLog.I("Update db/art-app/smarthub_reset_flag from 0 to 1(1:done (success))");
                VconfKeyUtil.SetVconfInt("db/art-app/smarthub_reset_flag", 1);
            }
        }

        /// <summary>
        /// Moves the app flag from its trigger value 1 to 0, the opposite direction to the smart
        /// hub flag, clearing it for the next check.
        /// </summary>
        private void UpdateAppResetVconfValue()
        {
            int resetValue;
            if (VconfKeyUtil.GetVconfInt("db/art-app/app_reset_flag", out resetValue) && resetValue == 1)
            {
                ArtLog.I("set db/art-app/app_reset_flag -  0 (VCONF_ART_APP_RESET_NO_NEED)");
                VconfKeyUtil.SetVconfInt("db/art-app/app_reset_flag", 0);
            }
        }

        /// <summary>
        /// Reports a reset when the current vconf count is nonzero and differs from the count last
        /// saved in Preference. Example: saved 2 and vconf 3 gives true; saved 3 and vconf 3 gives
        /// false; vconf 0 gives false. No saved count, an unreadable vconf key or an exception all
        /// give false.
        /// </summary>
        private bool IsReset(string vconfKey, string preferenceKey)
        {
            bool ret = false;
            try
            {
                int vconfValue;
                if (!VconfKeyUtil.GetVconfInt(vconfKey, out vconfValue))
                {
                    return false;
                }

                int savedValue = -1;
                if (Preference.Contains(preferenceKey))
                {
                    savedValue = Preference.Get<int>(preferenceKey);
                    if (vconfValue != 0 && savedValue != vconfValue)
                    {
                        ret = true;
                    }
                }

                ArtLog.E($"({ret}) -[vconfValue:{vconfKey}({vconfValue})] [savedValue:{preferenceKey}({savedValue})] ");
            }
            catch (System.Exception e)
            {
                ArtLog.E(e.ToString());
            }
            return ret;
        }
        private void UpdateResetCount()
        {
            UpdateResetCount("db/factory/factory_reset_count", PreferenceKeyDefine.FactoryResetCount);
            UpdateResetCount("db/factory/service_reset_count", PreferenceKeyDefine.ServiceResetCount);
        }

        /// <summary>
        /// Copies the current vconf count into Preference, which is what IsReset compares against;
        /// an unreadable key leaves the stored count unchanged.
        /// </summary>
        private void UpdateResetCount(string vconfKey, string resetCountKey)
        {
            try
            {
                int vconfValue;
                if (!VconfKeyUtil.GetVconfInt(vconfKey, out vconfValue))
                {
                    return;
                }

                Preference.Set(resetCountKey, vconfValue);
                ArtLog.E($"[VconfKey({vconfKey}({vconfValue})] => set [PreferenceKey ({resetCountKey}({vconfValue})] ");
            }
            catch (System.Exception e)
            {
                ArtLog.E(e.ToString());
            }
        }

        private void CheckMakeAutoFreeTrialFlag()
        {
            ArtLog.E("+");
            AutoFreeTrialInfo info;
            if (DataAutoFreeTrial.Instance.GetAutoFreeTrialStatus(out info) && info != null)
            {
                if(!info.IsAutoFreeTrialAvailable())
                {
                    StorageControl.Instance.MakeFile(Config.Path.AutoFreeTrialResetFlag);
                    ArtLog.E("Auto Free Trial is not available. Make reset flag(" + Config.Path.AutoFreeTrialResetFlag + ")");
                }
            }
        }

        /// <summary>
        /// File.Delete does nothing when the file is missing; other exceptions are logged so Reset
        /// still finishes.
        /// </summary>
        private void ResetLifestyleHomeResetFlag()
        {
            ArtLog.E("+");
            try
            {
                File.Delete(Config.Path.LifestyleHomeResetFlag);
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }
        }

        public bool IsFlashReset()
        {
            return File.Exists(Config.Path.FlashResetFlagPath);
        }
    }
}
