/*
 * Binds the native IoT player C library through P/Invoke. Every entry uses the Cdecl convention
 * and returns the library's int result code. Apart from Create, every entry takes the handle that
 * Create writes to its out parameter. The five callback delegate types carry
 * UnmanagedFunctionPointer(Cdecl), so the marshaller can turn them into function pointers the
 * library can call. This class sits in the global namespace, separate from the Interop partial
 * under Tizen.TV.Service.IoTPlayer, which is why IoTPlayerNative reaches it as
 * global::Interop.IoTPlayer.
 */
using System;
using System.Runtime.InteropServices;

internal static partial class Interop
{
    internal static class IoTPlayer
    {
        /// <summary>
        /// The handle written to iotPlayerVd is what every later call takes. The returned int is
        /// the code IoTPlayerErrorFactory.ThrowException interprets, with 0 meaning no error.
        /// </summary>
        [DllImport(Libraries.IoTPlayer,EntryPoint = "iot_player_tv_create", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int Create(out IntPtr iotPlayerVd);

        /// <summary>
        /// Native code may call this after the registering method returns. The managed delegate
        /// passed in must therefore stay referenced for as long as it is registered, or the garbage
        /// collector can reclaim it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void StateChangedCallback(int error, int state, IntPtr userData);
        [DllImport(Libraries.IoTPlayer,EntryPoint = "iot_player_tv_set_state_changed_cb", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int SetStateChangedCb(IntPtr iotPlayerVd, StateChangedCallback cb, IntPtr userData);

        /// <summary>
        /// The display kind crosses as a plain int, so an enum value arrives as its number; display
        /// is a raw native pointer.
        /// </summary>
        [DllImport(Libraries.IoTPlayer,EntryPoint = "iot_player_tv_set_display", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int SetDisplay(IntPtr iotPlayerVd, int type, IntPtr display);

        [DllImport(Libraries.IoTPlayer,EntryPoint = "iot_player_tv_prepare", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int Prepare(IntPtr iotPlayerVd, int mode);

        /// <summary>
        /// The Async suffix exists only on the managed side; this P/Invoke returns an int like
        /// every other entry here.
        /// </summary>
        [DllImport(Libraries.IoTPlayer,EntryPoint = "iot_player_tv_connect", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int ConnectAsync(IntPtr iotPlayerVd, string uri);

        [DllImport(Libraries.IoTPlayer,EntryPoint = "iot_player_tv_start", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int StartAsync(IntPtr iotPlayerVd);

        [DllImport(Libraries.IoTPlayer,EntryPoint = "iot_player_tv_pause", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int PauseAsync(IntPtr iotPlayerVd, int method);

        [DllImport(Libraries.IoTPlayer,EntryPoint = "iot_player_tv_resume", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int ResumeAsync(IntPtr iotPlayerVd);

        [DllImport(Libraries.IoTPlayer,EntryPoint = "iot_player_tv_disconnect", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int Disconnect(IntPtr iotPlayerVd);

        [DllImport(Libraries.IoTPlayer,EntryPoint = "iot_player_tv_unprepare", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int Unprepare(IntPtr iotPlayerVd);

        [DllImport(Libraries.IoTPlayer,EntryPoint = "iot_player_tv_unset_state_changed_cb", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int UnsetStateChangedCb(IntPtr iotPlayerVd);

        [DllImport(Libraries.IoTPlayer,EntryPoint = "iot_player_tv_destroy", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int Destroy(IntPtr iotPlayerVd);

        /// <summary>
        /// Position and size cross as four plain ints, with no managed-side validation.
        /// </summary>
        [DllImport(Libraries.IoTPlayer,EntryPoint = "iot_player_tv_set_render_rectangle", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int SetRenderRectangle(IntPtr iotPlayerVd, int x, int y, int width, int height);

        [DllImport(Libraries.IoTPlayer,EntryPoint = "iot_player_tv_set_capture_file_name", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int SetCaptureFileName(IntPtr iotPlayerVd, string file_name);

        /// <summary>
        /// The IIoTPlayer counterpart takes IoTPlayerRtspLowerTransport, whose members are single
        /// bits (UDP 1, TCP 2, HTTP 4, TLS 8), so the value arrives as that number.
        /// </summary>
        [DllImport(Libraries.IoTPlayer,EntryPoint = "iot_player_tv_set_rtsp_lower_transport", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int SetRtspLowerTransport(IntPtr iotPlayerVd, int mode);

        /// <summary>
        /// Because check_result is ref, the caller supplies an initialized int and reads back what
        /// the library writes. The function's own return stays the result code.
        /// </summary>
        [DllImport(Libraries.IoTPlayer,EntryPoint = "iot_player_tv_check_resource_status", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int CheckResourceStatus(IntPtr iotPlayerVd, int player_mode, ref int check_result);

        [DllImport(Libraries.IoTPlayer,EntryPoint = "iot_player_tv_set_display_mode", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int SetDisplayMode(IntPtr iotPlayerVd, int mode);

        /// <summary>
        /// Carries an event code as a plain int, such as the value of an IoTPlayerEvent member.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void EventCallback(int ev, IntPtr userData);
        [DllImport(Libraries.IoTPlayer,EntryPoint = "iot_player_tv_set_event_cb", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int SetEventCb(IntPtr iotPlayerVd, EventCallback cb, IntPtr userData);

        [DllImport(Libraries.IoTPlayer,EntryPoint = "iot_player_tv_unset_event_cb", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int UnsetEventCb(IntPtr iotPlayerVd);

        [DllImport(Libraries.IoTPlayer,EntryPoint = "iot_player_tv_capture_image", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int CaptureImage(IntPtr iotPlayerVd, string file_name);

        [DllImport(Libraries.IoTPlayer,EntryPoint = "iot_player_tv_allocate_PIP_resource", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int AllocatePipResource(IntPtr iotPlayerVd);

        /// <summary>
        /// mute is an int rather than a bool; IoTPlayerConstants defines TRUE as 1 and FALSE as 0
        /// for such flags.
        /// </summary>
        [DllImport(Libraries.IoTPlayer,EntryPoint = "iot_player_tv_set_audio_mute", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int SetAudioMute(IntPtr iotPlayerVd, int mute);

        /// <summary>
        /// uint keeps the latency non-negative on the managed side.
        /// </summary>
        [DllImport(Libraries.IoTPlayer,EntryPoint = "iot_player_tv_set_max_latency", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int SetMaxLatency(IntPtr iotPlayerVd, uint maxLatency);

        [DllImport(Libraries.IoTPlayer,EntryPoint = "iot_player_tv_set_display_rotation", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int SetDisplayRotation(IntPtr iotPlayerVd, int angle); 

        [DllImport(Libraries.IoTPlayer,EntryPoint = "iot_player_tv_set_audio_talkback_support", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int SetAudioTalkbackSupport(IntPtr iotPlayerVd, int supportType);

        [DllImport(Libraries.IoTPlayer,EntryPoint = "iot_player_tv_set_audio_talkback_mic_type", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int SetAudioTalkbackMicType(IntPtr iotPlayerVd, int micType);

        [DllImport(Libraries.IoTPlayer,EntryPoint = "iot_player_tv_enable_audio_talkback", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int EnableAudioTalkback(IntPtr iotPlayerVd, int enableType);

        /// <summary>
        /// micStatus is a raw int; IoTPlayerAudioTalkbackMicStatus numbers its states from None 0
        /// to Max 4.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void AudioTalkbackMicStatusCallback(int micStatus, IntPtr userData);
        [DllImport(Libraries.IoTPlayer,EntryPoint = "iot_player_tv_set_audio_talkback_mic_status_cb", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int SetAudioTalkbackMicStatusCb(IntPtr iotPlayerVd, AudioTalkbackMicStatusCallback cb, IntPtr userData);

        [DllImport(Libraries.IoTPlayer,EntryPoint = "iot_player_tv_unset_audio_talkback_mic_status_cb", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int UnsetAudioTalkbackMicStatusCb(IntPtr iotPlayerVd);

        /// <summary>
        /// activate is a bool, marshalled with the default 4-byte representation, unlike the int
        /// flag of SetAudioMute.
        /// </summary>
        [DllImport(Libraries.IoTPlayer,EntryPoint = "iot_player_tv_control_audio_for_PIP", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int ControlAudioForPIP(IntPtr iotPlayerVd, bool activate);

        /// <summary>
        /// Three strings and a bool cross together; the strings use default string marshalling.
        /// </summary>
        [DllImport(Libraries.IoTPlayer,EntryPoint = "iot_player_tv_set_webrtc", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int SetWebRtc(IntPtr iotPlayerVd, string vendorId, string stunServer, string uuid,
                                                              bool audioTalkback);

        /// <summary>
        /// On each native call, id and sdpOffer are marshalled from native character pointers into
        /// new managed strings.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void WebRtcSdpOfferCallback(string id, string sdpOffer, IntPtr userData);
        [DllImport(Libraries.IoTPlayer,EntryPoint = "iot_player_tv_set_webrtc_sdp_offer_cb", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int SetWebRtcSdpOfferCb(IntPtr iotPlayerVd, WebRtcSdpOfferCallback cb, IntPtr userData);

        /// <summary>
        /// Carries only the id, so a receiver can tell which session ended.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void WebRtcEndCallback(string id, IntPtr userData);
        [DllImport(Libraries.IoTPlayer,EntryPoint = "iot_player_tv_set_webrtc_end_cb", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int SetWebRtcEndCb(IntPtr iotPlayerVd, WebRtcEndCallback cb, IntPtr userData);

        [DllImport(Libraries.IoTPlayer,EntryPoint = "iot_player_tv_unset_webrtc_sdp_offer_cb", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int UnsetWebRtcSdpOfferCb(IntPtr iotPlayerVd);

        [DllImport(Libraries.IoTPlayer,EntryPoint = "iot_player_tv_unset_webrtc_end_cb", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int UnsetWebRtcEndCb(IntPtr iotPlayerVd);

        /// <summary>
        /// Passes the caller's SDP answer text to the library as a marshalled string.
        /// </summary>
        [DllImport(Libraries.IoTPlayer,EntryPoint = "iot_player_tv_set_webrtc_sdp_answer", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int SetWebRtcSdpAnswer(IntPtr iotPlayerVd, string sdpAnswer);
    }

    /// <summary>
    /// Absolute path to the shared library, so loading does not depend on library search paths.
    /// </summary>
    internal static class Libraries
    {
        public const string IoTPlayer = "/usr/lib/libcapi-media-iot-player-tv.so";
    }

}
