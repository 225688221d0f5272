/*
 * Wraps Vconf key access with logging and bounded polling. Each setter logs the current value,
 * writes the new one, then rereads every 100 ms until it matches. The wait covers up to 51 reads,
 * about 5 s. Each getter returns a bool for success and puts the value in an out parameter. All
 * waiting uses Thread.Sleep, so the calling thread is blocked for the whole wait.
 */
using System.Threading;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;

namespace SPDeviceManager.Helpers
{
    class VconfHelper
    {
        public static bool SetVconfString(string vconfId, string value)
        {
            try
            {
                // This initial read is for logging, but if it throws, the catch runs and nothing
                // is written.
                FSLogger.Error("vconfId: " + vconfId + ", current: " + Vconf.GetString(vconfId) + ", setValue: " + value);
                Vconf.SetString(vconfId, value);

                int maxCount = 50;
                int sleepTimeMs = 100;
                string readValue;
                // The loop ends on the first matching read or after the read at i = 50: 51 reads
                // and 50 sleeps.
                for (int i = 0; ; ++i)
                {
                    readValue = Vconf.GetString(vconfId);
                    if (readValue != null && readValue == value)
                    {
                        FSLogger.Error("Success set vconf string. " + vconfId + ": " + value);
                        return true;
                    }
                    if (i >= maxCount)
                    {
                        break;
                    }
                    Thread.Sleep(sleepTimeMs);
                }

                // readValue is the last value read before giving up, which helps show whether the
                // write never landed or landed differently.
                FSLogger.Exception(new System.Exception("Timeout. readValue: " + readValue + ", setValue: " + value));
                return false;
            }
            catch (System.Exception e)
            {
                FSLogger.Exception(new System.Exception($"Fail to SetVconfString. err: {e}"));
            }

            return false;
        }

        /// <param name="skipStr">skip when value is same with this</param>
        public static bool GetVconfString(string vconfId, string skipStr, out string value)
        {
            int maxCount = 50;
            int sleepTimeMs = 100;
            int i = 0;
            while (true)
            {
                try
                {
                    value = Vconf.GetString(vconfId);
                    if (value == null || value.Equals(skipStr))
                    {
                        // The check comes before incrementing, so failure happens on the read at i
                        // = 51: 52 reads and 51 sleeps, about 5.1 s.
                        if(i > maxCount)
                        {
                            FSLogger.Exception(new System.Exception($"Fail to GetVconfString. vconfId: {vconfId}."));
                            // value is forced to null on every failure path, so callers must check
                            // the return value.
                            value = null;
                            return false;
                        }
                        ++i;
                        Thread.Sleep(sleepTimeMs);
                        continue; 
                    }
                    FSLogger.Error($"{vconfId}: {value}");
                    return true;
                }
                catch (System.Exception e)
                {
                    FSLogger.Exception(new System.Exception($"Fail to GetVconfString. err: {e}"));
                    value = null;
                    return false;
                }
            }
        }

        public static bool SetVconfBool(string vconfId, bool value)
        {
            try
            {
                bool readValue;
                // If this first GetBool throws, SetBool is never reached and the method returns
                // false.
                Vconf.GetBool(vconfId, out readValue);
                FSLogger.Error($"vconfId: {vconfId}, current: {readValue}, setValue: {value}");

                Vconf.SetBool(vconfId, value);

                int maxCount = 50;
                int sleepTimeMs = 100;
                for (int i = 0; ; ++i)
                {
                    Vconf.GetBool(vconfId, out readValue);
                    if (readValue == value)
                    {
                        FSLogger.Error($"Success set vconf bool. {vconfId}: {value}");
                        return true;
                    }
                    if (i >= maxCount)
                    {
                        break;
                    }
                    Thread.Sleep(sleepTimeMs);
                }

                FSLogger.Exception(new System.Exception($"Timeout. readValue: {readValue}, setValue: {value}"));
                return false;
            }
            catch (System.Exception e)
            {
                FSLogger.Exception(new System.Exception($"Fail to SetVconfBool. err: {e}"));
            }

            return false;
        }

        public static bool GetVconfBool(string vconfId, out bool value)
        {
            try
            {
                // This is a single read with no polling or retry.
                Vconf.GetBool(vconfId, out value);
                FSLogger.Error($"{vconfId}: {value}");
                return true;
            }
            catch (System.Exception e)
            {
                FSLogger.Exception(new System.Exception($"Fail to SetVconfBool. err: {e}"));
                value = false;
                return false;
            }
        }

        public static bool SetVconfInt(string vconfId, int value)
        {
            try
            {
                int readValue;
                Vconf.GetInt(vconfId, out readValue);
                FSLogger.Error($"vconfId: {vconfId}, current: {readValue}, setValue: {value}");

                // The int setter uses the same write-then-poll scheme and limits as the string
                // setter.
                Vconf.SetInt(vconfId, value);

                int maxCount = 50;
                int sleepTimeMs = 100;
                for (int i = 0; ; ++i)
                {
                    Vconf.GetInt(vconfId, out readValue);
                    if (readValue == value)
                    {
                        FSLogger.Error($"Success set vconf int. {vconfId}: {value}");
                        return true;
                    }
                    if (i >= maxCount)
                    {
                        break;
                    }
                    Thread.Sleep(sleepTimeMs);
                }

                FSLogger.Exception(new System.Exception($"Timeout. readValue: {readValue}, setValue: {value}"));
                return false;
            }
            catch (System.Exception e)
            {
                FSLogger.Exception(new System.Exception($"Fail to SetVconfInt. err: {e}"));
            }

            return false;
        }

        public static bool GetVconfInt(string vconfId, out int value)
        {
            try
            {
                Vconf.GetInt(vconfId, out value);
                FSLogger.Error($"{vconfId}: {value}");
                return true;
            }
            catch (System.Exception e)
            {
                FSLogger.Exception(new System.Exception($"Fail to GetVconfInt. err: {e}"));
                // -1 is only a placeholder on failure and can be a real stored value, so use the
                // bool result.
                value = -1;
                return false;
            }
        }
    }
}
