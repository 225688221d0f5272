/*
 * Adapts the player contract to the native GL library: most lifecycle, render and
 * command-registration members are empty, and the few that act pass their arguments straight to
 * NativeBinder. Setting changes are turned into JSON text before going through the native
 * information callback. Native creation, per-frame updates and termination are issued by
 * LegacyRenderer, not by this class.
 */
using System;

using Tizen;
using Tizen.Applications;

using Tizen.TV.LCC.Common;

namespace Tizen.TV.LCC.LegacyPlayer
{
    using Log = Tizen.TV.LCC.Common.Log;

    public class LegacyPlayer : IPlayer
    {
        public LegacyPlayer()
        {
            Log.E("New Legacy!!!");
        }

        /// <summary>
        /// Empty: LegacyRenderer.createGLContentApp creates the native app with its own resource
        /// path, info path and device type, so these arguments go unused.
        /// </summary>
        public new void Create(string resPath, string configPath, DeviceType deviceType)
        {
        }

        public new void Update()
        {
        }

        public new void Update(IntPtr eglDisplay, IntPtr eglSurface)
        {
        }

        public new void ConfigUpdate(string configPath)
        {
        }

        public new void Terminate()
        {
        }

        /// <summary>
        /// Native code receives only a function pointer, so the caller must keep the delegate
        /// referenced for as long as native code may invoke it, or the garbage collector can
        /// reclaim it.
        /// </summary>
        public new void RegisterAudioPlay(PlayBgAudio playAudio)
        {
            NativeBinder.RegisterAudioPlay(playAudio);
        }

        public new void RegisterAudioStop(StopBgAudio stopAudio)
        {
            NativeBinder.RegisterAudioStop(stopAudio);
        }

        public new void SetCountryCode(string countryCode)
        {
            // Pushes the code into the native library through its GetCountryCode entry point,
            // which takes the code as input.
            NativeBinder.GetCountryCode(countryCode);
        }

        public new void SetRotationInfo(RotationInfo rotationInfo)
        {
            NativeBinder.UpdateRotateInfo(rotationInfo);
        }

        /// <summary>
        /// Builds one JSON object holding the pair and a second that nests it under
        /// "customization"; for example ("theme", "dark") sends {"customization":{"theme":"dark"}}.
        /// </summary>
        public void SettingChanged(string type, string value)
        {
            var ja = new Newtonsoft.Json.Linq.JObject {
                {type, value}
            };

            var jo = new Newtonsoft.Json.Linq.JObject {
                { "customization", ja}
            };

            // A "state" change is sent bare, so ("state", "on") sends {"state":"on"} with no
            // customization wrapper.
            if (type == "state")
            {
                NativeBinder.InformationCallback(ja.ToString());
            } else
            {
                NativeBinder.InformationCallback(jo.ToString());
            }
        }

        /// <summary>
        /// Passes already formatted information text through unchanged, with no JSON wrapping and
        /// no empty-string check.
        /// </summary>
        public void SettingChanged(string information)
        {
            NativeBinder.InformationCallback(information);
        }

        public new void AppControlReceived(AppControlReceivedEventArgs e)
        {
        }
        
        public new void EventReceived(string eventValue)
        {
        }
      
        public new void PreTerminate()
        {
        }

        public new void SetFontColor(Fontcolor fontStyle)
        {
            NativeBinder.UpdateFontColor(fontStyle);
        }

        public new void PreRender()
        {
        }

        public new void AfterRender()
        {
        }

        public new void SetUserData(string userData)
        {
        }

        public new void SetAmbientVersion(Version version)
        {
        }

        public new void RegisterExitCommand(Command exitCommand)
        {
        }

        public new void RegisterPauseCommand(Command pauseCommand)
        {
        }

        public new void RegisterResumeCommand(Command resumeCommand)
        {
        }

        public new void RegisterStartSyncUpdateCommand(Command startSyncUpdateCommand)
        {
        }

        public new void RegisterGLViewInfo(SetGLViewPosition setPosition, SetGLViewOrientation setOrientation)
        {
        }

        public new void RegisterGetGLViewSize(GetGLViewSize getSize)
        {
        }

        public new void Pause()
        {
        }

        public new void Resume()
        {
        }

        public new void ChangeGLViewOrientation(int orientation)
        {
        }
    }
}
