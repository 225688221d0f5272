/*
 * Uploads the device's ambient settings as a JSON body to the v3 setting endpoint. The constructor
 * builds the body first and, when asked, compares it with the last uploaded copy stored in the
 * vconf key "db/ambientscreen/settingconfig". If the two are identical, it throws so that no
 * request object is created. After a reply with stat "ok", ParseData writes the sent body back to
 * that key, which is what makes the next comparison able to skip an unchanged upload.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.TV.System.Screen;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class AmbientServerPostSetting : ServerSyncBase
    {
        /// <summary>
        /// The body is built before API and Param are set, so the duplicate check can abort
        /// construction early. Callers must be ready for the exception when checkVconf is true.
        /// </summary>
        public AmbientServerPostSetting(bool checkVconf)
        {
            var body = GetBody();
            ArtLog.D(body);

            if (checkVconf)
            {
                VconfKeyUtil.GetVconfString("db/ambientscreen/settingconfig", out var settingconfig);
                // The check is an exact string comparison. Because GetBody serializes properties
                // in a fixed order, the same settings produce the same text.
                if (settingconfig == body)
                {
                    throw new Exception("Body is same with vconf(db/ambientscreen/settingconfig). Don't upload setting config.");
                }
            }

            API = "/ciel/ambient/v3/config/ambientsetting";
            Method = ServerDefine.APIMethod.POST;

            Tizen.TV.Network.Curl.CurlManager.GetDUIDValue(out _, out System.Text.StringBuilder platformID);
            Param = new System.Collections.Generic.Dictionary<string, string> {
                    { "platformid", platformID.ToString() },
                    { "mode", GetAmbientServerConfigString() },
                };

            Body = body;
        }

        public override bool ParseData(JObject jo)
        {
            string stat = jo["rsp"]?["stat"]?.ToString();
            ArtLog.I($"rsp status : {stat}");

            // Success : Save setting config to vconf
            if (String.Equals(stat, "ok", StringComparison.OrdinalIgnoreCase))
            {
                VconfKeyUtil.SetVconfString("db/ambientscreen/settingconfig", Body);
            }
            return true;
        }

        /// <summary>
        /// Gathers the current wallpaper, shadow, paired-device list, user background and picture
        /// settings into one JSON string. On any exception, it logs the error and returns null
        /// instead of throwing.
        /// </summary>
        private string GetBody()
        {
            try
            {
                // This object becomes the nested "attribute" node. It holds capability data, such
                // as UAF support, the version and the min and max of each picture setting.
                var body = new JObject();

                bool uafSupport = false;
                ScreenAPI.ScreenManagerGetUAFSupportStatus(ref uafSupport);
                body.Add("supportUAF", uafSupport ? "Y" : "N");   // Y, N
                body.Add("ambient_version", "3.0");

                Wallpaper wallpaper = WallpaperControl.Instance.GetCurrentImage();
                var wallType = wallpaper.TypeString ?? String.Empty;

                Wallpaper shadow = ArtShadow.Instance.GetCurrentImage();

                VconfKeyUtil.GetVconfString("db/org.tizen.bleapp/added_mobile_keylist", out var deviceInfo);
                // An empty stored value is turned into null, so the JSON gets
                // auto_ambient_device_info: null rather than an empty string.
                if (string.IsNullOrEmpty(deviceInfo)) deviceInfo = null;
                ArtLog.E($"mobile list is {deviceInfo}");

                JObject proFileID = null;
                JObject basicFileID = null;
                JObject sam_basicFileID = null;

                var userList = WallpaperControl.Instance.GetUserBGList();
                // Only the first user background counts, and its type is compared in lower case.
                // For example, "Pro" or "PROFESSIONAL" fills "professional", while "Basic" fills
                // "basic". Any other type leaves both null.
                if (userList.Count > 0)
                {
                    var fistItemTypeString = userList[0].TypeString.ToLowerInvariant();
                    var fistItemID = userList[0].ID;

                    if (fistItemTypeString == "professional" ||
                        fistItemTypeString == "pro")
                    {
                        proFileID = new JObject(new JProperty("image", new JArray(
                            new JObject(new JProperty("fileid", fistItemID)))));
                    }
                    else if (fistItemTypeString == "basic")
                    {
                        basicFileID = new JObject(new JProperty("image", new JArray(
                            new JObject(new JProperty("fileid", fistItemID)))));
                    }
                }

                // When the current wallpaper is not a Quavilor one, the default wallpaper's ID is
                // reported instead.
                string curQuavilorWallpaperID = (wallpaper.Type == WallpaperTypes.WallpaperQuavilor) ?
                    wallpaper.ID : WallpaperControl.Instance.GetDefaultWallpaperInfo().ID;
                sam_basicFileID = new JObject(new JProperty("image", new JArray(
                    new JObject(new JProperty("fileid", curQuavilorWallpaperID)))));

                // Null values stay in the output as explicit JSON nulls, so the server always
                // receives the professional and basic keys.
                var settingJson = new JObject(
                    new JProperty("type", wallType),
                    new JProperty("shadow_fileid", shadow.ID),
                    new JProperty("auto_ambient_device_info", deviceInfo),
                    new JProperty("professional", proFileID),
                    new JProperty("basic", basicFileID),
                    new JProperty("quavilor", sam_basicFileID));

                // auto_brightness is added only on models that report the capability, so the key
                // can be absent from the body.
                if (SystemInfoUtil.IsAutoBrightnessSupport)
                {
                    var autoBrightnessValue = ArtScreenAPI.GetAutoBrightness() ? "Y" : "N";
                    settingJson.Add("auto_brightness", autoBrightnessValue);
                }

                // Each picture setting writes its current value as a string into the top-level
                // JSON and its range into the attribute object. Brightness and color tone are
                // always included when the feature is supported.
                if (SystemInfoUtil.IsAmbientPictureSettingSupport)
                {
                    // Brightness
                    SettingControl.Instance.GetPictureSettingInfo(SettingPictureModes.Brightness, out var brightnessSettingInfo);
                    settingJson.Add("brightness", brightnessSettingInfo.CurrentValue.ToString());
                    body.Add(new JProperty("brightness", new JObject(
                        new JProperty("min", brightnessSettingInfo.MinValue),
                        new JProperty("max", brightnessSettingInfo.MaxValue))));

                    // Colortone
                    SettingControl.Instance.GetPictureSettingInfo(SettingPictureModes.ColorTone, out var colorTonePictureSettingInfo);
                    settingJson.Add("colortone", colorTonePictureSettingInfo.CurrentValue.ToString());
                    body.Add(new JProperty("colortone", new JObject(
                        new JProperty("min", colorTonePictureSettingInfo.MinValue),
                        new JProperty("max", colorTonePictureSettingInfo.MaxValue))));

                    // On the Frame lifestyle type, saturation and the red, green and blue values
                    // are left out of both objects.
                    if (SystemInfoUtil.LifeStyleType != LifeStyleTypes.Frame)
                    {
                        // Saturation
                        SettingControl.Instance.GetPictureSettingInfo(SettingPictureModes.Saturation, out var saturationPictureSettingInfo);
                        settingJson.Add("saturation", saturationPictureSettingInfo.CurrentValue.ToString());
                        body.Add(new JProperty("saturation", new JObject(
                            new JProperty("min", saturationPictureSettingInfo.MinValue),
                            new JProperty("max", saturationPictureSettingInfo.MaxValue))));

                        // Color_R
                        SettingControl.Instance.GetPictureSettingInfo(SettingPictureModes.Color_R, out var Color_rPctInfo);
                        settingJson.Add("color_red", Color_rPctInfo.CurrentValue.ToString());
                        body.Add(new JProperty("color_red", new JObject(
                            new JProperty("min", Color_rPctInfo.MinValue),
                            new JProperty("max", Color_rPctInfo.MaxValue))));

                        // Color_G
                        SettingControl.Instance.GetPictureSettingInfo(SettingPictureModes.Color_G, out var Color_gPctInfo);
                        settingJson.Add("color_green", Color_gPctInfo.CurrentValue.ToString());
                        body.Add(new JProperty("color_green", new JObject(
                            new JProperty("min", Color_gPctInfo.MinValue),
                            new JProperty("max", Color_gPctInfo.MaxValue))));

                        // Color_B
                        SettingControl.Instance.GetPictureSettingInfo(SettingPictureModes.Color_B, out var Color_bPctInfo);
                        settingJson.Add("color_blue", Color_bPctInfo.CurrentValue.ToString());
                        body.Add(new JProperty("color_blue", new JObject(
                            new JProperty("min", Color_bPctInfo.MinValue),
                            new JProperty("max", Color_bPctInfo.MaxValue))));
                    }
                }

                // The attribute object is attached last, so it also holds the ranges added in the
                // optional blocks above.
                settingJson.Add("attribute", body);

                return JsonConvert.SerializeObject(settingJson);
            }
            catch (Exception ex)
            {
                ArtLog.E(ex.ToString());
            }

            return null;
        }
    }
}
