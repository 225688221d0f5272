/*
 * Bridges the managed app to a native GL library through P/Invoke. LegacyPlayer passes lifecycle
 * calls, callbacks, settings and display info to NativeBinder, and turns key/value settings into a
 * JSON string first. LegacyRenderer drives the native library from the render loop. Initialize
 * creates the native app, and each Draw advances it unless paused. Flags set by Pause, SetConfig,
 * SetFirstRenderPause and NeedRecreation are acted on by the next Draw, and the renderer's fields
 * and the shared AppInformation instance hold all of this state.
 */
using Common;
using Newtonsoft.Json.Linq;
using System;
using Tizen.Applications;

namespace Player
{
    /// <summary>
    /// Most non-empty members make one NativeBinder call with their arguments unchanged, and
    /// SettingChanged builds JSON first; the empty members leave the native side untouched.
    /// </summary>
    public class LegacyPlayer : IPlayer
    {
        public LegacyPlayer()
        {
            Common.Log.E("New Legacy!!!");
        }

        public void Create(string resPath, string configPath, DeviceType deviceType)
        {
            NativeBinder.OnCreateGlApp(resPath, configPath, deviceType);
        }

        public void Update()
        {
            NativeBinder.OnUpdateGlApp();
        }

        public void Update(IntPtr eglDisplay, IntPtr eglSurface)
        {
        }

        public void ConfigUpdate(string configPath)
        {
            NativeBinder.OnConfigUpdateGlApp(configPath);
        }

        public void Terminate()
        {
            NativeBinder.OnTerminateGlApp();
        }

        /// <summary>
        /// The delegate is marshaled to a native function pointer that stays valid only while the
        /// managed delegate is alive, so the caller must keep a reference for as long as the native
        /// library may call it.
        /// </summary>
        public void RegisterAudioPlay(Common.PlayBgAudio playAudio)
        {
            NativeBinder.RegisterAudioPlay(playAudio);
        }
        public void RegisterAudioStop(Common.StopBgAudio stopAudio)
        {
            NativeBinder.RegisterAudioStop(stopAudio);
        }

        /// <summary>
        /// Passes the code in through the native entry GetCountryCode; nothing comes back.
        /// </summary>
        public void SetCountryCode(string countryCode)
        {
            NativeBinder.GetCountryCode(countryCode);
        }

        public void SetRotationInfo(RotationInfo rotationInfo)
        {
            NativeBinder.UpdateRotateInfo(rotationInfo);
        }

        /// <summary>
        /// Example: type "theme" with value "dark" sends {"customization":{"theme":"dark"}}, while
        /// type "state" sends the inner object {"state":value} with no wrapper.
        /// </summary>
        public void SettingChanged(string type, string value)
        {
            JObject stateType = new JObject();
            stateType.Add(type, value);

            JObject stateobj = new JObject();
            stateobj.Add("customization", stateType);

            // string.Equals is an ordinal, case-sensitive compare, so "State" is sent wrapped like
            // any other type.
            if (type.Equals("state"))
                NativeBinder.InformationCallback(stateType.ToString());
            else
                NativeBinder.InformationCallback(stateobj.ToString());
        }

        public void SettingChanged(string information)
        {
            NativeBinder.InformationCallback(information);
        }

        public void AppControlReceived(AppControlReceivedEventArgs e)
        {
        }

        public void EventReceived(object sender, EventArgs e)
        {
        }
        public void PreTerminate()
        {
        }
        public void SetFontColor(Fontcolor fontStyle)
        {
            NativeBinder.UpdateFontColor(fontStyle);
        }
        public void PreRender() { }
        public void AfterRender() { }

        public void SetUserData(string userData) { }
        public void SetAmbientVersion(Version version) { }

        public void RegisterExitCommand(ExitCommand exitCommand)
        {

        }
    }

    public class LegacyRenderer : IRenderer
    {
        /// <summary>
        /// Set by Pause and by the first-render-pause step in Draw; while true, Draw skips both the
        /// native update and any pending config.
        /// </summary>
        private bool isPaused = false;
        /// <summary>
        /// Pending setting string, where empty means nothing is pending; SetConfig writes it and
        /// Initialize or the next unpaused Draw sends and resets it.
        /// </summary>
        private string configValue = "";
        /// <summary>
        /// One-shot request: the next Draw renders once and then pauses.
        /// </summary>
        private bool firstRenderPause = false;
        /// <summary>
        /// Set by NeedRecreation; the next Draw rebuilds the native app instead of updating it.
        /// </summary>
        private bool needRecreation = false;
        /// <summary>
        /// Counts Draw calls only to throttle the status log.
        /// </summary>
        private int renderCount = 0;
        public LegacyRenderer()
        {
        }

        public override void Draw()
        {
            renderCount++;
            // Resetting at 300 logs the pause state on calls 300, 600 and so on.
            if (renderCount == 300)
            {
                renderCount = 0;
                Common.Log.E("Draw status isPaused: " + isPaused);
            }

            try
            {
                // Terminate, push the current rotation, create with the resolved resource path,
                // then update once so the new instance draws a frame. The flag is cleared only
                // after all of these return, so if a native call throws, the catch logs it and the
                // next Draw retries the whole sequence.
                if (needRecreation == true)
                {
                    Common.Log.E($"recreate from Draw. rotationInfo is {AppInformation.Instance.RotationInfo}");
                    NativeBinder.OnTerminateGlApp();
                    NativeBinder.UpdateRotateInfo(AppInformation.Instance.RotationInfo);
                    // If the file SharedResTrustedPath + SharedResPathFile exists, its whole text
                    // becomes the resource path given to native create; otherwise the trusted path
                    // itself is used.
                    string sharedTrustedZipFilePath = AppInformation.Instance.SharedResTrustedPath;
                    string sharedAppZipFilePath = sharedTrustedZipFilePath + AppInformation.Instance.SharedResPathFile;
                    if (System.IO.File.Exists(sharedAppZipFilePath))
                        sharedTrustedZipFilePath = System.IO.File.ReadAllText(sharedAppZipFilePath);
                    NativeBinder.OnCreateGlApp(sharedTrustedZipFilePath, AppInformation.Instance.InfoPath, AppInformation.Instance.DeviceType);
                    NativeBinder.OnUpdateGlApp();
                    needRecreation = false;
                    // Returning here defers pending config and the first-render pause to a later
                    // Draw.
                    EndSynchronizedUpdate();
                    return;
                }

                if (isPaused == false)
                {
                    // Config is sent before the update so this frame already reflects it; it is
                    // sent only while unpaused, so config set during a pause waits until Resume.
                    if (configValue != "")
                    {
                        SettingChanged(configValue);
                        configValue = "";
                    }
                    NativeBinder.OnUpdateGlApp();
                }
                // Checked after the update, so with the request set and not paused, exactly one
                // frame is drawn before pausing.
                if (firstRenderPause)
                {
                    isPaused = true;
                    firstRenderPause = false;
                }
            }
            catch (Exception e)
            {
                // Catching here keeps a failing frame from ending the render loop; the error is
                // only logged.
                Common.Log.E(e.ToString());
            }
        }

        /// <summary>
        /// Creates the native app without updating it, so the first update happens in Draw.
        /// </summary>
        public override void Initialize(uint width, uint height)
        {
            Common.Log.E($"Renderer Initialize {width}x{height}");
            // Rotation is pushed before create so the new instance starts with it.
            NativeBinder.UpdateRotateInfo(AppInformation.Instance.RotationInfo);
            string sharedTrustedZipFilePath = AppInformation.Instance.SharedResTrustedPath;
            // Same resource path resolution as the recreation step in Draw.
            string sharedAppZipFilePath = sharedTrustedZipFilePath + AppInformation.Instance.SharedResPathFile;
            if (System.IO.File.Exists(sharedAppZipFilePath))
                sharedTrustedZipFilePath = System.IO.File.ReadAllText(sharedAppZipFilePath);
            NativeBinder.OnCreateGlApp(sharedTrustedZipFilePath, AppInformation.Instance.InfoPath, AppInformation.Instance.DeviceType);
            // Applies any config set before initialization; an empty value is dropped by
            // SettingChanged.
            SettingChanged(configValue);
            configValue = "";
            Common.Log.E("End");
        }

        public override void Pause()
        {
            Common.Log.E("");
            isPaused = true;
        }

        public override void Resume()
        {
            Common.Log.E("");
            isPaused = false;
        }
        public override void SetFirstRenderPause(bool firstRenderPause)
        {
            Common.Log.E("SetFirstRenderPause : " + firstRenderPause);
            this.firstRenderPause = firstRenderPause;
        }

        /// <summary>
        /// Only stores the string; a second call before it is consumed replaces the first.
        /// </summary>
        public override void SetConfig(string config)
        {
            Common.Log.E("config[" + config + "]");
            configValue = config;
        }

        /// <summary>
        /// Stores the rotation in AppInformation without a native call; it reaches the native side
        /// at the next Initialize or recreation. An undefined value, such as (RotationInfo)99, is
        /// replaced by Landscape.
        /// </summary>
        public void SetRotationInfo(RotationInfo info)
        {
            if (!Enum.IsDefined(typeof(RotationInfo), info))
            {
                Common.Log.E(string.Format("RotationInfo[{0}] is Wrong, so it changes to default rotation info[LandScape]", info));
                AppInformation.Instance.RotationInfo = RotationInfo.Landscape;
            }
            else
            {
                AppInformation.Instance.RotationInfo = info;
            }
            Common.Log.E("rotation info : " + Enum.GetName(typeof(RotationInfo), info));
        }

        public override void Terminate()
        {
            Common.Log.E("");
            // Tears the native app down at once rather than deferring to Draw.
            NativeBinder.OnTerminateGlApp();
        }
        public override void PreTerminate()
        {
            Common.Log.E("");
        }

        public override void NeedRecreation()
        {
            Common.Log.E("");
            // Only sets the flag; the rebuild happens inside the next Draw call.
            needRecreation = true;
        }

        public void SettingChanged(string information)
        {
            // Dropping null and empty strings is what lets an empty configValue mean nothing
            // pending.
            if (string.IsNullOrEmpty(information))
                return;
            Common.Log.E("SettingChanged : " + information);
            NativeBinder.InformationCallback(information);
        }
    }

    /// <summary>
    /// Static P/Invoke declarations into libgl-demo-app.so, each bound to the native entry with the
    /// same name; the class holds no state.
    /// </summary>
    public class NativeBinder
    {
        const string libName = "libgl-demo-app.so";

        [System.Runtime.InteropServices.DllImport(libName, EntryPoint = "OnCreateGlApp")]
        public static extern void OnCreateGlApp(string resPath, string configPath, DeviceType deviceType);

        [System.Runtime.InteropServices.DllImport(libName, EntryPoint = "OnUpdateGlApp")]
        public static extern void OnUpdateGlApp();

        [System.Runtime.InteropServices.DllImport(libName, EntryPoint = "OnConfigUpdateGlApp")]
        public static extern void OnConfigUpdateGlApp(string configPath);

        [System.Runtime.InteropServices.DllImport(libName, EntryPoint = "OnTerminateGlApp")]
        public static extern void OnTerminateGlApp();

        [System.Runtime.InteropServices.DllImport(libName, EntryPoint = "InformationCallback")]
        public static extern void InformationCallback([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)]string information);

        [System.Runtime.InteropServices.DllImport(libName, EntryPoint = "RegisterAudioPlay")]
        public static extern void RegisterAudioPlay(PlayBgAudio PlayAudio);

        [System.Runtime.InteropServices.DllImport(libName, EntryPoint = "RegisterAudioStop")]
        public static extern void RegisterAudioStop(StopBgAudio StopAudio);

        [System.Runtime.InteropServices.DllImport(libName, EntryPoint = "UpdateFontColor")]
        public static extern void UpdateFontColor(Fontcolor fontColor);

        [System.Runtime.InteropServices.DllImport(libName, EntryPoint = "GetCountryCode")]
        public static extern void GetCountryCode(string countryCode);

        /// <summary>
        /// The enum crosses to native code as its underlying integer value.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(libName, EntryPoint = "UpdateRotateInfo")]
        public static extern void UpdateRotateInfo(RotationInfo rotateInfo);

    }//class NativeBinder
}//namespace Player
