using System;
using System.Runtime.InteropServices;
using Tizen.TV.Connectivity.ExternalSpeaker;
internal static partial class Interop
{
    internal static partial class BridgeAPI
    {
        /// <summary>
        /// This API is defined to initialize D-Bus connection with Tizen speaker manager
        /// to be able to perform external speaker operations and also to create event listener to
        /// listen to external speaker connection status and sound mode change notifications.
        /// The privilege for accessing the API is:
        /// http://tizen.org/privilege/internal/default/platform
        /// </summary>
        /// <returns>0 on Success </returns> else Errors
        [DllImport(Interop.ExternalSpeakerLibraries.Bridge, EntryPoint = "InitDbusConnection")]
        internal static extern int InitDbusConnection();
        /// <summary>
        /// API to check whether soundbar device is connected or not.
        /// The privilege for accessing the API is:
        /// http://tizen.org/privilege/internal/default/platform
        /// </summary>
        /// <returns>1 if external speaker is connected else 0</returns>
        [DllImport(Interop.ExternalSpeakerLibraries.Bridge, EntryPoint = "IsSoundBarConnected")]
        internal static extern int IsSoundBarConnected();
        /// <summary>
        /// API to Check whether any of the external speaker feature i.e.,Sound
        /// mode or Eq or Woofer is supported or not.The privilege for accessing
        /// the API is:
        /// http://tizen.org/privilege/internal/default/platform
        /// </summary>
        /// <returns>
        /// Supported if atleast one external speaker feature is supported
        /// NotSupported if no external speaker features are supported
        /// SupportedNotEnabled if external speaker but not enabled.
        /// </returns>
        [DllImport(Interop.ExternalSpeakerLibraries.Bridge, EntryPoint = "IsFeatureSupported")]
        internal static extern int IsFeatureSupported();
        /// <summary>
        /// API to get the present sound mode.The privilege for accessing
        /// the API is: http://tizen.org/privilege/internal/default/platform
        /// </summary>
        /// <returns> Standard, Music, Voice, Sports, Cinema, Night, Surround,
        /// SmartMode, Game, Adaptive, Unknown4=112, Unknown5=111, Unknown6=110,
        /// Unknown1, Unknown2, Unknown3</returns>
        [DllImport(Interop.ExternalSpeakerLibraries.Bridge, EntryPoint = "GetMode")]
        internal static extern int GetMode();
        /// <summary>
        /// API to get the woofer level. The privilege for accessing
        /// the API is: http://tizen.org/privilege/internal/default/platform
        /// </summary>
        /// <returns> Plus6 , Plus5,Plus4,Plus3,Plus2,Plus1,Zero,Minus1,Minus2,
        /// Minus3,Minus4,Minus5,Minus6,Minus12
        /// </returns>
        [DllImport(Interop.ExternalSpeakerLibraries.Bridge, EntryPoint = "GetWooferLevel")]
        internal static extern int GetWooferLevel();
        /// <summary>
        /// API to check if EQ mode available is available or not.:
        /// http://tizen.org/privilege/internal/default/platform
        /// </summary>
        /// <returns>true if EQ is available else false</returns>
        [DllImport(Interop.ExternalSpeakerLibraries.Bridge, EntryPoint = "IsAvailableEqualizer")]
        internal static extern bool IsAvailableEqualizer();
        /// <summary>
        /// API to check whether SSC is busy or ready
        /// </summary>
        /// <returns> SSCState.Ready is SSC is ready
        /// SSCState.Busy if SSC is busy
        ///</returns>
        [DllImport(Interop.ExternalSpeakerLibraries.Bridge, EntryPoint = "IsSSCReady")]
        internal static extern int IsSSCReady();
        /// <summary>
        /// API to set external speaker sound mode.The privilege for accessing
        /// the API is:http://tizen.org/privilege/internal/default/platform
        /// </summary>
        /// <param name="mode"> Sound mode that needs to be set;
        /// mode = ExternalSpeaker.SoundmodeType.Music or
        /// mode = ExternalSpeaker.SoundmodeType.Standard or
        /// mode = ExternalSpeaker.SoundmodeType.Voice or
        /// mode = ExternalSpeaker.SoundmodeType.Sports or
        /// mode = ExternalSpeaker.SoundmodeType.Cinema or
        /// mode = ExternalSpeaker.SoundmodeType.Night or
        /// mode = ExternalSpeaker.SoundmodeType.Surround or
        /// mode = ExternalSpeaker.SoundmodeType.SmartMode or
        /// mode = ExternalSpeaker.SoundmodeType.Game or
        /// mode = ExternalSpeaker.SoundmodeType.Adaptive
        /// mode = ExternalSpeaker.SoundmodeType.BassBoost or
        /// mode = ExternalSpeaker.SoundmodeType.AdaptivePlus
        /// mode = ExternalSpeaker.SoundmodeType.DTSVirtualX
        /// </param>
        /// <returns>0 in case of success >0 in case of error</returns>
        [DllImport(Interop.ExternalSpeakerLibraries.Bridge, EntryPoint = "SetMode")]
        internal static extern int SetMode(int mode);
        /// <summary>
        /// API to set woofer level to the API is:
        /// http://tizen.org/privilege/internal/default/platform
        /// </summary>
        /// <param name="wooferLevel">Woofer level that needs to be set;
        /// eg. wooferLevel =
        /// ExternalSpeaker.WooferLevel.Plus6 or
        /// ExternalSpeaker.WooferLevel.Plus5 or
        /// ExternalSpeaker.WooferLevel.Plus4 or
        /// ExternalSpeaker.WooferLevel.Plus3 or
        /// ExternalSpeaker.WooferLevel.Plus2 or
        /// ExternalSpeaker.WooferLevel.Plus1 or
        /// ExternalSpeaker.WooferLevel.Zero or
        /// ExternalSpeaker.WooferLevel.Minus1 or
        /// ExternalSpeaker.WooferLevel.Minus2 or
        /// ExternalSpeaker.WooferLevel.Minus3 or
        /// ExternalSpeaker.WooferLevel.Minus4 or
        /// ExternalSpeaker.WooferLevel.Minus5 or
        /// ExternalSpeaker.WooferLevel.Minus6 or
        /// ExternalSpeaker.WooferLevel.Minus12
        /// </param>
        /// <returns>0 in case of success >0 in case of error</returns>
        [DllImport(Interop.ExternalSpeakerLibraries.Bridge, EntryPoint = "SetWooferLevel")]
        internal static extern int SetWooferLevel(int wooferLevel);
        /// <summary>
        /// This API is defined to De-init the D-Bus connection between external speaker bridge and TSM speaker manager.
        /// The privilege for accessing the API is:
        /// http://tizen.org/privilege/internal/default/platform
        /// </summary>
        [DllImport(Interop.ExternalSpeakerLibraries.Bridge, EntryPoint = "FiniDbusConnection")]
        internal static extern void FiniDbusConnection();
        /// <summary>
        /// API to check if woofer mode available is available or not.
        /// The privilege for accessing the API is:
        /// http://tizen.org/privilege/internal/default/platform
        /// </summary>
        /// <returns>true if woofer mode is available else false</returns>
        [DllImport(Interop.ExternalSpeakerLibraries.Bridge, EntryPoint = "IsAvailableWooferMode")]
        internal static extern bool IsAvailableWooferMode();
        /// <summary>
        /// API to set EQ level
        /// </summary>
        /// <param name="eqLevels"> Set user EQ Levels; eq-list = Plus1, Plus2,
        /// Plus3, Plus4, Plus5, Plus6,Minus1, Minus2, Minus3, Minus4, Minus5,
        /// Minus6,Zero
        /// </param>
        [DllImport(Interop.ExternalSpeakerLibraries.Bridge, EntryPoint = "SetEqualizerLevel")]
        internal static extern void SetEqualizerLevel(IntPtr eqLevels, int length);
        /// <summary>
        /// API to get the EQ levels
        /// </summary>
        /// <param name="eqLevel"> 7-BAND Equalizer level</param>
        /// <param name="length"> Number of levels</param>
        [DllImport(Interop.ExternalSpeakerLibraries.Bridge, EntryPoint = "GetEqualizerLevel")]
        internal static extern void GetEqualizerLevel(ref IntPtr eqLevel,
                ref int length);
        /// <summary>
        /// API to get the sound modes list
        /// </summary>
        /// <param name="modeList"> Sound mode list, eg.SoundmodeType = Standard = 100, Music,
        /// Voice, Sports, Cinema, Night, Surround, SmartMode, Game, Adaptive, Unknown4=112,
        /// Unknown5=111, Unknown6=110, Unknown1, Unknown2, Unknown3
        /// </param>
        /// <param name="length"> Number of sound modes</param>
        [DllImport(Interop.ExternalSpeakerLibraries.Bridge, EntryPoint = "GetModeList")]
        internal static extern void GetModeList(ref IntPtr modeList, ref int length);
        /// <summary>
        /// API to get the woofer connectivity state
        /// </summary>
        /// <returns> WooferState.Connected in case the Woofer is connected.
        /// WooferState.Disconnected in case Woofer is disconnected</returns>
        [DllImport(Interop.ExternalSpeakerLibraries.Bridge, EntryPoint = "GetWooferState")]
        internal static extern int GetWooferState();
        /// <summary>
        /// This API is listener to check the sound mode change when the sound mode is changed irrespective of whether
        /// the user changes the sound mode or by the system.
        /// </summary>
        [UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal delegate void ExtSpkSoundModeChangedCallback(SoundmodeType soundmode,
                        IntPtr user_data);
        /// <summary>
        /// Native code keeps this delegate after the call returns, so the caller must keep a
        /// reference to it.
        /// </summary>
        [DllImport(Interop.ExternalSpeakerLibraries.Bridge, EntryPoint = "ExtSpkSetSoundModeChangedCb")]
        internal static extern void ExtSpkSetSoundModeChangedCb(
                    ExtSpkSoundModeChangedCallback ext_spk_set_soundmode_changed_cb,
                        IntPtr user_data);
    }
}
