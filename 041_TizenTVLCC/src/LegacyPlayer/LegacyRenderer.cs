/*
 * Drives the native GL content app frame by frame and keeps it in step with configuration,
 * weather, country and rotation data. Initialize resolves the resource path and creates the native
 * app; each Draw then may recreate it, delivers settings queued since the last frame, and asks
 * native code to update. Setters only store values and raise flags, and Draw consumes the flags,
 * so changes reach native code on the next unpaused frame. Recreation runs under renderLock, which
 * GetRenderLock exposes so other code can serialize with it.
 */
using System;
using System.IO;
using Tizen.TV.LCC.Common;

namespace Tizen.TV.LCC.LegacyPlayer
{
    using Log = Tizen.TV.LCC.Common.Log;

    public class LegacyRenderer : IRenderer
    {
        /// <summary>
        /// Only Pause, Resume and a first-render pause change this; while true, Draw skips settings
        /// delivery and the native update.
        /// </summary>
        private bool isPaused = false;

        private string configValue = string.Empty;

        /// <summary>
        /// Set by SetFirstRenderPause and consumed by the next Draw, which then pauses rendering.
        /// </summary>
        private bool firstRenderPause = false;
        /// <summary>
        /// Set by NeedRecreation and cleared by Draw only after the native app has been rebuilt, so
        /// if recreation throws, the flag stays set and the next Draw tries again.
        /// </summary>
        private bool needRecreation = false;

        private string weatherInfo = string.Empty;

        private readonly object renderLock = new object();

        /// <summary>
        /// These flags stay set while paused, so queued values are delivered on the first Draw
        /// after Resume.
        /// </summary>
        private bool needUpdateConfig = false;
        private bool needUpdateWeatherInfo = false;

        private string resPath = string.Empty;

        public LegacyRenderer()
        {
        }

        public override object GetRenderLock()
        {
            return renderLock;
        }

        public override void Draw()
        {
            try
            {
                lock (renderLock)
                {
                    if (needRecreation)
                    {
                        // Order matters: the old native app is torn down before a new one is
                        // created, and one native update runs before the synchronized update is
                        // ended.
                        Log.E(string.Format("recreate from Draw. rotationInfo is {0}", AppInformation.Instance.RotationInfo));
                        NativeBinder.OnTerminateGlApp();

                        createGLContentApp();
                        NativeBinder.OnUpdateGlApp();
                        needRecreation = false;

                        Log.E("EndSynchronizedUpdate");
                        EndSynchronizedUpdate();
                        Log.E("EndSynchronizedUpdate END");
                    }
                }

                if (!isPaused)
                {
                    if (needUpdateConfig)
                    {
                        settingChanged(configValue);
                        needUpdateConfig = false;
                    }
                    
                    if (needUpdateWeatherInfo)
                    {
                        settingChanged(weatherInfo);
                        needUpdateWeatherInfo = false;
                    }

                    NativeBinder.OnUpdateGlApp();
                }

                // With first-render pause set, only the first Draw renders a frame; later frames
                // stay paused until Resume clears isPaused.
                if (firstRenderPause == true)
                {
                    isPaused = true;
                    firstRenderPause = false;
                }
            }
            catch (Exception e)
            {
                Log.E(e.ToString());
            }
        }

        /// <summary>
        /// The width and height are only logged; the native app gets its size elsewhere.
        /// </summary>
        public override void Initialize(uint width, uint height)
        {
            Log.E(string.Format("Renderer Initialize{0}, {1}",width, height));
            Log.E("appVersion : " + AppInformation.Instance.AppVersion);
            resPath = AppInformation.Instance.SharedResTrustedPath;
            string frameworkPath = resPath + AppInformation.Instance.SharedResPathFile;
            // If a file exists at the trusted path plus the file name, its whole text replaces the
            // trusted path as the resource path.
            if (File.Exists(frameworkPath))
            {
                resPath = File.ReadAllText(frameworkPath);
            }

            // Settings stored before this call are replayed by createGLContentApp; empty ones are
            // skipped.
            createGLContentApp();

            Log.E("Renderer Initialize done");
        }

        public override void Pause()
        {
            Log.E("");
            isPaused = true;
        }

        public override void Resume()
        {
            Log.E("");
            isPaused = false;
        }

        public override void SetFirstRenderPause(bool firstRenderPause)
        {
            Log.E("SetFirstRenderPause : " + firstRenderPause.ToString());

            this.firstRenderPause = firstRenderPause;
        }

        public override void SetConfig(string config)
        {
            // Empty or null input is ignored, so an earlier config is never cleared and no update
            // is queued.
            if (string.IsNullOrEmpty(config))
            {
                return;
            }

            Log.E("");

            // The value is kept after delivery so a later recreation can send it to the new native
            // app again.
            configValue = config;
            needUpdateConfig = true;
        }

        public override void SetWeatherInfo(string weatherInfo)
        {
            if (string.IsNullOrEmpty(weatherInfo))
            {
                return;
            }

            Log.E("");

            this.weatherInfo = weatherInfo;
            needUpdateWeatherInfo = true;
        }

        public override void Terminate()
        {
            Log.E("");
            NativeBinder.OnTerminateGlApp();
        }

        public override void PreTerminate()
        {
            Log.E("");
        }

        public override void NeedRecreation()
        {
            Log.E("");
            needRecreation = true;
        }

        /// <summary>
        /// Shared by queued delivery and by replay after creation; skips empty text, so unset
        /// values are never sent.
        /// </summary>
        private void settingChanged(string information)
        {
            if (string.IsNullOrEmpty(information))
            {
                return;
            }
            
            Log.E("setting information[" + information + "]");
            NativeBinder.InformationCallback(information);
        }

        private void setCountryCode(string countryCode)
        {
            if (string.IsNullOrEmpty(countryCode))
            {
                return;
            }

            NativeBinder.GetCountryCode(countryCode);
        }

        /// <summary>
        /// Rotation is set before the native app is created; the country code and the last config
        /// and weather are sent afterwards so a new or recreated app gets them.
        /// </summary>
        private void createGLContentApp()
        {
            Log.E(string.Format("Update rotate Info [{0}] with rotation mode [{1}]", 
                AppInformation.Instance.RotationInfo, AppInformation.Instance.RotationMode));
            
            // Only SeparateLandscapePortrait mode passes the actual rotation through; every other
            // mode always gives native code Landscape.
            if (AppInformation.Instance.RotationMode == RotationMode.SeparateLandscapePortrait)
            {
                NativeBinder.UpdateRotateInfo(AppInformation.Instance.RotationInfo);
            } else
            {
                NativeBinder.UpdateRotateInfo(RotationInfo.Landscape);
            }

            NativeBinder.OnCreateGlApp(resPath, AppInformation.Instance.InfoPath, AppInformation.Instance.DeviceType);

            setCountryCode(UtilManager.Instance.GetCountryCode());

            settingChanged(configValue);
            settingChanged(weatherInfo);

            Log.E("create GLContentApp done");
        }
    }

    /// <summary>
    /// P/Invoke bindings into the native GL demo library; each call passes managed arguments
    /// straight to the exported function of the same name.
    /// </summary>
    public class NativeBinder
    {
        private const string libName = "libgl-demo-app.so";

        [global::System.Runtime.InteropServices.DllImport(libName)]
        public static extern void OnCreateGlApp(string resPath, string configPath, DeviceType deviceType);

        [global::System.Runtime.InteropServices.DllImport(libName)]
        public static extern void OnUpdateGlApp();

        [global::System.Runtime.InteropServices.DllImport(libName)]
        public static extern void OnConfigUpdateGlApp(string configPath);

        [global::System.Runtime.InteropServices.DllImport(libName)]
        public static extern void OnTerminateGlApp();
        
        /// <summary>
        /// The text is marshaled as a null-terminated ANSI string for the native side.
        /// </summary>
        [global::System.Runtime.InteropServices.DllImport(libName)]
        public static extern void InformationCallback([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPStr)]string information);

        [global::System.Runtime.InteropServices.DllImport(libName)]
        public static extern void RegisterAudioPlay(PlayBgAudio PlayAudio);

        [global::System.Runtime.InteropServices.DllImport(libName)]
        public static extern void RegisterAudioStop(StopBgAudio StopAudio);

        [global::System.Runtime.InteropServices.DllImport(libName)]
        public static extern void UpdateFontColor(Fontcolor fontColor);

        [global::System.Runtime.InteropServices.DllImport(libName)]
        public static extern void GetCountryCode(string countryCode);

        [global::System.Runtime.InteropServices.DllImport(libName)]
        public static extern void UpdateRotateInfo(RotationInfo rotateInfo);
    }
}
