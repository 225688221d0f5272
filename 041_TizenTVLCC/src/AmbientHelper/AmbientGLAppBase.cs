/*
 * Runs an ambient content player (IPlayer) inside a 1920x1080 OpenGL ES 2.0 content app and maps
 * the app's lifecycle onto it. The first app control received does one-time setup: it loads layout
 * info, applies the lux limit for light apps, creates the player with a resolved resource path,
 * feeds it saved settings, registers audio callbacks and starts optional mobile and weather
 * services. OnUpdate drives player.Update each frame while setup is done and content is not
 * paused. Settings from the TV, a mobile device or the weather server all reach the player through
 * SettingChanged, and OnTerminate shuts down the optional services again.
 */
using System;
using System.IO;
using System.Threading;
using Tizen.TV.LCC.Common;
using Tizen.TV.Service.Ambient;
using Newtonsoft.Json.Linq;
using Tizen.TV.LCC.Common.Mobile;
using Tizen.TV.LCC.Common.Weather;
using Tizen.Applications;
using Tizen.TV.Service.Ambient.Util;

namespace Tizen.TV.LCC.AmbientHelper
{
    using Log = Tizen.TV.LCC.Common.Log;

    /// <summary>
    /// Ambient GL API에 대한 공통 인터페이스를 구현한다.
    /// Normal application과 Light application에 대한 공통 API를 구현한다.
    /// </summary>
    public class AmbientGLAppBase : GLContentAppBase
    {
        // background play용 인스턴스
        PlayBgAudio playAudio = null;
        /// <summary>
        /// Both are filled by registerAudio from the base PlayAudio and StopAudio and then handed
        /// to the player.
        /// </summary>
        StopBgAudio stopAudio = null;

        /// <summary>
        /// 해당 컨텐츠 플레이어 클래스
        /// </summary>
        readonly IPlayer player = null;
        /// <summary>
        /// Set once, after the first app control's setup, so later app controls skip setup;
        /// OnUpdate also checks it before calling player.Update.
        /// </summary>
        private bool glCreated = false;
        /// <summary>
        /// While true, OnUpdate sleeps instead of calling player.Update; OnPause sets it, OnResume
        /// clears it, and it is also set after the first frame in FirstRenderPause mode.
        /// </summary>
        private bool contentPause = false;
        /// <summary>
        /// Set when the app is launched with LaunchStyle FirstRenderPause, so that exactly one
        /// frame is drawn before content pauses.
        /// </summary>
        private bool firstRenderPause = false;

        /// <summary>
        /// Stays null unless UseMobileSetting or UseTVSetting is on, which is why every use goes
        /// through ?.
        /// </summary>
        private CustomSetting customSetting;

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="player">컨텐츠 플레이어 클래스</param>
        public AmbientGLAppBase(IPlayer player) : base(
            1920,
            1080,
            true,
            "AmbientContentGLApp",
            "AmbientContentGLApp",
            CONTENT_GL_VERSION.OPENGLES_2_0
            )
        {
            // A null player is only logged; every later player call uses ?. so it becomes a no-op
            // instead of throwing.
            this.player = player;

            if (player == null)
                Log.E("player is null", Log.LOGTAG);
        }

        protected override void OnCreate()
        {
            Log.E("Start Creating GLContentAppBase", Log.LOGTAG);
            base.OnCreate();
            Log.E("End OnCreate", Log.LOGTAG);
        }

        /// <summary>
        /// Returns true only when e, its ReceivedAppControl and that control's ExtraData are all
        /// non-null.
        /// </summary>
        private bool hasExtraDataFromReceivedData(AppControlReceivedEventArgs e)
        {
            if (e == null)
            {
                Log.E("AppControlReceivedEventArgs is null", Log.LOGTAG);
                return false;
            }

            if (e.ReceivedAppControl == null || e.ReceivedAppControl.ExtraData == null)
            {
                Log.E("AppControlReceivedEventArgs's extra is null", Log.LOGTAG);
                return false;
            }

            return true;
        }

        /// <summary>
        /// True only when the extra "LaunchStyle" exists and equals "FirstRenderPause" exactly
        /// (case-sensitive); a missing key or any other value gives false.
        /// </summary>
        private bool checkFirstRenderPause(AppControlReceivedEventArgs e)
        {
            if(!hasExtraDataFromReceivedData(e))
            {
                return false;
            }
            else
            {
                string value;
                if(e.ReceivedAppControl.ExtraData.TryGet("LaunchStyle", out value))
                {
                    if(value == "FirstRenderPause")
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            Log.E("Start On App Control Received", Log.LOGTAG);
            base.OnAppControlReceived(e);

            // The player is sent every app control, including ones that arrive after setup has
            // finished.
            player?.AppControlReceived(e);

            if (glCreated)
            {
                Log.E("GlApp already created", Log.LOGTAG);
                return;
            }

            //app information 반영
            AppInformation.Instance.LoadDataFromLayoutFile();
            AppInformation.Instance.PrintLog();

            //Light앱은 라이브러리 초기화 전에 lux값을 조정해줘야 함
            if(AppInformation.Instance.IsLightApp)
            {
                UtilManager.Instance.SetLuxLimit(AppInformation.Instance.LuxLimit);
            }

            player?.SetRotationInfo(RotationInfo.Landscape);

            // If the pointer file exists, its whole text replaces the trusted path as read, with
            // no trimming; for example, base "/res/" plus "path.txt" is read from "/res/path.txt".
            string sharedResTrustedPath = AppInformation.Instance.SharedResTrustedPath;
            string sharedResFile = sharedResTrustedPath + AppInformation.Instance.SharedResPathFile;
            if ( File.Exists(sharedResFile))
            {
                sharedResTrustedPath = File.ReadAllText(sharedResFile);
            }
            player?.Create(sharedResTrustedPath, AppInformation.Instance.InfoPath, AppInformation.Instance.DeviceType);

            // Stays empty unless both a setting source and NeedKeepSetting are enabled, so the
            // player then receives an empty string.
            string settingData = "";

            if(AppInformation.Instance.UseMobileSetting || AppInformation.Instance.UseTVSetting)
            {
                // Control devices and the save flag are set before ReadFile, so the saved file is
                // read with that setup in place.
                customSetting = new CustomSetting(AppInformation.Instance.InfoPath, AppInformation.Instance.CustomSettingItems);
                customSetting.SetControlDevice(AppInformation.Instance.UseTVSetting, AppInformation.Instance.UseMobileSetting);
                customSetting.NeedToSaveFile(AppInformation.Instance.NeedKeepSetting);

                if (AppInformation.Instance.NeedKeepSetting)
                {
                    string configString = customSetting.ReadFile();
                    settingData = customSetting.GetDataWithCustomization(configString);
                }
            }

            player?.SettingChanged(settingData);
            // Marked before audio registration and service start, so the steps below run at most
            // once even if a later app control arrives.
            glCreated = true;

            registerAudio();

            if(checkFirstRenderPause(e))
            {
                Log.E("FirstRenderPause Command", Log.LOGTAG);
                firstRenderPause = true;
            }

            if (AppInformation.Instance.UseMobileSetting)
            {
                // ChangeConfig becomes the callback for configuration arrays sent from the mobile
                // side.
                UtilManager.Instance.InitMobileConnection(ChangeConfig);
            }

            if(AppInformation.Instance.UseWeatherServer)
            {
                UtilManager.Instance.InitWeatherServer(UpdateWeatherInfo);
                // The country code is passed once at setup, right after the weather server starts.
                player?.SetCountryCode(UtilManager.Instance.GetCountryCode());
            }
        }

        protected override bool OnUpdate()
        {
            if ( glCreated && !contentPause)
            {
                player?.Update();

                // Example: frame 1 calls Update, then contentPause becomes true, so later frames
                // sleep until OnResume clears it.
                if(firstRenderPause)
                {
                    contentPause = true;
                    firstRenderPause = false;
                }
            }
            else
            {
                // Sleeping about one 60 fps frame keeps the update loop from spinning while paused
                // or before setup.
                Thread.Sleep(16);
            }

            return true;
        }

        /// <summary>
        /// The weather callback's string is passed to the player as whole setting data, in the same
        /// form as saved or mobile settings.
        /// </summary>
        private void UpdateWeatherInfo(string info)
        {
            player?.SettingChanged(info);
        }

        // background music play를 위한 ambient lib과 light lib 간의 wrapper 메서드 등록
        private void registerAudio()
        {
            // Any failure is logged and swallowed, so setup continues without background audio.
            try
            {
                playAudio = base.PlayAudio;
                stopAudio = base.StopAudio;
                player?.RegisterAudioPlay(playAudio);
                Log.E("RegisterAudioPlay!", Log.LOGTAG);
                player?.RegisterAudioStop(stopAudio);
                Log.E("RegisterAudioStop!", Log.LOGTAG);
            }
            catch(global::System.InvalidOperationException e)
            {
                Log.E("InvalidOperationException"+e.Message.ToString(), Log.LOGTAG);
                Log.E("Throw Exception when music can not be played. playAudio and stopAudio are null.", Log.LOGTAG);
            }
            catch (global::System.ArgumentException e)
            {
                Log.E("ArgumentException" + e.Message.ToString(), Log.LOGTAG);
                Log.E("Throw Exception when there is no audio file.", Log.LOGTAG);
            }
            catch (global::System.Exception e)
            {
                Log.E("Exception : " + e.Message.ToString(), Log.LOGTAG);
            }
        }

        /// <summary>
        /// With no customSetting, json stays null and the player is still called with that null.
        /// </summary>
        private void ChangeConfig(JArray configArray)
        {
            try
            {
                Log.E("Change Config", Log.LOGTAG);
                customSetting?.ConfigDataFromMobile(configArray);
                string json = customSetting?.GetDataWithCustomization();
                Log.E("Current data : " + json, Log.LOGTAG);
                player?.SettingChanged(json);
            }
            catch (Exception e)
            {
                Log.E("Exception " + e.Message, Log.LOGTAG);
            }
        }

        protected override void OnSettingChanged(string type, string value)
        {
            Log.E("type : " + type + "  value : " + value, Log.LOGTAG);

            base.OnSettingChanged(type, value);

            // Types not listed in CustomSettingItems are rejected before customSetting or the
            // player are touched.
            if(!AppInformation.Instance.CustomSettingItems.ContainsKey(type))
            {
                Log.E("Type" + type + " is wrong !", Log.LOGTAG);
                return;
            }

            try
            {
                customSetting?.ConfigDataFromTV(type, value);
                string json = customSetting?.GetDataWithCustomization();
                // The player receives the single changed type and value, not the merged JSON.
                player?.SettingChanged(type, value);
            }
            catch (Exception e)
            {
                Log.E("Exception " + e.Message, Log.LOGTAG);
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            Log.E("######################## OnPause ########################", Log.LOGTAG);

            contentPause = true;
            // Clearing this stops a pending first-frame pause from applying again after resume.
            firstRenderPause = false;

            player?.SettingChanged("state", "pause");
        }

        protected override void OnResume()
        {
            base.OnResume();
            Log.E("######################## OnResume ########################", Log.LOGTAG);

            contentPause = false;
            firstRenderPause = false;

            // Pause and resume reach the player as a "state" setting, the same channel TV settings
            // use.
            player?.SettingChanged("state", "resume");
        }

        protected override void OnEvent(object sender, ContentAppEventArgs e)
        {
            base.OnEvent(sender, e);
            if (e.eventType == EContentAppEvent.CONTENT_APP_EVENT_KEY_SELECTED)
            {
                Log.E("KEY RECEIVED!", Log.LOGTAG);
            }
            else if (e.eventType == EContentAppEvent.CONTENT_APP_EVENT_FONT_COLOR_CHANGED)
            {
                EFontStyle color = GetFontColor();

                try
                {
                    // The base font color is matched to Fontcolor by its enum name; a parse or
                    // cast failure is logged and not rethrown.
                    player?.SetFontColor((Fontcolor)Enum.Parse(typeof(EFontStyle), color.ToString()));
                }
                catch (Exception ee)
                {
                    Log.E("Font Color Change Exception : "+ ee.Message, Log.LOGTAG);
                }
            }
        }

        protected override void OnPreTerminate()
        {
            Log.E("OnPreTerminate!!", Log.LOGTAG);
            // The player's pre-termination runs before the base class's.
            player?.PreTerminate();
            Log.E("OnPreTerminate!! - End", Log.LOGTAG);
            base.OnPreTerminate();
        }

        protected override void OnTerminate()
        {
            Log.E("TERMINATE!", Log.LOGTAG);
            // The base terminates first, then the player, then the services that setup started.
            base.OnTerminate();
            Log.E("base.OnTerminate() done", Log.LOGTAG);

            player?.Terminate();
            Log.E("OnTerminateGlApp() done", Log.LOGTAG);

            if (AppInformation.Instance.UseMobileSetting)
            {
                UtilManager.Instance.TerminateMobileConnection();
            }
            Log.E("TerminateMobileConnection() done", Log.LOGTAG);

            if (AppInformation.Instance.IsLightApp)
            {
                // Resetting the limit to 0 reverses the value set for light apps during setup.
                UtilManager.Instance.SetLuxLimit(0);
                Log.E("SetLuxLimit to 0 and terminate!", Log.LOGTAG);
            }

            if(AppInformation.Instance.UseWeatherServer)
            {
                UtilManager.Instance.TerminateWeatherServer();
                Log.E("Terminate Weather server!", Log.LOGTAG);
            }
        }
    }
}
