/*
 * Holds one user's CalmTech agreement flag and lists of agreement records keyed by country code.
 * GetPPAgreeInfos returns the stored list for a country, creating and registering an empty list
 * when there is none. PushAgreeInfo appends to that list and then logs the whole state.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using ZenlaLix.Common;

namespace RendaVan.Config.Data
{
    public class CurrentPPConfig
    {
        public bool CalmTechAgree { get; set; }
        public ConcurrentDictionary<string, List<PPAgreementInfo>> PPAgreementInfos { get; private set; } = new ConcurrentDictionary<string, List<PPAgreementInfo>>();

        public List<PPAgreementInfo> GetPPAgreeInfos(string countryCode)
        {
            if (PPAgreementInfos.TryGetValue(countryCode, out var ppInfos))
            {
                return ppInfos;
            }

            // The new list is registered before it is returned. Items the caller then adds, as
            // PushAgreeInfo does, stay in the dictionary and are saved.
            ppInfos = new List<PPAgreementInfo>();
            PPAgreementInfos.TryAdd(countryCode, ppInfos);

            Logger.Error($"There is no pp list for country({countryCode}).");
            return ppInfos;
        }




        public void PushAgreeInfo(string countryCode, PPAgreementInfo info)
        {
            GetPPAgreeInfos(countryCode).Add(info);
            PrintCurrentPPInfo();
        }

        /// <summary>
        /// Logs the flag and then, for each country, every record through PPAgreementInfo.ToString.
        /// </summary>
        internal void PrintCurrentPPInfo()
        {
            Logger.Start();

            Logger.Info($"CalmTech : {CalmTechAgree}");
            Logger.Info($"PPAgreementInfos : ");

            PPAgreementInfos?.ForEach((kv) =>
            {
                Logger.Info("Country : " + kv.Key);
                Logger.Info("PP agreement : ");
                kv.Value?.ForEach((info) =>
                {
                    Logger.Info($"\tAgreementInfo : {info}");
                });
            });
        }
    }
}
