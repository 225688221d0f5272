/*
 * Holds CurrentPPConfig entries keyed only by user id, a region data save marker, and a PN skip
 * flag. GetCurrentPPConfig resolves the SSO login uid and returns or creates that user's entry.
 * When SSO throws, it falls back to the empty uid.
 */
using RendaVan.Common;
using ZenlaLix.Common;
using System.Collections.Concurrent;
using Tizen.Applications;
using Tizen.TV.Service.Sso;
using static Newtonsoft.Json.JsonConvert;

namespace RendaVan.Config.Data
{
    public class PPConfigData : IConfig
    {
        public ConcurrentDictionary<string, CurrentPPConfig> PPConfigs { get; private set; } = new ConcurrentDictionary<string, CurrentPPConfig>();

        public string RegionDataSaveDate { get; set; }

        private bool pnSkipped = false;

        /// <summary>
        /// Only has effect when CommonUtility.IsChinaSet() is true. Otherwise the getter reports
        /// false and the setter stores false, whatever value is stored or given. Because the getter
        /// is what gets serialized, false is saved outside that setting.
        /// </summary>
        public bool PNSkipped
        {
            get => CommonUtility.IsChinaSet() ? pnSkipped : false;
            set
            {
                if (CommonUtility.IsChinaSet() == false)
                {
                    pnSkipped = false;
                    return;
                }

                pnSkipped = value;
            }
        }

        public string GetRegionDataPath()
        {
            // Builds a path under the app cache directory, next to the config files.
            return Application.Current.DirectoryInfo.Cache + "/region_set_info.json";
        }

        public CurrentPPConfig GetCurrentPPConfig()
        {
            try
            {
                string uId = Sso.GetLoginUid();
                return GetOrCreatePPConfig(uId);
            }
            catch
            {
                Logger.Error("failed to get sso login uid");
                return GetOrCreatePPConfig(string.Empty);
            }
        }

        public bool IsUserExist(string uId)
        {
            if (uId.IsNullOrEmpty())
            {
                return false;
            }

            return PPConfigs.ContainsKey(uId);
        }
        /// <summary>
        /// Unlike AppConfigData, an empty-uid entry is stored here. All logged-out calls therefore
        /// share one CurrentPPConfig, and it is saved with the rest.
        /// </summary>
        private CurrentPPConfig GetOrCreatePPConfig(string uId)
        {
            //PP Config는 특정 상황에서 요금제 Override가 허용됨으로 Server까지 체크항목에 추가한 것과 달리 User만 Key로 사용한다.
            // related to login
            if (PPConfigs.TryGetValue(uId, out var ppConfig))
            {
                return ppConfig;
            }
            else
            {
                // If another thread inserted first, TryAdd fails harmlessly and the indexer
                // returns the stored entry.
                PPConfigs.TryAdd(uId, new CurrentPPConfig());
                if (uId.IsNullOrEmpty())
                {
                    Logger.Error("로그인 안됨 ... 약관 어떻게 처리하지 ...");
                }

                return PPConfigs[uId];
            }
        }
    }
}
