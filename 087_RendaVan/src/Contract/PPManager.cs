/*
 * Decides whether the user has agreed to the privacy policy for the device's current country, and
 * records new agreement choices. The constructor builds a table from country code to region,
 * loaded from a local cache file or downloaded when the cache is over a day old. The region name
 * then selects the built-in policy entries in defaultPPs. Agreement checks run in order: the local
 * PPConfig entry while its check time is under a day old, then the server. The server side means
 * the latest version index and the per-key agreement record read by GetLocksmithKeyValueAsync.
 * SetPPAgreeAsync posts a choice and mirrors it into PPConfig.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using RendaVan.Common;
using RendaVan.Config;
using RendaVan.Config.Data;
using RendaVan.STViewModel;
using ZenlaLix.Common;
using ZenlaLix.Enum;
using Tizen.TV.Service.Sso;
using static ZenlaLix.Common.Logger;

namespace RendaVan.Contract
{
    /// <summary>
    /// PP - Privacy policy
    /// </summary>
    public class PPManager
    {
        /// <summary>
        /// Holds the single shared instance. GetInstance swaps in a fresh Lazy when Dispose has
        /// nulled this field or set disposedValue.
        /// </summary>
        private static Lazy<PPManager> instance = new Lazy<PPManager>(() => new PPManager());
        /// <summary>
        /// Set by the static Dispose. GetInstance checks it so that it builds a new manager instead
        /// of handing out the disposed one.
        /// </summary>
        private static bool disposedValue = false;

        /// <summary>
        /// Built-in policy entries keyed by region name, which is the value GetRegionName returns,
        /// not the country code. In each list, the first entry's SmartThingsPNType is what
        /// GetPNType reports. GetPPInfo picks an entry by PPType. LocksmithKey names the server
        /// record that agreements are read from and written to.
        /// </summary>
        private static readonly Dictionary<string, List<PPContents>> defaultPPs =
            new Dictionary<string, List<PPContents>>()
            {
                {
                    "kr",
                    new List<PPContents>()
                    {
                        new PPContents("https://eula.quaviloriotcloud.com/legal/kr/ko/ppa_main.html")
                        {
                            PPType = PPType.PrivacyNotice,
                            SmartThingsPNType =
                                SmartThingsPNType.RemoteExperienceAndSmartTasks_PersonalInformationCollect,
                            Name = "main",
                            LocksmithKey = "pp_main"
                        },
                        new PPContents("https://static.bada.com/contents/legal/kor/kor/locationinfortnc.html")
                        {
                            PPType = PPType.LocationTnC,
                            SmartThingsPNType =
                                SmartThingsPNType.RemoteExperienceAndSmartTasks_PersonalInformationCollect,
                            Name = "tnc_sec_location",
                            LocksmithKey = "pp_location"
                        }
                    }
                },
                {
                    "us",
                    new List<PPContents>()
                    {
                        new PPContents("https://eula.quaviloriotcloud.com/legal/us/en/pps.html")
                        {
                            PPType = PPType.PrivacyNotice,
                            SmartThingsPNType = SmartThingsPNType.Service_PersonalInformationCollect,
                            Name = "main",
                            LocksmithKey = "pp_main"
                        }
                    }
                },
                {
                    "europe",
                    new List<PPContents>()
                    {
                        new PPContents("https://eula.quaviloriotcloud.com/legal/europe/en/pps.html")
                        {
                            PPType = PPType.PrivacyNotice,
                            SmartThingsPNType = SmartThingsPNType.Need_Agreement,
                            Name = "main",
                            LocksmithKey = "pp_main"
                        }
                    }
                },
                {
                    "br",
                    new List<PPContents>()
                    {
                        new PPContents("https://eula.quaviloriotcloud.com/legal/br/en/pps.html")
                        {
                            PPType = PPType.PrivacyNotice,
                            SmartThingsPNType = SmartThingsPNType.Need_Agreement,
                            Name = "main",
                            LocksmithKey = "pp_main"
                        }
                    }
                },
                {
                    "latin",
                    new List<PPContents>()
                    {
                        new PPContents("https://eula.quaviloriotcloud.com/legal/latin/en/pps.html")
                        {
                            PPType = PPType.PrivacyNotice,
                            SmartThingsPNType = SmartThingsPNType.Need_Agreement,
                            Name = "main",
                            LocksmithKey = "pp_main"
                        }
                    }
                },
                {
                    "tr",
                    new List<PPContents>()
                    {
                        new PPContents("https://eula.quaviloriotcloud.com/legal/tr/en/pps.html")
                        {
                            // Both "tr" entries use LocksmithKey "pp_main", so agreement for
                            // PrivacyNotice and for CrossBorderDataTransfer is read from and
                            // written to the same server record.
                            PPType = PPType.PrivacyNotice,
                            SmartThingsPNType = SmartThingsPNType.ConsentToCommunicatingPersonalInformationToPRC,
                            Name = "main",
                            LocksmithKey = "pp_main"
                        },
                        new PPContents(
                            "https://eula.quaviloriotcloud.com/legal/tr/en/cross_border_data_transfer.html#InformationSharing")
                        {
                            PPType = PPType.CrossBorderDataTransfer,
                            SmartThingsPNType = SmartThingsPNType.ConsentToCommunicatingPersonalInformationToPRC,
                            Name = "cross_border_data_transfer",
                            LocksmithKey = "pp_main"
                        }
                    }
                },
                {
                    "global",
                    new List<PPContents>()
                    {
                        new PPContents("https://eula.quaviloriotcloud.com/legal/global/en/pps.html")
                        {
                            PPType = PPType.PrivacyNotice,
                            SmartThingsPNType = SmartThingsPNType.Deleting_GarvotixAccount,
                            Name = "main",
                            LocksmithKey = "pp_main"
                        }
                    }
                },
                {
                    "ca",
                    new List<PPContents>()
                    {
                        new PPContents("https://eula.quaviloriotcloud.com/legal/ca/en/pps.html")
                        {
                            PPType = PPType.PrivacyNotice,
                            SmartThingsPNType = SmartThingsPNType.Deleting_GarvotixAccount,
                            Name = "main",
                            LocksmithKey = "pp_main"
                        }
                    }
                },
                {
                    "hk",
                    new List<PPContents>()
                    {
                        new PPContents("https://eula.quaviloriotcloud.com/legal/hk/zh/pps.html")
                        {
                            PPType = PPType.PrivacyNotice,
                            SmartThingsPNType = SmartThingsPNType.Deleting_GarvotixAccount,
                            Name = "main",
                            LocksmithKey = "pp_main"
                        }
                    }
                },
                {
                    "cn",
                    new List<PPContents>()
                    {
                        new PPContents("https://eula.quaviloriotcloud.cn/legal/cn/zh/pps.html#InformationWeObtain")
                        {
                            // Both "cn" entries are named "main". This matches the IsChinaSet
                            // branch of GetLatestPPVersionsAsync, which maps
                            // CrossBorderDataTransfer to "main" as well.
                            PPType = PPType.PrivacyNotice,
                            SmartThingsPNType = SmartThingsPNType.ThirdParthDataSharing,
                            Name = "main",
                            LocksmithKey = "pp_main"
                        },
                        new PPContents("https://eula.quaviloriotcloud.cn/legal/cn/zh/pps.html#InformationSharing")
                        {
                            PPType = PPType.CrossBorderDataTransfer,
                            SmartThingsPNType = SmartThingsPNType.ThirdParthDataSharing,
                            Name = "main",
                            LocksmithKey = "pp_main"
                        }
                    }
                }
            };

        /// <summary>
        /// Format for CheckTime and RegionDataSaveDate. IsDayHasPassed reads these strings back
        /// with DateTime.Parse.
        /// </summary>
        private static readonly string timeFormat = "yyyy-MM-dd HH:mm:ss.ff";

        /// <summary>
        /// Country code to RegionInfo. It is filled only by InitRegionTable during construction and
        /// read by GetRegionName.
        /// </summary>
        private readonly Dictionary<string, RegionInfo> allRegions;

        /// <summary>
        /// The constructor is private so that instances come only from GetInstance.
        /// </summary>
        private PPManager()
        {
            allRegions = new Dictionary<string, RegionInfo>();

            // Runs synchronously. When the cached region data is stale, the constructor, and so
            // the first GetInstance call, blocks on a network download.
            InitializeRegions();
        }

        /// <summary>
        /// Returns the shared manager and rebuilds it after Dispose. The null check on instance
        /// must come first, because Dispose sets the field to null and reading instance.Value would
        /// otherwise throw.
        /// </summary>
        public static PPManager GetInstance()
        {
            if (instance == null || instance.Value == null || disposedValue)
            {
                instance = new Lazy<PPManager>(() => new PPManager());
            }

            return instance.Value;
        }

        /// <summary>
        /// Reports the first policy entry's SmartThingsPNType for the current region. For example,
        /// country code "tr" gives ConsentToCommunicatingPersonalInformationToPRC. A missing region
        /// or a region without entries gives NoNeedDefiningForNotInstalledPPExecutor.
        /// </summary>
        public SmartThingsPNType GetPNType()
        {
            Start();
            var regionName = GetRegionName();
            if (regionName.IsNullOrEmpty())
            {
                Error("region name is null or empty.");
                return SmartThingsPNType.NoNeedDefiningForNotInstalledPPExecutor;
            }

            Info("Current region name : " + regionName);
            if (defaultPPs.TryGetValue(regionName, out var contents))
            {
                var pnType = contents.First().SmartThingsPNType;
                Info($"PN type : {pnType}");
                return pnType;
            }

            return SmartThingsPNType.NoNeedDefiningForNotInstalledPPExecutor;
        }

        /// <summary>
        /// Answers from the local config alone. It returns true only when an entry for this country
        /// and type exists, its CheckTime is within a day, and Agree is set. A false result means
        /// either "not agreed" or "unknown, ask the server"; the log is the only way to tell them
        /// apart.
        /// </summary>
        public bool IsPPAgreedInConfig(PPType type, DateTime now)
        {
            Start();
            var ppConfigData = PPConfig.Instance.Data;
            var currentCountryInfo = VconfTool.GetCurrentCountryInfo();
            var ppInfoFromConfig = ppConfigData.GetCurrentPPConfig().GetPPAgreeInfos(currentCountryInfo).FirstOrDefault(pp => pp.PPType == type);
            Info($"ppInfoFromConfig : {ppInfoFromConfig}");

            // Both a missing entry and a stale CheckTime fall through to the final return false.
            // IsPPAgreedAsync then goes on to the server check.
            if (ppInfoFromConfig != null && !IsDayHasPassed(ppInfoFromConfig.CheckTime))
            {
                if (ppInfoFromConfig.Agree)
                {
                    Info($"PP state is agree. PP Type : {type}");
                    // Each agreed hit restamps CheckTime. A device checked at least once a day
                    // therefore keeps answering from config and never reaches the server.
                    ppInfoFromConfig.CheckTime = now.ToString(timeFormat);
                    PPConfig.Instance.Save();
                    return true;
                }

                Info($"PP state is not agree. PP Type : {type}");
                return false;
            }

            Info($"Need to check PP({type}) version / agree state again.");
            return false;
        }

        /// <summary>
        /// Checks local config first and queries the server only when config cannot answer. Both
        /// steps get the same now value, so the CheckTime written by either step matches.
        /// </summary>
        public async Task<bool> IsPPAgreedAsync(PPType type)
        {
            Start();
            PPConfig.Instance.Data.GetCurrentPPConfig().PrintCurrentPPInfo();
            var now = DateTime.Now;

            // If pp agree info is found, reuse these info, not query via api.
            if (IsPPAgreedInConfig(type, now))
            {
                Info($"PP is agreed in config. Type : {type}");
                return true;
            }

            // Runs after config returned false. If the config entry exists but says "not agreed",
            // IsPPAgreedInServer sees that same entry and returns false without a network call.
            if (await IsPPAgreedInServer(type, now))
            {
                Info($"PP is agreed in server. Type : {type}");
                return true;
            }

            return false;
        }

        /// <summary>
        /// Lists (type, URL) pairs for every built-in entry of the current region. It returns null,
        /// not an empty sequence, when the country has no region or the region has no entries, so
        /// callers must check for null.
        /// </summary>
        public IEnumerable<(PPType ppType, string ppUrl)> GetAvailablePPUrls()
        {
            var countryCode = VconfTool.GetCurrentCountryInfo();
            var regionName = GetRegionName();
            if (regionName.IsNullOrEmpty())
            {
                Error($"There is no region. Current country : {countryCode}");
                return null;
            }

            if (!defaultPPs.TryGetValue(regionName, out var pPs))
            {
                Error($"There is no pp for region({regionName}).");
                return null;
            }

            return pPs.Select(pp => (pp.PPType, pp.DefaultPPContentsUrl));
        }

        /// <summary>
        /// Posts an agreement choice for one policy type, then mirrors it into local config. The
        /// latest version is fetched before the local entry is checked. A region without this type
        /// therefore still costs one version download before it returns false. Local config changes
        /// only after the server accepts the post.
        /// </summary>
        public async Task<bool> SetPPAgreeAsync(PPType type, bool agree = true)
        {
            Start();
            var pp = GetPPInfo(type);
            var countryCode = VconfTool.GetCurrentCountryInfo();

            (var name, var latestVersion) = await GetLatestPPVersionsAsync(type);
            // GetLatestPPVersionsAsync returns null on a missing index file or a name with no
            // match. An index without a "latest" array gives an empty string, which passes this
            // check and gets posted as the version.
            if (latestVersion == null)
            {
                Error($"There is no latestPP for type({type}).");
                return false;
            }

            if (pp == null)
            {
                Error($"There is no pp info for type({type}).");
                return false;
            }

            var now = DateTime.Now;

            // The request body wraps one record in an "agreed" array. The same array shape is what
            // GetPPAgreeInfoFromLocksmithAsync later reads back from data.agreed. With
            // DateTime.Now, "%K" appends the local UTC offset; the "T" is not a format specifier,
            // so it stays as a literal character.
            var data = new JObject
            {
                {
                    "agreed", new JArray
                    {
                        new JObject
                        {
                            {"country", countryCode},
                            {"updatetime", now.ToString("yyyy-MM-ddTHH:mm:ss%K")},
                            {"version", latestVersion},
                            {"isOptional", false},
                            {"isAgreed", agree}
                        }
                    }
                }
            };

            Info("Request lock smith api json : " + data.ToString(Newtonsoft.Json.Formatting.Indented));
            var api = $"https://api.garvotix.com/locksmith/keyval/{pp.LocksmithKey}";

            // When IsChinaSet is true, the same key path is used on the alternate host.
            // GetLocksmithKeyValueAsync switches hosts the same way, so reads and writes hit the
            // same service.
            if (CommonUtility.IsChinaSet())
            {
                api = $"https://api.quaviloriotcloud.cn/locksmith/keyval/{pp.LocksmithKey}";
            }

            var headers = await GenerateHeaderForLocksmithAsync();
            var (httpStatusCode, json) = await PostHttpsContentsAsync(api, data.ToString(), headers);
            // Both 200 and 201 count as success. Any other status returns false, including the
            // Unauthorized or NotFound that PostHttpsContentsAsync makes up on local failures, and
            // config stays unchanged.
            if (httpStatusCode != HttpStatusCode.OK && httpStatusCode != HttpStatusCode.Created)
            {
                Error($"Http status : {httpStatusCode}");
                Error(
                    $"Send pp agree state is failed. region : {countryCode}, type : {type}, json : {data.ToString(Newtonsoft.Json.Formatting.Indented)}");
                return false;
            }

            Info("Send pp agree state is success. json : " + json);

            // Save in local config
            var ppConfigData = PPConfig.Instance.Data.GetCurrentPPConfig();
            var ppAgreeInfos = ppConfigData.GetPPAgreeInfos(countryCode);
            // Replaces an existing entry for this type in place, so the country's list never holds
            // two entries of one type. CheckTime is set to now, so IsPPAgreedInConfig trusts the
            // new value for the next day.
            var index = ppAgreeInfos.FindIndex(c => c.PPType == type);

            var newInfo = new PPAgreementInfo()
            {
                Agree = agree,
                PPVersion = latestVersion,
                CheckTime = now.ToString(timeFormat),
                PPType = type
            };

            if (index != -1)
            {
                ppAgreeInfos[index] = newInfo;
            }
            else
            {
                ppConfigData.PushAgreeInfo(countryCode, newInfo);
            }

            PPConfig.Instance.Save();
            return true;
        }

        /// <summary>
        /// Static, and it does not free anything. It only detaches the shared instance so the next
        /// GetInstance builds a new one, which reloads regions.
        /// </summary>
        public static void Dispose()
        {
            instance = null;
            disposedValue = true;
            Info($"PPManager is disposed.");
        }

        /// <summary>
        /// Maps the device's current country code through allRegions to the region name that keys
        /// defaultPPs. It returns null when the country code is not in the table, which also
        /// happens if region loading failed.
        /// </summary>
        private string GetRegionName()
        {
            Start();
            var countryCode = VconfTool.GetCurrentCountryInfo();
            if (!allRegions.TryGetValue(countryCode, out var regionInfo))
            {
                Error($"There is no region info for countryCode({countryCode}).");
                return null;
            }

            Info($"Current region : {regionInfo}");
            return regionInfo.RegionName;
        }

        /// <summary>
        /// Treats two versions as equal when their first two dot-separated parts match. For
        /// example, "2.1.0" and "2.1.7" are equal, while "2.1" and "2.2" are not. A version with
        /// fewer than two parts, or a null one, throws. IsPPAgreedInServer catches that exception.
        /// </summary>
        private bool IsVersionEquals(string versionFromConfig, string versionFromServer)
        {
            Start();
            var version1 = versionFromConfig.Split('.');
            var version2 = versionFromServer.Split('.');

            Info($"versionFromConfig : {versionFromConfig} | versionFromServer : {versionFromServer}");
            return version1[0].Equals(version2[0]) && version1[1].Equals(version2[1]);
        }

        /// <summary>
        /// Compare latest pp version from server, agree info(version) from config. If version is not same, need to
        /// update agreement info version.
        /// </summary>
        /// <param name="now">Current time</param>
        private async Task<bool> IsPPAgreedInServer(PPType type, DateTime now)
        {
            Start();
            var ppConfigData = PPConfig.Instance.Data;
            var countryCode = VconfTool.GetCurrentCountryInfo();
            var regionName = GetRegionName();
            ppConfigData.GetCurrentPPConfig().PrintCurrentPPInfo();
            var ppInfoFromConfig = ppConfigData.GetCurrentPPConfig().GetPPAgreeInfos(countryCode).FirstOrDefault(pp => pp.PPType == type);
            // When config has an entry for this type, the server record is not read. Only the
            // version index is compared, and an old "not agreed" entry stays final until
            // SetPPAgreeAsync changes it.
            if (ppInfoFromConfig != null)
            {
                if (!ppInfoFromConfig.Agree)
                {
                    Info($"PP state is not agree. PP Type : {type}");
                    return false;
                }

                (var version, var latestVersion) = await GetLatestPPVersionsAsync(type);
                var oldVersion = ppInfoFromConfig.PPVersion;
                try
                {
                    Info($"[{type}] PP version in config : {oldVersion}");
                    Info($"[{type}] PP version in server : {latestVersion}");

                    // A changed major or minor version returns false without saving. The entry
                    // keeps its old version and stale CheckTime, so every later call repeats this
                    // comparison until the user agrees again.
                    if (!oldVersion.IsNullOrEmpty())
                    {
                        if (!IsVersionEquals(oldVersion, latestVersion))
                        {
                            Info($"PP Version is updated. Need to check agree state again. ({version} : {oldVersion} --> {latestVersion})");
                            return false;
                        }
                    }
                    else
                    {
                        // An entry without a version adopts the latest one and counts as agreed.
                        // It is saved below together with the new CheckTime.
                        Error("ppInfoFromConfig.PPVersion is empty. Need to set latest version.");
                        ppInfoFromConfig.PPVersion = latestVersion;
                    }
                }
                catch (Exception e)
                {
                    Error("Somethings are wrong. Need to set latest version.");
                    Error($"Message : {e.Message}");
                    Error($"StackTrace : {e.StackTrace}");
                    // Any comparison failure, such as a one-part version or a null latest version
                    // after a failed index download, adopts the latest version and continues to
                    // the agreed result.
                    ppInfoFromConfig.PPVersion = latestVersion;
                }

                // Restamping CheckTime lets IsPPAgreedInConfig answer the next calls for a day
                // without going to the server.
                ppInfoFromConfig.CheckTime = now.ToString(timeFormat);
                PPConfig.Instance.Save();
                Info($"PP state is agree. PP Type : {type} | Version : {latestVersion}");
                return true;
            }

            // Reached only when config has no entry for this type. The agreement record stored on
            // the server decides the result.
            var serverResult = await GetPPAgreeStateFromServerAsync(type);
            var serverResultVersion = serverResult.version;
            var state = serverResult.state;
            // A null version means the record could not be fetched or was empty, and the result is
            // true. If the JSON could not be parsed, the version is an empty string, state is
            // false, and the result is false.
            if (serverResultVersion == null)
            {
                Error($"Locksmith query is failed. Can't get agree state. PP Type : {type}");
                return true;
            }

            // Only an agreed server state is cached locally. A "not agreed" state saves nothing,
            // so the server is asked again on the next check.
            if (state)
            {
                ppConfigData.GetCurrentPPConfig().PushAgreeInfo(countryCode, new PPAgreementInfo()
                {
                    Agree = state,
                    PPVersion = serverResultVersion,
                    CheckTime = now.ToString(timeFormat),
                    PPType = type
                });
                PPConfig.Instance.Save();
                Info($"PP state is agree. PP Type : {type} | Version : {serverResultVersion}");
                return true;
            }

            Info($"PP state is not agree. PP Type : {type}");
            return false;
        }

        /// <summary>
        /// Returns the server's agreement array as a JSON string. A 200 response yields
        /// data.agreed. A 404 yields a made-up array holding one "not agreed" record at the latest
        /// version. Every other status, a missing key, a null pp or an exception yields an empty
        /// string.
        /// </summary>
        private async Task<string> GetPPAgreeInfoFromLocksmithAsync(PPContents pp)
        {
            Start();
            if (pp == null)
            {
                Error($"pp is null.");
                return string.Empty;
            }

            try
            {
                (var httpStatusCode, var json) = await GetLocksmithKeyValueAsync(pp.LocksmithKey);
                if (httpStatusCode == HttpStatusCode.OK)
                {
                    var responseJson = JObject.Parse(json);
                    Info($"Locksmith key : {pp.LocksmithKey}");
                    Info($"Get locksmith result : {responseJson.ToString(Newtonsoft.Json.Formatting.Indented)}");
                    if (responseJson.ContainsKey("data") &&
                        responseJson["data"] is JObject data &&
                        data.ContainsKey("agreed"))
                    {
                        return responseJson["data"]["agreed"].ToString();
                    }

                    Error($"json key is wrong.");
                    return string.Empty;
                }

                if (httpStatusCode == HttpStatusCode.NotFound)
                {
                    // The version index is fetched only to fill the made-up record. That record
                    // says not agreed, so IsPPAgreedInServer returns false for a new account.
                    var latestVersion = (await GetLatestPPVersionsAsync(pp.PPType)).version;
                    Info($"Newly created account. Send dummy agree info.");
                    return new JArray
                    {
                        new JObject
                        {
                            {"country", VconfTool.GetCurrentCountryInfo()},
                            {"isOptional", false},
                            {"version", latestVersion},
                            {"isAgreed", false}
                        }
                    }.ToString(Newtonsoft.Json.Formatting.Indented);
                }

                Error($"Http status : {httpStatusCode}");
                Error($"Get pp agree state is failed.");
            }
            catch (Exception e)
            {
                Error($"Message : {e.Message}");
                Error($"Stack trace : {e.StackTrace}");
            }

            return string.Empty;
        }

        /// <summary>
        /// Reads the first record of the agreement array. It returns (null, false) when nothing was
        /// fetched, and (string.Empty, false) when parsing fails. IsPPAgreedInServer relies on the
        /// difference: null means "assume agreed", while an empty string means "not agreed".
        /// </summary>
        private async Task<(string version, bool state)> GetPPAgreeStateFromServerAsync(PPType type)
        {
            Start();
            var pp = GetPPInfo(type);
            var json = await GetPPAgreeInfoFromLocksmithAsync(pp);
            if (json.IsNullOrEmpty())
            {
                Error($"Locksmith api query is failed. pp type : {type}");
                return (null, false);
            }

            try
            {
                // Only the first array element is read. Any further records, such as another
                // country's, are ignored.
                var jArray = JArray.Parse(json);
                var version = jArray.FirstOrDefault().Value<string>("version");
                var currentAgreeState = jArray.FirstOrDefault().Value<bool>("isAgreed");
                Info("Agree info array : " + jArray.ToString(Newtonsoft.Json.Formatting.Indented));
                Info($"PP type : {type} | version : {version} | current agree state : {currentAgreeState}");
                return (version, currentAgreeState);
            }
            catch (Exception e)
            {
                Error($"Message : {e.Message}");
                Error($"StackTrace : {e.StackTrace}");
            }

            return (string.Empty, false);
        }

        /// <summary>
        /// Reads the server record for one key, using the alternate host when IsChinaSet is true.
        /// Building the auth headers may itself wait on a token fetch.
        /// </summary>
        private async Task<(HttpStatusCode httpStatusCode, string jsonContents)> GetLocksmithKeyValueAsync(
            string locksmithKey)
        {
            Start();
            var api = $"https://api.garvotix.com/locksmith/keyval/{locksmithKey}";

            if (CommonUtility.IsChinaSet())
            {
                api = $"https://api.quaviloriotcloud.cn/locksmith/keyval/{locksmithKey}";
            }

            var headers = await GenerateHeaderForLocksmithAsync();
            var (httpStatusCode, json) = await GetHttpsContentsAsync(api, headers);
            Info($"httpStatusCode : {httpStatusCode}");
            Info("json : " + json);
            return (httpStatusCode, json);
        }

        /// <summary>
        /// Finds the built-in entry of the given type for the current region. It returns null when
        /// the region is unknown, the region has no entries, or none has this type.
        /// </summary>
        private PPContents GetPPInfo(PPType type)
        {
            var regionName = GetRegionName();
            if (regionName.IsNullOrEmpty())
            {
                Error($"Please set correctly region code. region : {regionName}.");
                return null;
            }

            if (!defaultPPs.TryGetValue(regionName, out var pPs))
            {
                Error($"There is no pp for type({type}) | regionName({regionName}).");
                return null;
            }

            return pPs.FirstOrDefault(pp => pp.PPType == type);
        }

        /// <summary>
        /// Returns true when the stored time is more than 24 whole hours old, or when no time is
        /// stored. The hours are truncated, so 24 h 50 min gives 24, which is not greater than 24,
        /// and the result is false; 25 h gives true. A string DateTime.Parse cannot read throws.
        /// </summary>
        private bool IsDayHasPassed(string date)
        {
            if (date.IsNullOrEmpty())
            {
                Error("date is null or empty.");
                return true;
            }

            var now = DateTime.Now;
            var dateFromConfig = DateTime.Parse(date);
            var diff = now - dateFromConfig;

            Info("now : " + now.ToString(timeFormat));
            Info("date from config : " + dateFromConfig.ToString(timeFormat));
            Info(string.Format("diff : {0:dd\\.hh\\:mm\\:ss}", diff));
            return ((int) diff.TotalHours) > 24;
        }

        /// <summary>
        /// Writes the raw downloaded JSON to the cache file, then stamps RegionDataSaveDate.
        /// InitializeRegions uses that stamp to decide whether the file may be reused.
        /// </summary>
        private void SaveRegionData(string json)
        {
            var ppConfigData = PPConfig.Instance.Data;
            var filePath = ppConfigData.GetRegionDataPath();
            Info("Region data path : " + filePath);
            Info("Region data : " + json);
            File.WriteAllText(filePath, json);
            ppConfigData.RegionDataSaveDate = DateTime.Now.ToString(timeFormat);
            PPConfig.Instance.Save();
        }

        private string LoadRegionData()
        {
            var filePath = PPConfig.Instance.Data.GetRegionDataPath();
            return File.ReadAllText(filePath);
        }

        /// <summary>
        /// Expects a JSON object keyed by country code, whose values each hold a "region" string
        /// and a "langs" array. For example, "kr": {"region":"kr","langs":[...]} maps kr to region
        /// kr. It returns false only for empty input; malformed JSON or a missing field throws.
        /// </summary>
        private bool InitRegionTable(string json)
        {
            Start();
            if (!json.IsNullOrEmpty())
            {
                var jObject = JObject.Parse(json);
                // Deconstructs each property into its name and value token, so key is already the
                // country code string.
                foreach (var (key, value) in jObject)
                {
                    var countryCode = key.ToString();
                    var regionName = value["region"].ToString();
                    var langs = value["langs"].Select(token => token.ToString()).ToArray();

                    var regionInfo = new RegionInfo(regionName, langs);
                    allRegions.Add(key.ToString(), regionInfo);
                    Debug($"countryCode : {countryCode}, regionInfo : {regionInfo}");
                }

                return true;
            }

            Error("Response json is null or empty.");
            return false;
        }

        /// <summary>
        /// Fills allRegions from the cache file while RegionDataSaveDate is less than a day old,
        /// and otherwise downloads the table synchronously. Only a download that InitRegionTable
        /// accepts is written back to the cache.
        /// </summary>
        private void InitializeRegions()
        {
            var performanceCheckerWatch = PerformanceChecker.Start();
            Start();
            var pPConfigData = PPConfig.Instance.Data;
            var cacheIsOutDated = IsDayHasPassed(pPConfigData.RegionDataSaveDate);
            if (!cacheIsOutDated)
            {
                try
                {
                    // A read or parse failure lands in the catch and falls through to the download
                    // below. If the download also fails, allRegions stays empty and every region
                    // lookup returns null.
                    InitRegionTable(LoadRegionData());
                    Info("Region data is loaded from local.");
                    PerformanceChecker.End(performanceCheckerWatch, "InitializeRegions End");
                    return;
                }
                catch (Exception e)
                {
                    Error($"Message : {e.Message}");
                    Error($"StackTrace : {e.StackTrace}");
                }
            }

            var url = $"https://eula.quaviloriots.com/legal/langs.json";

            if (CommonUtility.IsChinaSet())
            {
                url = $"https://eula.quaviloriots.cn/legal/langs.json";
            }

            // The status code is ignored. A failed request returns an empty body, which
            // InitRegionTable rejects, so nothing is cached.
            var (_, jsonContents) = GetHttpsContents(url);
            var isSuccess = InitRegionTable(jsonContents);
            if (isSuccess)
            {
                SaveRegionData(jsonContents);
                Info("Region data is saved to local.");
            }

            PerformanceChecker.End(performanceCheckerWatch, "InitializeRegions End");
        }

        /// <summary>
        /// Downloads the current country's version index and returns the (name, version) pair of
        /// the "latest" record whose name matches the type. No match gives the default tuple,
        /// (null, null). A missing or empty "latest" array gives (string.Empty, string.Empty). A
        /// failed download gives (null, null).
        /// </summary>
        private async Task<(string name, string version)> GetLatestPPVersionsAsync(PPType type)
        {
            Start();
            var countryCode = VconfTool.GetCurrentCountryInfo();
            var url = $"https://eula.quaviloriotcloud.com/legal/{countryCode}/index.json";
            if (CommonUtility.IsChinaSet())
            {
                url = $"https://eula.quaviloriotcloud.cn/legal/{countryCode}/index.json";
            }

            (var _, var jsonContents) = await GetHttpsContentsAsync(url);
            Info("Version info json : " + jsonContents);
            if (jsonContents.IsNullOrEmpty())
            {
                Error("Version info json is null or empty.");
                return (null, null);
            }
            var result = JObject.Parse(jsonContents);

            Dictionary<PPType, string> ppTypes;
            // Maps each PPType to the name used in the index. On the IsChinaSet path,
            // CrossBorderDataTransfer reuses "main", so both types resolve to the same version
            // record.
            if (!CommonUtility.IsChinaSet())
            {
                ppTypes = new Dictionary<PPType, string>()
                {
                    {PPType.PrivacyNotice, "main"},
                    {PPType.LocationTnC, "tnc_sec_location"},
                    {PPType.CrossBorderDataTransfer, "cross_border_data_transfer"}
                };
            }
            else
            {
                ppTypes = new Dictionary<PPType, string>()
                {
                    {PPType.PrivacyNotice, "main"},
                    {PPType.LocationTnC, "tnc_sec_location"},
                    {PPType.CrossBorderDataTransfer, "main"}
                };
            }

            if (result["latest"] is JArray jArray && !jArray.IsNullOrEmpty())
            {
                return jArray
                    .Where(token => token is JObject jObject && jObject["name"].Value<string>().Equals(ppTypes[type]))
                    .Select(token =>
                        token is JObject jObject
                            ? (jObject["name"].ToString(), jObject["version"].ToString())
                            : (string.Empty, string.Empty))
                    .FirstOrDefault();
            }

            return (string.Empty, string.Empty);
        }

        /// <summary>
        /// Builds the headers for the agreement service. The access token and user ID come from
        /// vconf, with a fetch through the view model when the stored token is empty. The log shows
        /// only whether a token is present, never its value.
        /// </summary>
        private static async Task<WebHeaderCollection> GenerateHeaderForLocksmithAsync()
        {
            Start();
            (var accessToken, var uId) = VconfTool.GetUserAccessInfo();
            var loginInfo = Sso.GetLoginJsonInfo();
            if (accessToken.IsNullOrEmpty())
            {
                Info("access token is empty. Need to get latest token from st api.");
                (accessToken, uId) = await SmartThingsViewModel.GetInstance(false).GetUserAccessInfoAsync();
            }

            Fatal($"access token : {(accessToken.IsNullOrEmpty() ? "empty" : "present")} | uId : " + uId);
            // The token is sent as the raw Authorization value, with no scheme prefix added here.
            return new WebHeaderCollection
            {
                {"X-IOT-UID", uId},
                {"Authorization", accessToken},
                {"Content-Type", "application/json"}
            };
        }

        /// <summary>
        /// Synchronous GET that reports failures through the status code instead of throwing. A
        /// non-HTTP request or null response gives NotFound, an HTTP error response gives its own
        /// status, and any other failure gives Unauthorized. The body is empty in every failure
        /// case.
        /// </summary>
        private (HttpStatusCode httpStatus, string contents) GetHttpsContents(string requestUrl,
            WebHeaderCollection headers = null)
        {
            Start();
            try
            {
                Info("Try to download contents. url : " + requestUrl);
                if (!(WebRequest.Create(requestUrl) is HttpWebRequest request))
                {
                    Error("request is null. url : " + requestUrl);
                    return (HttpStatusCode.NotFound, string.Empty);
                }

                if (headers == null)
                {
                    headers = new WebHeaderCollection();
                }

                // Adds to the caller's collection, so a headers object passed in gains an Accept
                // entry. GenerateHeaderForLocksmithAsync builds a new collection for each request.
                headers.Add("Accept", "*/*");
                request.AllowAutoRedirect = true;
                request.Headers = headers;
                return ReadFromResponse(request.GetResponse() as HttpWebResponse);
            }
            catch (WebException webException)
            {
                Error($"Message : {webException.Message}");
                Error($"StackTrace : {webException.StackTrace}");
                Error($"Url : {requestUrl}");
                if (webException.Response is HttpWebResponse response)
                {
                    Error($"Actual status code : {response.StatusCode}");
                    return (response.StatusCode, string.Empty);
                }
            }
            catch (Exception e)
            {
                Error($"Message : {e.Message}");
                Error($"StackTrace : {e.StackTrace}");
                Error($"Url : {requestUrl}");
            }

            return (HttpStatusCode.Unauthorized, string.Empty);
        }

        /// <summary>
        /// Reads the whole body as a string and disposes the response. A null response is allowed:
        /// a using block skips Dispose for null, and the early return gives NotFound.
        /// </summary>
        private (HttpStatusCode httpStatus, string contents) ReadFromResponse(HttpWebResponse response)
        {
            Start();
            var json = string.Empty;
            using (response)
            {
                if (response == null)
                {
                    Error("response is null.");
                    return (HttpStatusCode.NotFound, string.Empty);
                }

                Info($"Https response status : {response.StatusCode}");
                Info($"Https ContentType : {response.ContentType}");
                Info($"Https status code : {response.StatusCode}");
                using (var stream = new StreamReader(response.GetResponseStream()))
                {
                    json = stream.ReadToEnd();
                    Info("response : " + json);
                }

                return (response.StatusCode, json);
            }
        }

        /// <summary>
        /// Async form of GetHttpsContents with the same status mapping. Only the body read is
        /// awaited; GetResponse still blocks the calling thread.
        /// </summary>
        private async Task<(HttpStatusCode httpStatus, string contents)> GetHttpsContentsAsync(string requestUrl,
            WebHeaderCollection headers = null)
        {
            Start();
            try
            {
                Info("Try to download contents. url : " + requestUrl);
                if (!(WebRequest.Create(requestUrl) is HttpWebRequest request))
                {
                    Error("request is null. url : " + requestUrl);
                    return (HttpStatusCode.NotFound, string.Empty);
                }

                if (headers == null)
                {
                    headers = new WebHeaderCollection();
                }

                headers.Add("Accept", "*/*");
                request.AllowAutoRedirect = true;
                request.Headers = headers;
                return await ReadFromResponseAsync(request.GetResponse() as HttpWebResponse);
            }
            catch (WebException webException)
            {
                Error($"Message : {webException.Message}");
                Error($"StackTrace : {webException.StackTrace}");
                Error($"Url : {requestUrl}");
                if (webException.Response is HttpWebResponse response)
                {
                    Error($"Actual status code : {response.StatusCode}");
                    Error($"Status description : {response.StatusDescription}");
                    Error($"Response uri : {response.ResponseUri}");
                    return (response.StatusCode, string.Empty);
                }
            }
            catch (Exception e)
            {
                Error($"Message : {e.Message}");
                Error($"StackTrace : {e.StackTrace}");
                Error($"Url : {requestUrl}");
            }

            return (HttpStatusCode.Unauthorized, string.Empty);
        }

        /// <summary>
        /// Async form of ReadFromResponse, with the same null handling and disposal.
        /// </summary>
        private async Task<(HttpStatusCode httpStatus, string contents)> ReadFromResponseAsync(
            HttpWebResponse response)
        {
            Start();
            var json = string.Empty;
            using (response)
            {
                if (response == null)
                {
                    Error("response is null.");
                    return (HttpStatusCode.NotFound, string.Empty);
                }

                Info($"Https response status : {response.StatusCode}");
                Info($"Https ContentType : {response.ContentType}");
                Info($"Https status code : {response.StatusCode}");
                using (var stream = new StreamReader(response.GetResponseStream()))
                {
                    json = await stream.ReadToEndAsync();
                    Info("response : " + json);
                }

                return (response.StatusCode, json);
            }
        }

        /// <summary>
        /// POSTs the string body and maps failures to status codes the same way as
        /// GetHttpsContents.
        /// </summary>
        private async Task<(HttpStatusCode httpStatus, string contents)> PostHttpsContentsAsync(string requestUrl,
            string data,
            WebHeaderCollection headers)
        {
            Start();
            try
            {
                Info("Post url : " + requestUrl);
                var webRequest = WebRequest.Create(requestUrl);
                if (!(webRequest is HttpWebRequest request))
                {
                    Error("request is null. url : " + requestUrl);
                    return (HttpStatusCode.NotFound, string.Empty);
                }

                if (headers == null)
                {
                    headers = new WebHeaderCollection();
                }

                headers.Add("Accept", "*/*");
                // Must be set before asking for the request stream, because a GET request cannot
                // carry a body.
                request.Method = "POST";
                // Timeout is in milliseconds, so 600000 allows up to ten minutes.
                request.Timeout = 600000;
                request.Headers = headers;
                var streamWriter = await request.GetRequestStreamAsync();
                // The body is encoded with the platform default encoding, not with an encoding
                // named in the headers.
                var dataBytes = Encoding.Default.GetBytes(data);
                await streamWriter.WriteAsync(dataBytes, 0, dataBytes.Length);
                return await ReadFromResponseAsync(request.GetResponse() as HttpWebResponse);
            }
            catch (WebException webEx)
            {
                Error($"Message : {webEx.Message}");
                Error($"StackTrace : {webEx.StackTrace}");
                Error($"Url : {requestUrl}");
                if (webEx.Response is HttpWebResponse response)
                {
                    Error($"Actual status code : {response.StatusCode}");
                    return (response.StatusCode, string.Empty);
                }
            }
            catch (Exception e)
            {
                Error($"Message : {e.Message}");
                Error($"StackTrace : {e.StackTrace}");
                Error($"Url : {requestUrl}");
            }

            return (HttpStatusCode.Unauthorized, string.Empty);
        }
    }
}
