using System;
using System.Runtime.InteropServices;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.TV.System;

namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// Controls BGM while ambientcontnet style artapp is playing
    /// </summary>
    /// <remarks>
    /// Reacts to headless music playing, music scene setting
    /// </remarks>
    internal class AmbientContentBGMusicControl
    {
        /// <summary>
        /// The instance of singleton.
        /// </summary>
        public static AmbientContentBGMusicControl Instance { get; } = new AmbientContentBGMusicControl();

        /// <summary>
        /// Subscribes to both keys for the whole process life of this singleton; nothing
        /// unsubscribes.
        /// </summary>
        private AmbientContentBGMusicControl()
        {
            Vconf.NotifyKeyChanged("memory/ambientscreen/musicplay_status", MusicStatusChagnedCallback, new IntPtr());
            Vconf.NotifyKeyChanged("memory/voiceassistant-music/status", HeadlessMusicChagnedCallback, new IntPtr());
        }

        /// <summary>
        /// Prepares for starting control music.
        /// </summary>
        public void Initialize()
        {
            // Calling this only forces the static instance to be built, which registers the
            // callbacks.
            ArtLog.E("");
        }


        /// <summary>
        /// Music status changed callback , call music control plugin
        /// </summary>
        private void MusicStatusChagnedCallback(IntPtr node, IntPtr userData)
        {
            ArtLog.I("musicPlay vconf changed!");

            try
            {
                VconfKeyNode keyNode = Marshal.PtrToStructure<VconfKeyNode>(node);

                string keyName = Marshal.PtrToStringAnsi(keyNode.keyname);
                int value = keyNode.intValue;

                ArtLog.I($"keyNode name: {keyName} , value : {value}");

                SaveFullScreen save;
                // With no full-screen info, the request is answered by setting the status back to
                // 0.
                if (DataAPI.GetFullScreenInfo(out save) == false)
                {
                    VconfKeyUtil.SetVconfInt("memory/ambientscreen/musicplay_status", 0);
                    return;
                }

                Content content = save.Content;

                // Value 3 asks to play and 2 asks to stop. Any request that cannot be passed on
                // resets the key to 0; other values are ignored.
                if(value == 3) // Vconf want play bgm
                {
                    // content info check content type and foreground state
                    if (content != null && content.ContentType == ContentDefine.ContentType.Music && UIUtil.IsForegroundState(content.AppID) == true)
                    {
                        // Music Content bg music control is unavailable in intelligent context mode  
                      AmbientContentMessageControl.Instance.SendMessageToContent(ContentMessageTypes.RequestPlayMusic);
                    }
                    else
                    {
                        VconfKeyUtil.SetVconfInt("memory/ambientscreen/musicplay_status", 0);
                        return;
                    }
                }
                else if(value == 2) //Vconf want stop bgm
                {
                    // content info check content type and foreground state
                    if (content != null && content.ContentType == ContentDefine.ContentType.Music && UIUtil.IsForegroundState(content.AppID) == true)
                    {
                        AmbientContentMessageControl.Instance.SendMessageToContent(ContentMessageTypes.RequestStopMusic);

                    }
                    else
                    {
                        VconfKeyUtil.SetVconfInt("memory/ambientscreen/musicplay_status", 0);
                        return;
                    }
                }
            }            
            catch (System.Exception err)
            {
                // Any failure while reading the native node or sending the message is logged and
                // swallowed, so no exception escapes into the vconf callback.
                ArtLog.I("Err : " + err.ToString());
            }
         
        }
        private void HeadlessMusicChagnedCallback(IntPtr node, IntPtr userData)
        {
            ArtLog.I("Headless Music vconf changed!");

            //only music/playlist type of contents can get Callback 
            SaveFullScreen save;
            // Other players matter only to music content, so the key is not read at all otherwise.
            if (DataAPI.GetFullScreenInfo(out save) == false)
            {
                return;
            }
            Content content = save?.Content;
            if (content?.ContentType != ContentDefine.ContentType.Music)
            {
                ArtLog.I(" it is not contentapp style ");
                return;
            }

            try
            {
                // This key holds a string; it is read through strValue, while the music status key
                // uses intValue.
                VconfKeyNode keyNode = Marshal.PtrToStructure<VconfKeyNode>(node);
                string keyName = Marshal.PtrToStringAnsi(keyNode.keyname);
                string value = Marshal.PtrToStringAnsi(keyNode.strValue);
                
                ArtLog.I($"keyNode name: {keyName} / value : {value}");
                 //if music player running , do bgmustop
                if (value?.Equals("Running")==true) //if value == "Running"
                {
                    // Tells the content that another player started, so it can stop its own music;
                    // "Stopped" lets it react to that player ending. Other values are ignored.
                    AmbientContentMessageControl.Instance.SendMessageToContent(ContentMessageTypes.ExPlayerRunning);
                }
                else if (value?.Equals("Stopped")==true) //Running =>"Stopped"
                {
                    AmbientContentMessageControl.Instance.SendMessageToContent(ContentMessageTypes.ExPlayerStopped);
                }
            }
            catch (System.Exception err)
            {
                ArtLog.I("Err : " + err.ToString());
            }
        }
  }
}
