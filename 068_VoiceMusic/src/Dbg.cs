/*
 * Holds process-wide debug and feature switches as static fields, loaded once by Init from named
 * flag files through FileSystem. Most switches are true only when their flag file exists. A few
 * start from a default and are passed by ref to FileSystem.TryUpdateFromFile. UiShowPopup is
 * instead set from app control extra data, and NewToastPopupAlreadyShown reads and writes its flag
 * file on every access. Other helpers log this package's version and format an AppControl for
 * logging.
 */
using System;
using System.Globalization;
using System.Text;
using Tizen;
using Tizen.Applications;

using NativePackage = Tizen.Applications.Package;
using NativePackageManager = Tizen.Applications.PackageManager;

namespace VoiceMusic
{
    public partial class Dbg
    {
        public const string APP_TAG = "VOICEMUSIC";
        /// <summary>
        /// Serves only to make sure the constructor, and with it UpdateFlags, runs once.
        /// </summary>
        private static Dbg m_instance;

        /// <summary>
        /// These defaults apply until Init runs; afterwards any flag read by file presence is false
        /// whenever its file is absent.
        /// </summary>
        public static bool UiDebugMode = false;
        public static bool UiDebugShowLayout = false;
        public static bool ForceSpotifyIcon = false;
        public static bool IgnoreFocusManager = false;
        public static bool EnableSoundWallMode = false;
        public static bool ForceDisableSoundWallMode = false;
        public static bool SoundWallAllButtonsEnabled = false;
        public static bool MiniModeButtonAlwaysAvailable = false;
        /// <summary>
        /// Read through TryUpdateFromFile rather than by file presence, so the true default is
        /// handed by ref to that method to overwrite.
        /// </summary>
        public static bool MelonMetadataUpdateAsShow = true;
        public static bool Melon1MinFirstItemDurationAsNonLogin = true;

        public static bool StartingFromAmbient = false;
        public static bool StartingFromTV = false;
        public static bool StartingFromFirstConnection = false;
        public static bool StartingFromLuxoLightHome = false;

        public static bool PerformanceBoostDisable = false;
        public static bool AovPreloading = false;

        /// <summary>
        /// 60*60 = 3600 seconds; also passed by ref to TryUpdateFromFile in UpdateFlags.
        /// </summary>
        public static int AovPauseTimeoutSec = 60*60;
        public static bool ForceLuxoModel = false;
        public static bool ForceArkWheelMode = false;
        public static bool ForceArkWheelGuide = false;
        public static bool CpManagerSearchTimeoutDebug = false;

        public static bool LongHint = false;

        /// <summary>
        /// Flag file behind NewToastPopupAlreadyShown.
        /// </summary>
        static string NewToastPopupAlreadyShownFile = "option_NewToastPopupAlreadyShown";

        /// <summary>
        /// Set only by OnAppControlReceived, not from a flag file.
        /// </summary>
        public static int UiShowPopup = 0;

        private Dbg()
        {
            Log.Info(APP_TAG, "Dbg()");
            UpdateFlags();
        }

        /// <summary>
        /// Later calls do nothing, so flag files are read at most once per process and later
        /// changes to them are not seen.
        /// </summary>
        public static void Init()
        {
            if( m_instance == null )
            {
                m_instance = new Dbg();
            }
        }

        /// <summary>
        /// Reads the optional "_UiShowPopup" extra; a missing control or extra collection leaves
        /// UiShowPopup untouched.
        /// </summary>
        public static void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            ReceivedAppControl receivedAppControl = e.ReceivedAppControl;
            if (receivedAppControl == null) return;

            AppControl.ExtraDataCollection extraData = receivedAppControl.ExtraData;
            if (extraData == null ) return;

            try
            {
                String _UiShowPopup = extraData.Get<string>("_UiShowPopup");
                if (_UiShowPopup != null)
                {
                    // Example: "7" sets 7. "abc" throws a FormatException that the empty catch
                    // swallows, so the old value stays and the log line below is skipped.
                    UiShowPopup = int.Parse(_UiShowPopup, NumberStyles.Integer, CultureInfo.InvariantCulture);
                }
                Log.Info(APP_TAG, "_UiShowPopup:" + UiShowPopup.ToString());
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Persisted as a file, so the state survives restarts: true creates the file, false
        /// deletes it.
        /// </summary>
        public static bool NewToastPopupAlreadyShown
        {
            get
            {
                return FileSystem.CheckFlagFileExist(NewToastPopupAlreadyShownFile);
            }
            set
            {
                if (value == true)
                {
                    FileSystem.CreateFlagFile(NewToastPopupAlreadyShownFile);
                }
                else
                {
                    FileSystem.DeleteFlagFile(NewToastPopupAlreadyShownFile);
                }
            }
        }

        private void UpdateFlags()
        {
            UiDebugMode = FileSystem.CheckFlagFileExist("option_UiDebugMode");
            UiDebugShowLayout = FileSystem.CheckFlagFileExist("option_ShowLayout");
            ForceSpotifyIcon = FileSystem.CheckFlagFileExist("option_ForceSpotifyIcon");
            IgnoreFocusManager = FileSystem.CheckFlagFileExist("option_IgnoreFocusManager");
            EnableSoundWallMode = FileSystem.CheckFlagFileExist("option_EnableSoundWallMode");
            ForceDisableSoundWallMode = FileSystem.CheckFlagFileExist("option_ForceDisableSoundWallMode");
            SoundWallAllButtonsEnabled = FileSystem.CheckFlagFileExist("option_SoundWallAllButtonsEnabled");
            MiniModeButtonAlwaysAvailable = FileSystem.CheckFlagFileExist("option_MiniModeButtonAlwaysAvailable");
            FileSystem.TryUpdateFromFile("option_MelonMetadataUpdateAsShow", ref MelonMetadataUpdateAsShow);
            FileSystem.TryUpdateFromFile("option_Melon1MinFirstItemDurationAsNonLogin", ref Melon1MinFirstItemDurationAsNonLogin);

            StartingFromAmbient = FileSystem.CheckFlagFileExist("option_StartingFromAmbient");
            StartingFromTV = FileSystem.CheckFlagFileExist("option_StartingFromTV");
            StartingFromFirstConnection = FileSystem.CheckFlagFileExist("option_StartingFromFirstConnection");
            StartingFromLuxoLightHome = FileSystem.CheckFlagFileExist("option_StartingFromLuxoLightHome");
            PerformanceBoostDisable = FileSystem.CheckFlagFileExist("option_PerformanceBoostDisable");

            FileSystem.TryUpdateFromFile("option_AovPreloading", ref AovPreloading);
            FileSystem.TryUpdateFromFile("option_AovPauseTimeoutSec", ref AovPauseTimeoutSec);
            ForceLuxoModel = FileSystem.CheckFlagFileExist("option_ForceLuxoModel");
            ForceArkWheelMode = FileSystem.CheckFlagFileExist("option_ForceArkWheelMode");
            ForceArkWheelGuide = FileSystem.CheckFlagFileExist("option_ForceArkWheelGuide");
            CpManagerSearchTimeoutDebug = FileSystem.CheckFlagFileExist("option_CpManagerSearchTimeoutDebug");

            LongHint = FileSystem.CheckFlagFileExist("option_LongHint");
        }
        
        public static void PrintOwnPackageInfo()
        {
            try
            {
                NativePackage _package = NativePackageManager.GetPackage("com.quavilor.tv.voiceassistant-music");
                if (_package != null) 
                {
                    Log.Error(APP_TAG, "Version:" + _package.Version);                 
                }
            }
            catch (Exception e)
            {
                Log.Warn(APP_TAG, "Exception:" + e);
            }
        }       

        /// <summary>
        /// Example: appId "a" with extra k="v" gives "appId:a k=v ". A null control yields "", and
        /// a key whose value TryGet cannot read appears as "k= ".
        /// </summary>
        public static string ToString(AppControl appControl)
        {
            StringBuilder builder = new StringBuilder("");

            if(appControl == null) { return builder.ToString(); }

            builder.Append("appId:" + appControl.ApplicationId + " ");
     
            AppControl.ExtraDataCollection extraCollection = appControl.ExtraData;

            if (extraCollection == null) { return builder.ToString(); }

            var bundleKeys = extraCollection.GetKeys();
            foreach (var key in bundleKeys)
            {
                // Null keys are skipped entirely.
                if (key != null)
                {
                    builder.Append(key + "=");
                    string value;
                    if (extraCollection.TryGet(key, out value))
                    {
                        builder.Append(value);
                    }                    
                    builder.Append(" ");
                }
                               
            }
            return builder.ToString();

        }
    }
}
