/*
 * Base for server requests: a subclass fills API, Param, Header, Method, Body, ClientID and
 * CacheKey, calls RequestSyncServerDataAsync, and implements ParseData. That path checks the
 * network, optionally SSO, then looks up the domain in Vconf. It sends the HTTP call through
 * FrameHttpRequest, stores the text in RawData, and runs Parse. Parse verifies the response entry
 * and an ok status before handing the whole object to ParseData. All state lives in instance
 * properties, so one instance describes one request and its last response.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Tizen.TV.System;
using Tizen.TV.Environment;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal abstract class ServerSyncBase
    {
        public const string DotCacheKey = ".cachekey";

        public string API { get; set; } = null;
        public string RawData { get; set; } = null;
        public Dictionary<string, string> Header { get; set; } = null;
        public Dictionary<string, string> Param { get; set; } = null;
        public string ErrorCode { get; set; } = null;
        public string ErrorMsg { get; set; } = null;
        public string Method { get; set; } = null;
        public string Body { get; set; } = null;
        public string ClientID { get; set; } = null;
        public string CacheKey { get; set; } = null;

        /// <summary>
        /// When true, Parse returns true without reading RawData or calling ParseData.
        /// </summary>
        public bool SkipParsing { get; set; } = false;

        /// <summary>
        /// Called by Parse only after the response entry and an ok status are confirmed; it
        /// receives the whole parsed object, not just the response part, and its result becomes
        /// Parse's result.
        /// </summary>
        public abstract bool ParseData(JObject jo);

        internal ServerSyncBase()
        {
        }

        /// <summary>
        /// Returns false for empty RawData, a missing or empty response entry, a status other than
        /// ok, or any exception such as malformed JSON; JObject.Parse also throws when the top
        /// level is not an object.
        /// </summary>
        public bool Parse()
        {
            try
            {
                if (false == SkipParsing)
                {
                    ArtLog.I($"ParsingServerData+");
                    if (string.IsNullOrEmpty(this.RawData))
                    {
                        ArtLog.E($"jsonServerData IsNullOrEmpty return false");
                        return false;
                    }

                    JObject jsonServerData = JObject.Parse(this.RawData);
                    if (string.IsNullOrEmpty(jsonServerData[ServerDefine.DataKey.RSP]?.ToString()))
                    {
                        ArtLog.E($"response is null! API: {this.API}, RawData: {this.RawData}");
                        return false;
                    }

                    // Reads the status under ServerDefine.DataKey.Status and falls back to a
                    // "stat" key when that is missing or empty.
                    string status = jsonServerData[ServerDefine.DataKey.RSP]?[ServerDefine.DataKey.Status]?.ToString();
                    if (string.IsNullOrEmpty(status))
                    {
                        status = jsonServerData[ServerDefine.DataKey.RSP]?["stat"]?.ToString();
                    }
                    status = status?.ToLowerInvariant(); // there are api using not only all lowercase states, but also 'OK' states.
                    // After lowercasing, "OK" and "Ok" both pass; any other value, or no status
                    // under either key, fails.
                    if (string.IsNullOrEmpty(status) || status != "ok")
                    {
                        ArtLog.E($"status is not ok : {status}, API: {this.API}, RawData: {this.RawData}");
                        return false;
                    }

                    return ParseData(jsonServerData);
                }

                return true;
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                ArtLog.E($"API:{this.API}");
                ArtLog.E(this.RawData);
                return false;
            }
        }

        /// <summary>
        /// Runs the checks in order. It returns false for no network, but true when checkSSO is set
        /// and SSO is not logged in, or when the domain lookup fails. In those two true cases no
        /// request is sent and RawData keeps its previous value, so a true result alone does not
        /// mean a response was fetched. Exceptions from the request become false.
        /// </summary>
        public async Task<bool> RequestSyncServerDataAsync(bool checkSSO = false)
        {
            try
            {
                if (false == NetworkInfo.Instance.CheckNetworkStatus())
                {
                    ArtLog.E($"(false)[{this.API}] Network is not connected");
                    return false;
                }

                if (checkSSO && (false == SSOControl.Instance.IsSSOLoginStatus()))
                {
                    ArtLog.E($"[{this.API}] SSO is not login status");
                    return true;
                }

                if (false == this.CheckRequestDomain(this.API))
                {
                    ArtLog.E($"[{this.API}] Get its domain failed");
                    return true;
                }

                ArtLog.E($"API: {this.API} +");
                // ConfigureAwait(false) means the rest, including Parse and ParseData, may
                // continue on a thread-pool thread rather than the caller's context.
                var rawData = await this.GetServerDataAsync().ConfigureAwait(false);
                this.RawData = rawData;
                ArtLog.E($"API: {this.API} -");
                return this.Parse();
            }
            catch (Exception e)
            {
                ArtLog.E($"API:{this.API}");
                ArtLog.E(e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Copies onto the FrameHttpRequest only the settings that are present, so unset Param,
        /// Header, Method, Body and ClientID leave the request's own defaults in place; CacheKey is
        /// passed even when null. Exceptions are rethrown, and RequestSyncServerDataAsync turns
        /// them into false.
        /// </summary>
        protected async Task<string> GetServerDataAsync()
        {
            try
            {
                ArtLog.I($"API: {this.API}");
                FrameHttpRequest request = new FrameHttpRequest(this.API);
                if (null != this.Param)
                {
                    request.Parameter = this.Param;
                }
                if (null != this.Header)
                {
                    request.Header = this.Header;
                }
                if (!string.IsNullOrEmpty(this.Method))
                {
                    request.Method = this.Method;
                }
                if (!string.IsNullOrEmpty(this.Body))
                {
                    request.Body = this.Body;
                }
                if (!string.IsNullOrEmpty(this.ClientID))
                {
                    request.ClientID = this.ClientID;
                }

                ArtLog.I($"Send >>>>>>>>>>>>>>>>>>>>>>>>>  API: {this.API}");
                return await request.GetResponseAsync(this.CacheKey).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                ArtLog.E($"API: {this.API}");
                throw e;
            }
        }

        /// <summary>
        /// Returns a new dictionary with the hardware device ID under the device-unique-ID header
        /// key; it does not touch Header, so the caller must assign or merge the result.
        /// </summary>
        protected Dictionary<string, string> GetDeviceUniqueID()
        {
            Dictionary<string, string> param = new Dictionary<string, string>
            {
                [ServerDefine.HeaderKey.DeviceUniqueID] = VconfKeyUtil.GetHWDUID(),
            };
            return param;
        }

        /// <summary>
        /// Like GetDeviceUniqueID, builds a fresh dictionary, here with country code and model ID,
        /// without touching Param.
        /// </summary>
        protected Dictionary<string, string> GetDefaultParam()
        {
            Dictionary<string, string> param = new Dictionary<string, string>
            {
                [ServerDefine.ParameterKey.Country] = VconfKeyUtil.GetCountryCode(),
                [ServerDefine.ParameterKey.ModelID] = VconfKeyUtil.GetModelID(),
            };
            return param;
        }

        /// <summary>
        /// Creates Param on first use, then adds the version, substituting
        /// ServerDefine.DefaultVersion for null or empty input. Dictionary.Add throws if the
        /// version key is already present, so call it once per Param.
        /// </summary>
        protected void AddParamVersion(string version)
        {
            if (null == this.Param)
            {
                this.Param = new Dictionary<string, string>();
            }
            this.Param.Add(ServerDefine.ParameterKey.Version, string.IsNullOrEmpty(version) ? ServerDefine.DefaultVersion : version);
        }

        /// <summary>
        /// Same values as GetDefaultParam but under the literal keys "countrycode" and "modelid".
        /// </summary>
        protected Dictionary<string, string> GetAmbientDefaultParam()
        {
            Dictionary<string, string> param = new Dictionary<string, string>
            {
                ["countrycode"] = VconfKeyUtil.GetCountryCode(),
                ["modelid"] = VconfKeyUtil.GetModelID(),
            };
            return param;
        }

        /// <summary>
        /// The checks run in sequence and the later one wins: a device reporting both lite and luxo
        /// support gets "luxo", and one with neither gets "ambient".
        /// </summary>
        protected string GetAmbientServerConfigString()
        {
            //default ambient
            string str = "ambient";
            if (SystemInfoUtil.IsAmbientLiteSupport)
            {
                str = "ambientlite";
            }

            if (SystemInfoUtil.IsAmbientLuxoSupport)
            {
                str = "luxo";
            }

            ArtLog.E($"str = {str}");
            return str;
        }

        internal string GetYear()
        {
            return ServerDefine.FrameAPIYearPrefix + SystemInfoUtil.GetYear().ToString();
        }

        /// <summary>
        /// Builds JSON text of the form {"server": {...}} with server type, API and whichever of
        /// Param, Method, Body and ClientID are set. The response field holds the whole parsed
        /// RawData when its response entry is non-empty, otherwise the string "null". Any
        /// exception, such as invalid RawData, makes the method return null.
        /// </summary>
        public string GetServerAPIInfo()
        {
            try
            {
                ArtLog.I($"=============================================================");
                JObject server = new JObject();
                server.Add("ServerType", SmartHubConfig.Server.ToString());
                server.Add("API", this.API);
                if (this.Param != null)
                {
                    JObject jsonParam = new JObject();
                    foreach (var p in Param)
                    {
                        jsonParam.Add(p.Key, p.Value);
                    }
                    server.Add("Param", jsonParam);
                }
                if (!string.IsNullOrEmpty(this.Method))
                {
                    server.Add("Method", this.Method);
                }
                if (!string.IsNullOrEmpty(this.Body))
                {
                    server.Add("Body", this.Body);
                }
                if (!string.IsNullOrEmpty(this.ClientID))
                {
                    server.Add("ClientID", this.ClientID);
                }
                if (string.IsNullOrEmpty(this.RawData))
                {
                    server.Add("response", "null");
                }
                else
                {
                    JObject jo = JObject.Parse(this.RawData);
                    if (string.IsNullOrEmpty(jo[ServerDefine.DataKey.RSP]?.ToString()))
                    {
                        server.Add("response", "null");
                    }
                    else
                    {
                        server.Add("response", jo);
                    }
                }

                ArtLog.I($"{server.ToString()}");
                JObject ret = new JObject();
                ret.Add("server", server);
                ArtLog.I($"=============================================================");
                return ret.ToString();
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                return null;
            }
        }


        /// <summary>
        /// Takes the first path segment of the API as the domain and succeeds only when Vconf holds
        /// a non-empty value under rtc/db/comss/gpmurl/{domain}.
        /// </summary>
        private bool CheckRequestDomain(string api)
        {
            try
            {
                var checkApi = api;
                var split = checkApi.Split('/');
                var requestDomain = "";
                // A leading slash makes split[0] empty, so the domain is the second piece:
                // "/abc/list" splits into "", "abc", "list" and gives "abc", while "abc/list"
                // gives "abc" from split[0].
                if (checkApi.StartsWith("/"))
                {
                    requestDomain = split[1];
                }
                else
                {
                    requestDomain = split[0];
                }

                var gpmUrl = Vconf.GetString($"rtc/db/comss/gpmurl/{requestDomain}");
                return !string.IsNullOrEmpty(gpmUrl);
            }
            catch (Exception)
            {
                // A null API or a failing Vconf read counts as no domain, which
                // RequestSyncServerDataAsync treats as a skipped request that still returns true.
                return false;
            }
        }
    }
}
