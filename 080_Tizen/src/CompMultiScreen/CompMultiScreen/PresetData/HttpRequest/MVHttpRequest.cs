/*
 * Builds GET requests for the multiview preset list and for the layouts of one preset, then hands
 * them to the shared HttpRequest helper. The result reaches the caller through the given listener.
 * Both requests send the same query parameters: model id, country code, firmcode, a millisecond
 * timestamp and a lite-model flag. Each endpoint passes its own etag key to RequestCacheAndData.
 * Neither method returns the response; both return the data field, which changes only through
 * SetPresetData.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Tizen.TV.Network.Curl;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Common.HttpRequest;

namespace CompMultiScreen.CompMultiScreen.PresetData.HttpRequest {
    internal class MVHttpRequest {
        /// <summary>
        /// Starts empty and is what both Request methods return, success or failure, so callers see
        /// whatever was last set by SetPresetData.
        /// </summary>
        private string data = string.Empty;

        /// <summary>
        /// Passed as the key argument of RequestCacheAndData for the preset list; the layout
        /// request uses PRESET_LAYOUT_ETAG_KEY so the two are kept apart.
        /// </summary>
        private string PRESET_ETAG_KEY = "MVPresetData";

        private string PRESET_LAYOUT_ETAG_KEY = "MVPresetLayoutData";

        public string RequestMVPresetDataCache(IHttpRequestResultListener listener) {
            try {
                FSLogger.Error("[MVP] RequestMVPresetDataCache");

                RequestDataPackage packageData = new RequestDataPackage();
                packageData.API = $"/multiview/v1/presets";

                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.STR_KEY_E7_FP_MODEL, out string modelid);
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.STR_KEY_COUNTRY_SHORT, out string countrycode);
                CurlManager.GetInfoLinkFirmcodeout(out StringBuilder link, out StringBuilder firmcode);
                // Unix time in milliseconds, so every call sends a new value, for example
                // "1700000000000".
                string timestamp = DateTimeOffset.Now.ToUnixTimeMilliseconds().ToString();

                // If the panel size cannot be read from config, 1080 is used instead.
                if (FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.INT_KEY_PANEL_VERTICAL_SIZE, out int panelVerticalSize) == false) {
                    panelVerticalSize = 1080;
                }
                string panelsize = panelVerticalSize.ToString();
                // bool.ToString gives "True" or "False", which are lowercased here to "true" or
                // "false".
                string litemodel = FSSystemProperty.IsTizenLite.ToString().ToLowerInvariant();

                // A SortedDictionary keeps the keys ordered, here as countrycode, firmcode,
                // litemodel, modelid, timestamp, whatever order they are written in.
                packageData.Parameter = new SortedDictionary<string, string> {
                    { "modelid", modelid },
                    { "countrycode", countrycode },
                    { "firmcode", firmcode.ToString() },
                    { "timestamp", timestamp },
                    { "litemodel", litemodel }
                };

                Tizen.TV.Service.CoBA.Common.HttpRequest.HttpRequest httpRequest = new Tizen.TV.Service.CoBA.Common.HttpRequest.HttpRequest();
                // The returned etag is kept only in this local variable.
                string etag = httpRequest.RequestCacheAndData(
                    packageData,
                    listener,
                    RequestMethodType.HTTP_GET,
                    PRESET_ETAG_KEY);
            } catch (System.Net.WebException e) {
                FSLogger.Error(e.ToString());
                e.Response?.Close();
            } catch (Exception e) {
                FSLogger.Error($"[MVP] Fail to get MVPresetData. Error:[{e.Message}]");
            }

            return data;
        }

        public string RequestMVPresetLayoutDataCache(string presetId, IHttpRequestResultListener listener) {
            try {
                FSLogger.Error("[MVP] RequestMVPresetLayoutDataCache");

                RequestDataPackage packageData = new RequestDataPackage();
                // The preset id becomes a path segment; for example, "p1" gives
                // /multiview/v1/presets/p1/layouts.
                packageData.API = $"/multiview/v1/presets/{presetId}/layouts";

                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.STR_KEY_E7_FP_MODEL, out string modelid);
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.STR_KEY_COUNTRY_SHORT, out string countrycode);
                CurlManager.GetInfoLinkFirmcodeout(out StringBuilder link, out StringBuilder firmcode);
                string timestamp = DateTimeOffset.Now.ToUnixTimeMilliseconds().ToString();

                // Same fallback to 1080 as the preset list request when the config read fails.
                if (FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.INT_KEY_PANEL_VERTICAL_SIZE, out int panelVerticalSize) == false) {
                    panelVerticalSize = 1080;
                }
                string panelsize = panelVerticalSize.ToString();
                string litemodel = FSSystemProperty.IsTizenLite.ToString().ToLowerInvariant();

                packageData.Parameter = new SortedDictionary<string, string> {
                    { "modelid", modelid },
                    { "countrycode", countrycode },
                    { "firmcode", firmcode.ToString() },
                    { "timestamp", timestamp },
                    { "litemodel", litemodel }
                };

                Tizen.TV.Service.CoBA.Common.HttpRequest.HttpRequest httpRequest = new Tizen.TV.Service.CoBA.Common.HttpRequest.HttpRequest();
                // Same helper and method as the preset list request; only the API path and the
                // etag key differ.
                string etag = httpRequest.RequestCacheAndData(
                    packageData,
                    listener,
                    RequestMethodType.HTTP_GET,
                    PRESET_LAYOUT_ETAG_KEY);
            } catch (System.Net.WebException e) {
                FSLogger.Error(e.ToString());
                e.Response?.Close();
            } catch (Exception e) {
                FSLogger.Error($"[MVP] Fail to get MVPresetLayoutData. Error:[{e.Message}]");
            }

            return data;
        }

        /// <summary>
        /// Returns the same field that both Request methods return.
        /// </summary>
        internal string GetPresetData() {
            return data;
        }
        internal void SetPresetData(string data) {
            this.data = data;
        }
    }
}
