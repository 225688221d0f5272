/*
 * Defines calibration result codes, a process-wide privilege check built on Cynara, a public entry
 * point guarded by that check, and vconf helpers for reading and writing settings. EzBlendingAPI
 * calls EBPrivilegeCheckUtil.IsAllowedStatic first and throws if access is denied, then writes a
 * key and reads it back through VconfHelper. The Set helpers write a value and poll until it reads
 * back equal, and GetVconfString polls until the value differs from a skip string. Both sleep one
 * second between tries, so a failure blocks the calling thread for several seconds.
 */
using System;
using System.IO;
using OpenCvSharp;
using System.Threading;
using Tizen.TV.System.EzblendingControl.Configs;
using Tizen.TV.System.EzblendingControl.Helpers;
using Constants = Tizen.TV.System.EzblendingControl.Configs.Constants;
using Tizen.TV.Security.Privilege;
using System.Text;

namespace Tizen.TV.System.EzblendingControl
{
    /// <summary>
    /// None is declared first and so equals 0, which makes it the value of default(EBEvent).
    /// </summary>
    public enum EBEvent
    {
        None,
        Cancelled,
        Success,
        No8Marker,
        OtherError,
        NeedExpUp,
        NeedExpDown,
        TooNarrowOverlap,
        TooWideOverlap,
        DifferentLayout
    }
    /// <summary>
    /// Carries one EBEvent, fixed at construction because the property has no setter.
    /// </summary>
    public class EzBlendingCalibrationEventArgs
    {
        public EzBlendingCalibrationEventArgs(EBEvent ebEvent)
        {
            EBEvent = ebEvent;
        }

        public EBEvent EBEvent { get; }
    }


    internal class EBPrivilegeCheckUtil
    {
        /// <summary>
        /// Created when the type is first used; if Cynara fails to initialize, the constructor
        /// throws and the first call to IsAllowedStatic surfaces a TypeInitializationException.
        /// </summary>
        private static EBPrivilegeCheckUtil privUtil = new EBPrivilegeCheckUtil();
        private string smackLabel;
        private string uid;
        private string clientSession;
        private string privilege;
        internal EBPrivilegeCheckUtil()
        {
            if (Cynara.CynaraInitialize(false) != 0)
            {
                Log.Info("EZBlending", "Cynara Initialiaze Fail");
                throw new Exception("Cynara Initialization Fail");
            }
            Log.Info("EZBlending", "Initialiaze Success");

            // The client being checked is this process itself: its security label from
            // /proc/self/attr/current and its own uid, with an empty session string.
            smackLabel = File.ReadAllText("/proc/self/attr/current");
            uid = Cynara.GetUid();
            clientSession = "";
            privilege = "http://tizen.org/privilege/internal/default/platform";
        }
        /// <summary>
        /// Releases Cynara when the instance is finalized; the static instance stays reachable, so
        /// this does not run while the process is still using it.
        /// </summary>
        ~EBPrivilegeCheckUtil()
        {
            Cynara.CynaraFinish();
        }
        public bool IsAllowed()
        {
            int ret = Cynara.CynaraCheck(smackLabel, clientSession, uid, privilege);
            // Any result other than Allow, including error codes, counts as denied.
            if (ret == (int)CynaraCheckResult.Allow)
            {
                Log.Info("EZBlending", "Cynara Check Success");
                return true;
            }
            else
            {
                Log.Info("EZBlending", "Cynara Check Fail");
                return false;
            }
        }
        // Static method that returns the result of privilege check.
        public static bool IsAllowedStatic()
        {
            return privUtil.IsAllowed();
        }
    }
    public class EzBlendingAPI
    {
        public static int setPIcturePathInfo(string path)
        {
            Log.Info("EZBlending", "Public setPIcturePathInfo: " + path + " ");
            // Throws before any vconf access when the privilege check fails.
            if (!EBPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }
            int res = -1;
            // Writes "left" to the keystone info key, then reads it back with "none" treated as
            // not yet set, so the log shows what the key holds after the write.
            bool BVConf = VconfHelper.SetVconfString("memory/ezblending/keystone_info", "left");
            string readValue = "";
            BVConf = VconfHelper.GetVconfString("memory/ezblending/keystone_info", "none", out readValue);
            Log.Info("EZBlending", "memory/ezblending/keystone_info, " + readValue + " ");

            return res;
        }
    }

}

namespace Tizen.TV.System.EzblendingControl.Helpers
{
    public class VconfHelper
    {
        /// <summary>
        /// Sets the key, then reads it back up to four times, sleeping one second after each of the
        /// first three mismatches, so a value that never matches returns false after about three
        /// seconds. A null read counts as a mismatch, and any exception from Vconf ends in false.
        /// </summary>
        public static bool SetVconfString(string vconfId, string value)
        {
            try
            {
                Log.Info("EZBlending", "vconfId: " + vconfId + ", current: " + Vconf.GetString(vconfId) + ", setValue: " + value);

                Vconf.SetString(vconfId, value);
                int retry = 0;
                while (true)
                {
                    string readValue = Vconf.GetString(vconfId);
                    if ((readValue == null) || !readValue.Equals(value))
                    {
                        if (retry < 3)
                        {
                            Thread.Sleep(1000);
                            retry++;
                            continue;
                        }
                        Log.Info("EZBlending", "Timeout. readValue: " + readValue + ", setValue: " + value);
                        return false;
                    }
                    Log.Info("EZBlending", "Success set vconf string. " + vconfId + ": " + value);
                    return true;
                }
            }
            catch (Exception e)
            {
                Log.Info("EZBlending", string.Format("Fail to SetVconfString. err: {0}", e));
            }
            return false;
        }
        /// <summary>
        /// Reads until the value is neither null nor equal to skipStr. The retry &gt; 3 check comes
        /// before the increment, so a key that stays unset is read five times with four one-second
        /// sleeps before value becomes null and false is returned. With skipStr null only a null
        /// read causes a retry, because a non-null string never equals null.
        /// </summary>
        public static bool GetVconfString(string vconfId, string skipStr, out string value)
        {
            int retry = 0;
            while (true)
            {
                string readValue = null;
                try
                {
                    readValue = Vconf.GetString(vconfId);
                    if ((readValue == null) || readValue.Equals(skipStr))
                    {
                        if (retry > 3)
                        {
                            Log.Info("EZBlending", "Fail to GetVconfString. vconfId: " + vconfId + ".");

                            value = null;
                            return false;
                        }
                        retry++;
                        Thread.Sleep(1000);
                        continue;
                    }

                    Log.Info("EZBlending", vconfId + ": " + readValue);

                    if ((skipStr != null) && (readValue.Equals(skipStr)))
                    {
                        Log.Info("EZBlending", "read value is same with skipStr. " + skipStr);
                        continue;
                    }
                    value = readValue;
                    return true;
                }
                catch (Exception e)
                {
                    Log.Info("EZBlending", string.Format("Fail to GetVconfString. err: {0}", e));
                    value = null;
                    return false;
                }
            }
        }

        /// <summary>
        /// Same write-then-poll pattern as SetVconfString, logging the value read before the write;
        /// a bool read cannot be null, so only a differing value triggers a retry.
        /// </summary>
        public static bool SetVconfBool(string vconfId, bool value)
        {
            try
            {
                Vconf.GetBool(vconfId, out bool currentValue);
                Log.Info("EZBlending", string.Format("vconfId: {0}, current: {1}, setValue: {2}", vconfId, currentValue, value));

                Vconf.SetBool(vconfId, value);
                int retry = 0;
                while (true)
                {
                    Vconf.GetBool(vconfId, out bool readValue);
                    if (readValue != value)
                    {
                        if (retry < 3)
                        {
                            Thread.Sleep(1000);
                            retry++;
                            continue;
                        }
                        Log.Info("EZBlending", string.Format("Timeout. readValue: {0}, setValue: {1}", readValue, value));
                        return false;
                    }
                    Log.Info("EZBlending", string.Format("Success set vconf bool. {0}: {1}", vconfId, value));
                    return true;
                }
            }
            catch (Exception e)
            {
                Log.Info("EZBlending", string.Format("Fail to SetVconfBool. err: {0}", e));
            }
            return false;
        }
        /// <summary>
        /// Single read with no retry; on an exception value is false, so only the return value
        /// tells a failed read from a stored false.
        /// </summary>
        public static bool GetVconfBool(string vconfId, out bool value)
        {
            try
            {
                Vconf.GetBool(vconfId, out value);

                Log.Info("EZBlending", string.Format("{0}: {1}", vconfId, value));
                return true;
            }
            catch (Exception e)
            {
                Log.Info("EZBlending", string.Format("Fail to GetVconfBool. err: {0}", e));
                value = false;
                return false;
            }
        }

        /// <summary>
        /// Int version of the same write-then-poll pattern, with at most four reads and three
        /// sleeps.
        /// </summary>
        public static bool SetVconfInt(string vconfId, int value)
        {
            try
            {
                Vconf.GetInt(vconfId, out int currentValue);
                Log.Info("EZBlending", string.Format("vconfId: {0}, current: {1}, setValue: {2}", vconfId, currentValue, value));
                int retry = 0;
                Vconf.SetInt(vconfId, value);
                while (true)
                {
                    Vconf.GetInt(vconfId, out int readValue);
                    if (readValue != value)
                    {
                        if (retry < 3)
                        {
                            Thread.Sleep(1000);
                            retry++;
                            continue;
                        }
                        Log.Info("EZBlending", string.Format("Timeout. readValue: {0}, setValue: {1}", readValue, value));
                        return false;
                    }
                    Log.Info("EZBlending", string.Format("Success set vconf int. {0}: {1}", vconfId, value));
                    return true;
                }
            }
            catch (Exception e)
            {
                Log.Info("EZBlending", string.Format("Fail to SetVconfInt. err: {0}", e));
            }
            return false;
        }
        /// <summary>
        /// On failure value is -1, which a stored -1 also gives, so check the return value.
        /// </summary>
        public static bool GetVconfInt(string vconfId, out int value)
        {
            try
            {
                Vconf.GetInt(vconfId, out value);

                Log.Info("EZBlending", string.Format("{0}: {1}", vconfId, value));
                return true;
            }
            catch (Exception e)
            {
                Log.Info("EZBlending", string.Format("Fail to GetVconfInt. err: {0}", e));
                value = -1;
                return false;
            }
        }

    }

}
