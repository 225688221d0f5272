using System;
using System.Text;
using Tizen.TV.System;
using Tizen.TV.Service.CoBA.Common;
using System.Threading;

namespace EzcalApp.Helpers
{
    /// <summary>
    /// Vconf accessors that log every call. The setters read the value back until it matches what
    /// was written.
    /// </summary>
    class VconfHelper
    {
        /// <summary>
        /// string type setting
        /// </summary>
        /// <param name="vconfId">param where to save the data</param> 
        /// <param name="value">data to save</param>
        /// <returns>The return value is "true" upon success and "false" upon failure</returns>
        public static bool SetVconfString(string vconfId, string value)
        {
            try
            {
                // The current value is read before writing only for the log line. If that read
                // throws, nothing is written.
                FSLogger.Error($"vconfId: {vconfId}, current: {Vconf.GetString(vconfId)}, setValue: {value}");
                Vconf.SetString(vconfId, value);

                int count = 0;
                string readValue;
                // Polls up to four reads in all, sleeping one second between them, so a write that
                // never shows up blocks the caller for about 3 s.
                while ((readValue = Vconf.GetString(vconfId)) == null || readValue != value)
                {
                    if (count >= 3)
                    {
                        FSLogger.Error($"Timeout. readValue: {readValue}, setValue: {value}");
                        return false;
                    }

                    // This sleep blocks the calling thread, so do not call these setters from the
                    // UI thread.
                    Thread.Sleep(1000);
                    count++;
                }

                FSLogger.Error($"Success set vconf string. {vconfId}: {value}");
                return true;
            }
            catch (Exception e)
            {
                FSLogger.Error(string.Format("Fail to SetVconfString. err: {0}", e));
            }
            return false;
        }

        /// <summary>
        /// string type receiving
        /// </summary>
        /// <param name="vconfId">param where to read the data</param> 
        /// <param name="skipStr">skipStr data to read</param>
        /// <param name="value">Data loaded from param</param>
        /// <returns>The return value is "true" upon success and "false" upon failure</returns>
        public static bool GetVconfString(string vconfId, string skipStr, out string value)
        {
            // A null value, or one equal to skipStr, is retried, giving 5 reads with a 1 s sleep
            // between them (about 4 s). After that the out value is null and the method returns
            // false.
            int count = 0;

            while (true)
            {
                try
                {
                    value = Vconf.GetString(vconfId);
                    if (value == null || value.Equals(skipStr))
                    {
                        if (count > 3)
                        {
                            FSLogger.Error("Fail to GetVconfString. vconfId: " + vconfId + ".");
                            value = null;
                            return false;
                        }
                        else
                        {
                            count++;
                            Thread.Sleep(1000);
                            continue;
                        }
                    }

                    FSLogger.Error(vconfId + ": " + value);

                    // This check is never true here, because a value equal to skipStr has already
                    // gone through the retry branch above.
                    if (skipStr != null && value.Equals(skipStr))
                    {
                        FSLogger.Error("read value is same with skipStr. " + skipStr);
                        continue;
                    }

                    return true;
                }
                catch (Exception e)
                {
                    FSLogger.Error(string.Format("Fail to GetVconfString. err: {0}", e));
                    value = null;
                    return false;
                }
            }
        }

        /// <summary>
        /// bool type setting
        /// </summary>
        /// <param name="vconfId">param where to save the data</param> 
        /// <param name="value">bool data to save</param>
        /// <returns>The return value is "true" upon success and "false" upon failure</returns>
        public static bool SetVconfBool(string vconfId, bool value)
        {
            try
            {
                bool prevValue;
                // The previous value is used only for logging. An exception from Vconf here aborts
                // before the write.
                Vconf.GetBool(vconfId, out prevValue);
                FSLogger.Error($"vconfId: {vconfId}, current: {prevValue}, setValue: {value}");
                Vconf.SetBool(vconfId, value);

                int count = 0;
                bool readValue;
                Vconf.GetBool(vconfId, out readValue);
                // The value is re-read once per second for up to 3 retries. A mismatch that
                // persists returns false even though the value was written.
                while (readValue != value)
                {
                    if (count >= 3)
                    {
                        FSLogger.Error($"Timeout. readValue: {readValue}, setValue: {value}");
                        return false;
                    }

                    Thread.Sleep(1000);
                    count++;
                    Vconf.GetBool(vconfId, out readValue);
                }

                FSLogger.Error($"Success set vconf bool. {vconfId}: {value}");
                return true;
            }
            catch (Exception e)
            {
                FSLogger.Error(string.Format("Fail to SetVconfBool. err: {0}", e));
            }
            return false;
        }

        /// <summary>
        /// bool type receiving
        /// </summary>
        /// <param name="vconfId">param where to read the data</param> 
        /// <param name="value">bool data to read</param>
        /// <returns>The return value is "true" upon success and "false" upon failure</returns>
        public static bool GetVconfBool(string vconfId, out bool value)
        {
            try
            {
                Vconf.GetBool(vconfId, out value);
                FSLogger.Error($"{vconfId}: {value}");

                return true;
            }
            catch (Exception e)
            {
                FSLogger.Error(string.Format("Fail to GetVconfBool. err: {0}", e));
                // On failure, false is indistinguishable from a real false, so check the return
                // value.
                value = false;
                return false;
            }
        }

        /// <summary>
        /// int type setting
        /// </summary>
        /// <param name="vconfId">param where to save the data</param> 
        /// <param name="value">int data to save</param>
        /// <returns>The return value is "true" upon success and "false" upon failure</returns>
        public static bool SetVconfInt(string vconfId, int value)
        {
            try
            {
                int prevValue;
                Vconf.GetInt(vconfId, out prevValue);
                FSLogger.Error($"vconfId: {vconfId}, current: {prevValue}, setValue: {value}");
                // Same confirm-by-readback scheme as SetVconfBool, with 3 retries one second
                // apart.
                var count = 0;
                Vconf.SetInt(vconfId, value);

                int readValue;
                Vconf.GetInt(vconfId, out readValue);
                while (readValue != value)
                {
                    if (count >= 3)
                    {
                        FSLogger.Error($"Timeout. readValue: {readValue}, setValue: {value}");
                        return false;
                    }

                    Thread.Sleep(1000);
                    count++;
                    Vconf.GetInt(vconfId, out readValue);
                }

                FSLogger.Error($"Success set vconf int. {vconfId}: {value}");
                return true;
            }
            catch (Exception e)
            {
                FSLogger.Error(string.Format("Fail to SetVconfInt. err: {0}", e));
            }
            return false;
        }

        /// <summary>
        /// int type receiving
        /// </summary>
        /// <param name="vconfId">param to read data</param> 
        /// <param name="value">int data to read</param>
        /// <returns>returns "true" upon success and "false" upon failure</returns>
        public static bool GetVconfInt(string vconfId, out int value)
        {
            try
            {
                Vconf.GetInt(vconfId, out value);
                FSLogger.Error($"{vconfId}: {value}");

                return true;
            }
            catch (Exception e)
            {
                FSLogger.Error(string.Format("Fail to GetVconfInt. err: {0}", e));
                // The value -1 marks a failed read, but a key that really holds -1 looks the same,
                // so rely on the return value.
                value = -1;
                return false;
            }
        }
    }
}
