/*
 * Wraps the native player library for managed callers. Most operations go through
 * LccPlayerRequest, which serializes an argument object with Json.NET, passes it with a command
 * name to the native request entry point and parses the JSON text it returns. A few calls
 * (version, init, finalize, render, command listener, callback registration) call native entry
 * points directly. Every public wrapper catches and logs exceptions instead of throwing.
 * SetMobilePhoto sends photos as a prepare, per-photo file and property requests, then commit
 * sequence, and the callback setters keep their delegates in static fields while native code holds
 * pointers to them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Tizen.TV.LCC.LCCPlayer.Photo;
using Tizen.TV.LCC.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Globalization;

namespace Tizen.TV.LCC.LCCPlayer.Interop
{
    using Log = Tizen.TV.LCC.Common.Log;

    /// <summary>
    /// P/Invoke declarations for the native player library, plus the property key strings that
    /// SetMobilePhoto sends as the "key" field of its property requests.
    /// </summary>
    static internal class PlayerLib
    {
        const string libName = "liblcc-player-tv.so";

        public static readonly string PhotoPropertyImageUploadPath = "imageUploadPath";
        public static readonly string PhotoPropertyImageMobileOSType = "imageMobileOSType";
        public static readonly string PhotoPropertyImageSourceType = "imageSourceType";
        public static readonly string PhotoPropertyImageID = "imageSourceID";
        public static readonly string PhotoPropertyImageIndex = "imageIndex";
        public static readonly string PhotoPropertyImageX = "imageX";
        public static readonly string PhotoPropertyImageY = "imageY";
        public static readonly string PhotoPropertyImageWidth = "imageWidth";
        public static readonly string PhotoPropertyImageHeight = "imageHeight";
        public static readonly string PhotoPropertyImagePortraitX = "imagePortraitX";
        public static readonly string PhotoPropertyImagePortraitY = "imagePortraitY";
        public static readonly string PhotoPropertyImagePortraitWidth = "imagePortraitWidth";
        public static readonly string PhotoPropertyImagePortraitHeight = "imagePortraitHeight";

        [DllImport(libName, CharSet = CharSet.Ansi)]
        public static extern void lcc_player_version(
                out int major, out int minor, out int release);

        /// <summary>
        /// Returns a pointer to ANSI JSON text, or to text reading "null", or a zero pointer;
        /// LccPlayerRequest treats the last two as no response.
        /// </summary>
        [DllImport(libName, CharSet = CharSet.Ansi)]
        public static extern IntPtr lcc_player_request(string msg, string data);

        [DllImport(libName, CharSet = CharSet.Ansi)]
        public static extern void lcc_player_initialize_with_json_data(string data);

        [DllImport(libName, CharSet = CharSet.Ansi)]
        public static extern void lcc_player_finalize();

        [DllImport(libName, CharSet = CharSet.Ansi)]
        public static extern void lcc_player_set_remote_function(string funcName, IntPtr func);

        [DllImport(libName, CharSet = CharSet.Ansi)]
        public static extern void lcc_player_render();

        [DllImport(libName)]
        public static extern void lcc_player_render_with_swapbuffer(int eglDisplay, int eglSurface);

        [DllImport(libName)]
        public static extern void lcc_player_enable_command_listener();
    }

    public static class PlayerApi
    {
        /// <summary>
        /// Json.NET serializes a bare object as "{}", so requests without arguments still send an
        /// empty JSON object.
        /// </summary>
        static readonly object emptyObject = new object();
        /// <summary>
        /// Shared instance returned whenever there is no usable response; callers get the same
        /// object each time, so adding to it would show up in later empty results.
        /// </summary>
        static readonly JObject emptyJObject = new JObject();

        /// <summary>
        /// Sends one command and returns its parsed JSON response. A null pointer (read as null),
        /// the literal "null", a parse failure or a native call failure all yield emptyJObject.
        /// Passing log = false skips the start and end log lines but still logs exceptions.
        /// </summary>
        public static JObject LccPlayerRequest(string function, object data, bool log = true)
        {
            try
            {
                string args = JsonConvert.SerializeObject(data);
                if (log)
                    Log.E("LccPlayerRequest[" + function + "] args = " + args + "  - Start");
                IntPtr respondPtr = PlayerLib.lcc_player_request(function, args);
                string respond = Marshal.PtrToStringAnsi(respondPtr);

                if (respond != null && respond != "null")
                {
                    if (log)
                        Log.E("LccPlayerRequest[" + function + "] respond = " + respond + " - End");
                    return JObject.Parse(respond);
                }
                if (log)
                    Log.E("LccPlayerRequest[" + function + "] noRespond - End");
            } catch(Exception e)
            {
                Log.E(e.ToString());
            }
            return emptyJObject;
        }

        public static JObject LccPlayerRequest(string function, bool log = true)
        {
            return LccPlayerRequest(function, emptyObject, log);
        }

        /// <summary>
        /// Wraps one named value as a single-entry object, e.g. SetTime(1.5f) sends {"time":1.5}
        /// with the command "set_time".
        /// </summary>
        public static JObject LccPlayerRequest(string function, string argsName, object args1Data, bool log = true)
        {
            Dictionary<string, object> args1 = new Dictionary<string, object>() { { argsName, args1Data } };
            return PlayerApi.LccPlayerRequest(function, args1, log);
        }

        /// <summary>
        /// Formats the three native version numbers as dotted text, e.g. 2, 1, 5 becomes "2.1.5".
        /// Falls back to "0.0.0" if the native call throws.
        /// </summary>
        public static string Version()
        {
            try
            {
                PlayerLib.lcc_player_version(out int major, out int minor, out int release);
                return string.Format("{0}.{1}.{2}", major, minor, release);
            } catch(Exception e)
            {
                Log.E(e.ToString());
            }
            return "0.0.0";
        }

        /// <summary>
        /// The out parameters are zeroed first because C# requires them assigned before the try. If
        /// the native call throws, they stay 0 and the text is "0.0.0".
        /// </summary>
        public static string Version(out int major, out int minor, out int release)
        {
            major = 0;
            minor = 0;
            release = 0;
            try
            {
                PlayerLib.lcc_player_version(out major, out minor, out release);
                return string.Format("{0}.{1}.{2}", major, minor, release);
            }
            catch (Exception e)
            {
                Log.E(e.ToString());
            }
            return "0.0.0";
        }

        /// <summary>
        /// Sent to native code as its integer value, so these numbers must match what the library
        /// expects, e.g. Sero goes out as 2.
        /// </summary>
        public enum RunEnv : int
        {
            Native = 0,
            Ambient = 1,
            Sero = 2,
            Tool = 3,
        }

        public struct InitData
        {
            public int width;            
            public int height;
            public string resPath;
            public string saveFilePath;
            public string systemResPath;
            public int windowResID;            
            public RunEnv runEnv;
            public int windowOrientationAngle;
        };

        public static void Init(InitData initData)
        {
            try
            {
                Log.E("Player::Init Start");

                Log.E(string.Format("Player::Init Resolution[{0}x{1}]", initData.width, initData.height));
                Log.E(string.Format("Player::Init WinID[{0}] ", initData.windowResID));
                Log.E("Player::Init resPath[" + initData.resPath + "]");
                Log.E("Player::Init savePath[" + initData.saveFilePath + "]");
                Log.E("Player::Init systemResPath[" + initData.systemResPath + "]");
                Log.E(string.Format("Player::Init RunEnv[{0}]", initData.runEnv));

                // Null paths are sent as empty strings so the JSON never carries null for them.
                // UserInfo is always "en_US" here, whatever the device locale.
                var request = new
                {
                    Width = initData.width,
                    Height = initData.height,
                    ResPath = initData.resPath != null ? initData.resPath : "",
                    FileSavePath = initData.saveFilePath != null ? initData.saveFilePath : "",
                    SystemResPath = initData.systemResPath != null ? initData.systemResPath : "",
                    WinResID = initData.windowResID,
                    RunEnv = (int)initData.runEnv,
                    UserInfo = "en_US",
                    WindowOrientationAngle = initData.windowOrientationAngle
                };

                Log.E("Player::Init Start " + request);

                PlayerLib.lcc_player_initialize_with_json_data(JsonConvert.SerializeObject(request));
                Log.E("Player::Init End");
            }
            catch (Exception e)
            {
                Log.E(e.ToString());
            }
        }

        public static void Finalize()
        {
            try
            {
                Log.E("Player::Finalize Start");
                PlayerLib.lcc_player_finalize();
                Log.E("Player::Finalize End");
            }
            catch (Exception e)
            {
                Log.E(e.ToString());
            }
        }

        /// <summary>
        /// Goes through the request channel rather than a dedicated native entry point, unlike
        /// Finalize.
        /// </summary>
        public static void PreFinalize()
        {
            LccPlayerRequest("pre_finalize");
        }

        public static void EnableDebugSliderBar(bool enable)
        {
            var arg = new
            {
                Enable = enable
            };
            LccPlayerRequest("enable_debugbar", arg);
        }

        public static void EnableFramePassTimeLimit(bool enable, float limitPassTime)
        {
            var arg = new
            {
                Enable = enable,
                limitPassTime = limitPassTime
            };
            LccPlayerRequest("enable_frame_time_limit", arg);
        }

        public static void SetScriptPath(string path)
        {
            LccPlayerRequest("set_script_path", "path", path);
        }

        public static void SetScriptBuffer(string buffer)
        {
            LccPlayerRequest("set_script_buffer", "buffer", buffer);
        }

        public static void SetResourceBasePath(string path)
        {
            LccPlayerRequest("set_resource_path", "path", path);
        }
       
        /// <summary>
        /// Sets the playback time; GetTime reads it back from the "time" field of the "get_time"
        /// response.
        /// </summary>
        public static void SetTime(float time)
        {
            LccPlayerRequest("set_time", "time", time);
        }

        /// <summary>
        /// Returns 0 when the response lacks "time" (the null cast then throws and is caught) or
        /// when the value fails to parse.
        /// </summary>
        public static float GetTime()
        {
            try
            {
                JObject ret = LccPlayerRequest("get_time");
                // Both formatting and parsing use the invariant culture, so 1.5 round-trips as
                // "1.5". Under a culture with a comma decimal separator, a culture-dependent round
                // trip could instead produce "1,5" and fail to parse.
                float resultF = float.Parse(((IFormattable)ret["time"]).ToString(null, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                Log.E(string.Format("Player::GetTime[ret = {0}] End", resultF));
                return resultF;
            }
            catch (Exception e)
            {
                Log.E(e.ToString());
            }
            return 0;
        }

        public static void Pause()
        {
            LccPlayerRequest("pause");
        }

        public static void Resume()
        {
            LccPlayerRequest("resume");
        }

        public static void SetTimeScale(float scale)
        {
            LccPlayerRequest("set_timescale", "scale", scale);
        }

        /// <summary>
        /// Render and this variant call native code directly and skip JSON, so each frame costs no
        /// serialization; exceptions are logged, not rethrown.
        /// </summary>
        public static void RenderWithSwapBuffer(int eglDisplay, int eglSurface)
        {
            try
            {
                PlayerLib.lcc_player_render_with_swapbuffer(eglDisplay, eglSurface);
            }
            catch (Exception e)
            {
                Log.E(e.ToString());
            }
        }

        public static void Render()
        {
            try
            {
                PlayerLib.lcc_player_render();
            }
            catch (Exception e)
            {
                Log.E(e.ToString());
            }
        }

        public static void Key(int keyCode)
        {
            LccPlayerRequest("key", "keyCode", keyCode);
        }

        public static void FontColor(string FontColor)
        {
            LccPlayerRequest("set_font_color", "fontColor", FontColor);
        }

        public static void SetHiddenMode(string mode, string value)
        {
            var arg = new
            {
                mode = mode,
                value = value
            };
            LccPlayerRequest("set_hidden_mode", arg);
        }

        public static void EnableCommandListener()
        {
            try
            {
                Log.E("Player::EnableCommandListener[] Start");
                PlayerLib.lcc_player_enable_command_listener();
                Log.E("Player::EnableCommandListener[] End");
            }
            catch (Exception e)
            {
                Log.E(e.ToString());
            }
        }

        /// <summary>
        /// Property requests run with logging off, because one photo can produce up to twelve of
        /// them.
        /// </summary>
        private static void SetMobilePhotoProperty(int index, string key, string value)
        {
            var request = new { index = index, key = key, value = value };
            LccPlayerRequest("set_mobile_photo_property", request, false);
        }

        /// <summary>
        /// A null or empty list returns before "prepare_mobile_photo", so nothing is sent and no
        /// commit follows. Otherwise the steps are: prepare with the photo count, then for each
        /// index i a "set_mobile_photo_file" plus its properties, then one "commit_mobile_photo".
        /// An exception midway is logged and the commit is skipped.
        /// </summary>
        public static void SetMobilePhoto(global::System.Collections.Generic.List<DownloadInfo> photos, string source)
        {
            try
            {
                if (photos == null) return;
                if (photos.Count == 0) return;

                object request = new { size = photos.Count, source = source };
                LccPlayerRequest("prepare_mobile_photo", request);

                for (int i = 0; i < photos.Count; i++)
                {
                    request = new { index = i, path = photos[i].path };
                    LccPlayerRequest("set_mobile_photo_file", request);

                    // Every property value goes out as a string, so numbers and the source type
                    // enum are converted with ToString first.
                    SetMobilePhotoProperty(i, PlayerLib.PhotoPropertyImageSourceType, photos[i].type.ToString());
                    SetMobilePhotoProperty(i, PlayerLib.PhotoPropertyImageUploadPath, photos[i].uploadPath);
                    SetMobilePhotoProperty(i, PlayerLib.PhotoPropertyImageID, photos[i].id);
                    SetMobilePhotoProperty(i, PlayerLib.PhotoPropertyImageMobileOSType, photos[i].mobileOSType);

                    // A negative imageIndex leaves the property unset instead of sending the
                    // negative value; 0 and above are sent, e.g. 3 as "3".
                    if (!(photos[i].imageIndex < 0))
                        SetMobilePhotoProperty(i, PlayerLib.PhotoPropertyImageIndex, photos[i].imageIndex.ToString());

                    // Each coordinate group is sent only when its flag is set, and then all four
                    // values of the group are sent together.
                    if (photos[i].isExistImagePt)
                    {
                        SetMobilePhotoProperty(i, PlayerLib.PhotoPropertyImageX, photos[i].imageX.ToString());
                        SetMobilePhotoProperty(i, PlayerLib.PhotoPropertyImageY, photos[i].imageY.ToString());
                        SetMobilePhotoProperty(i, PlayerLib.PhotoPropertyImageWidth, photos[i].imageWidth.ToString());
                        SetMobilePhotoProperty(i, PlayerLib.PhotoPropertyImageHeight, photos[i].imageHeight.ToString());
                    }

                    if (photos[i].isExistImagePortraitPt)
                    {
                        SetMobilePhotoProperty(i, PlayerLib.PhotoPropertyImagePortraitX, photos[i].imagePortraitX.ToString());
                        SetMobilePhotoProperty(i, PlayerLib.PhotoPropertyImagePortraitY, photos[i].imagePortraitY.ToString());
                        SetMobilePhotoProperty(i, PlayerLib.PhotoPropertyImagePortraitWidth, photos[i].imagePortraitWidth.ToString());
                        SetMobilePhotoProperty(i, PlayerLib.PhotoPropertyImagePortraitHeight, photos[i].imagePortraitHeight.ToString());
                    }
                }

                LccPlayerRequest("commit_mobile_photo");
            } catch(Exception e)
            {
                Log.E(e.ToString());
            }
        }

        public static void ResetMobilePhoto()
        {
            LccPlayerRequest("reset_mobile_photo");
        }

        public static void SendPhotoDownloadStartEvent()
        {
            LccPlayerRequest("notify_mobile_photo_download_start");
        }

        public static void SendPhotoDownloadEndEvent(bool isSuccess)
        {
            // The object cast picks the overload that wraps isSuccess under the name "isSuccess".
            // Without it, a bool third argument would also fit the overload whose third parameter
            // is the log flag.
            LccPlayerRequest("notify_mobile_photo_download_end", "isSuccess", (object)isSuccess);
        }

        public static void SetCountryCode(string code)
        {
            LccPlayerRequest("set_country_code", "code", code, true);
        }

        public static void SetWeatherInfo(string info)
        {
            LccPlayerRequest("set_weather_info", "info", info, true);
        }

        /// <summary>
        /// If "isRunVideo" is missing, bool.Parse gets null, throws, and the catch returns false. A
        /// text value other than true or false also throws and yields false.
        /// </summary>
        public static bool IsRunVideo()
        {
            try
            {
                JObject ret = LccPlayerRequest("is_run_video");
                bool resultB = bool.Parse(ret["isRunVideo"]?.ToString());
                return resultB;
            }
            catch (Exception e)
            {
                Log.E(e.ToString());
            }
            return false;
        }

        public static void TVSetting(string item, string value)
        {
            var arg = new
            {
                item = item,
                value = value
            };
            LccPlayerRequest("set_tv_setting", arg);
        }

        public static void SetWindowOrientation(int orientationAngle)
        {
            LccPlayerRequest("set_window_orientation_angle", "angle", orientationAngle);
        }

        /// <summary>
        /// Cdecl signature that native code uses to call back into managed code with a message name
        /// and data string, taking a string back.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate string RemoteFunction(string msg, string data);
        private static RemoteFunction externAPI = null;
        /// <summary>
        /// Holds the video callback for the same reason as externAPI: the delegate has to stay
        /// referenced while native code keeps its function pointer.
        /// </summary>
        private static RemoteFunction videoAPI = null;
        public static void SetExternFunction(RemoteFunction func)
        {
            try
            {
                // The field is assigned before registering so the delegate is rooted by the time
                // native code can call it. Passing null registers nothing and keeps the earlier
                // delegate rooted, since native code keeps whatever pointer it was given earlier.
                if (func != null)
                {
                    externAPI = func;
                    IntPtr fnPtr = Marshal.GetFunctionPointerForDelegate(func);
                    PlayerLib.lcc_player_set_remote_function("extern_api", fnPtr);
                }
            }
            catch (Exception e)
            {
                Log.E(e.ToString());
            }
        }

        /// <summary>
        /// Same registration pattern as SetExternFunction, under the name "video_api". A null func
        /// is ignored and leaves any earlier registration in place.
        /// </summary>
        public static void SetVideoFunction(RemoteFunction func)
        {
            try
            {
                if (func != null)
                {
                    videoAPI = func;
                    IntPtr fnPtr = Marshal.GetFunctionPointerForDelegate(videoAPI);
                    PlayerLib.lcc_player_set_remote_function("video_api", fnPtr);
                }
            }
            catch (Exception e)
            {
                Log.E(e.ToString());
            }
        }
    }
}
