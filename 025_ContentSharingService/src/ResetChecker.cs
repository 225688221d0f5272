/*
 * Decides whether the device was reset since the last run. It compares the factory and service
 * reset counters read from vconf with the two counts stored in a history file. Program calls
 * CheckReset first. If that returns true, it calls UpdateHistory to store the current counters as
 * the new baseline. LegacyMode switches both calls to separate legacy methods instead of the
 * history file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;

namespace ContentSharingService
{
    public partial class ResetChecker
    {
        private bool LegacyMode = false;

        /// <summary>
        /// Line one holds the factory count and line two the service count, each an
        /// invariant-culture integer.
        /// </summary>
        private static string HistoryFile = "/home/owner/share/.coss-reset";
        private static string FactoryResetVconf = "db/factory/factory_reset_count";
        private static string ServiceResetVconf = "db/factory/service_reset_count";

        public ResetChecker()
        {
            // The counter is only read and logged here; neither it nor ret is kept.
            int ret = Vconf.GetInt(FactoryResetVconf, out int factoryResetCount);
            FSLogger.Info($"[CoSS-S] ret = {ret}, factoryResetCount = {factoryResetCount}");
        }

        /// <summary>
        /// 이전 History 파일보다 Vconf가 높으면 Reset Status로 판단 
        /// </summary>
        public bool CheckReset()
        {
            FSLogger.Info($"[CoSS-S] CheckReset LegacyMode:{LegacyMode}");

            bool ret = false;

            if (LegacyMode)
            {
                ret = CheckLegacyReset();
            }
            else
            {
                // A missing file counts as a reset, so the first start triggers CoSS.Reset and
                // UpdateHistory then creates the file.
                if (false == FSFile.Exists(HistoryFile))
                {
                    FSLogger.Error("[CoSS-S] History File not exist. return true");
                    return true;
                }

                using (FSStreamReader sr = new FSStreamReader(HistoryFile)) 
                {
                    try
                    {
                        // If the file has fewer than two lines, ReadLine returns null and
                        // int.Parse throws. The catch then deletes the file and ret stays false,
                        // so no reset is reported now but the next start reports one.
                        int factoryStatus = int.Parse(sr.ReadLine(), CultureInfo.InvariantCulture);
                        int serviceStatus = int.Parse(sr.ReadLine(), CultureInfo.InvariantCulture);

                        // The return values are ignored; only the out counters are compared.
                        Vconf.GetInt(FactoryResetVconf, out int factoryResetCount);
                        Vconf.GetInt(ServiceResetVconf, out int serviceResetCount);
                        FSLogger.Info($"[CoSS-S] FactoryReset => History : {factoryStatus}, Vconf : {factoryResetCount}");
                        FSLogger.Info($"[CoSS-S] ServiceReset => History : {serviceStatus}, Vconf : {serviceResetCount}");

                        // Example: history 3 and 0, vconf 4 and 0 gives 4 > 3, so true; equal or
                        // lower counters in both give false.
                        if (factoryResetCount > factoryStatus) {
                            ret = true;
                        }
                        else if (serviceResetCount > serviceStatus) {
                            ret = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        FSFile.Remove(HistoryFile);
                        FSLogger.Exception(ex);
                    }
                }
            }


            return ret;
        }

        /// <summary>
        /// Vconf Status로 파일 정보를 업데이트 한다.
        /// </summary>
        public void UpdateHistory()
        {
            FSLogger.Info($"[CoSS-S] IsReset UpdateHistory:{LegacyMode}");
            if (LegacyMode)
            {
                UpdateLegacyReset();
            }
            else
            {
                try
                {
                    // If reading or writing throws, the file is deleted, so the next CheckReset
                    // sees no file and returns true.
                    Vconf.GetInt(FactoryResetVconf, out int factoryResetCount);
                    Vconf.GetInt(ServiceResetVconf, out int serviceResetCount);

                    using (FSStreamWriter sw = new FSStreamWriter(HistoryFile)) {
                        sw.WriteLine(factoryResetCount.ToString());
                        sw.WriteLine(serviceResetCount.ToString());
                    }
                }
                catch (Exception ex)
                {
                    FSFile.Remove(HistoryFile);
                    FSLogger.Exception(ex);
                }
            }
        }

        private void UpdateLegacyReset() { 

        }
    }

}
