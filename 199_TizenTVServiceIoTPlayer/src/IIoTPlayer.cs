/*
 * Declares the contract between callers and the IoT player. IIoTPlayer is the public, disposable
 * player that callers drive. The three listener interfaces receive events back from it.
 * IIoTPlayerNative is the internal layer, with one int-returning method per native entry point,
 * and each of its methods takes the player handle explicitly where IIoTPlayer keeps it behind
 * Handle. The internal delegates carry raw ints and an IntPtr userData, matching the
 * Interop.IoTPlayer callbacks. Native events therefore pass through IoTPlayerNative wrappers
 * before they reach a listener.
 */
using System;

using ElmSharp;
using Tizen.System;
using Tizen.TV.Application.Utility;
using Tizen.TV.NUI.VideoWindowControl;

namespace Tizen.TV.Service.IoTPlayer
{
    public interface IIoTPlayer : IDisposable
    {
        void SetCaptureFileName(string file_name);
        void SetRtspLowerTransport(IoTPlayerRtspLowerTransport mode);
        /// <summary>
        /// Raw handle of the native player, the same kind of value every IIoTPlayerNative method
        /// takes as its first argument.
        /// </summary>
        IntPtr Handle { get; }
        void SetListener(IIoTPlayerListener listener);
        void UnsetListener();
        void Prepare(IoTPlayerMode mode);
        void Connect(string uri);
        void Start();
        /// <summary>
        /// The method chooses between a plain pause and a pause that also releases resources.
        /// </summary>
        void Pause(IoTPlayerPauseMethod method);
        void Resume();
        void Disconnect();
        void Unprepare();
        IoTPlayerResourceStatus CheckPipResourceStatus();
        IVideoWindowControl GetVideoWindowControl();
        bool CaptureImage(string file_name);
        bool AllocatePipResource();
        void SetAudioMute(bool mute);
        /// <summary>
        /// The uint parameter rules out negative latency values at the type level.
        /// </summary>
        void SetMaxLatency(uint maxLatency);
        void SetDisplayRotation(IoTPlayerDisplayRotationAngle angle);
        void SetAudioTalkbackSupport(IoTPlayerAudioTalkbackSupportType supportType);
        void SetAudioTalkbackMicType(IoTPlayerAudioTalkbackMicType micType);
        void EnableAudioTalkback(IoTPlayerAudioTalkbackEnableType enableType);
        void SetAudioTalkbackListener(IIoTPlayerAudioTalkbackListener audioTalkbackListener);
        void UnsetAudioTalkbackListener();
        void ControlAudioForPIP(bool activate);
        void SetWebRtcListener(IIoTPlayerWebRtcListener webRtcListener);
        void UnsetWebRtcListener();
        /// <summary>
        /// Follows the WebRTC offer/answer model: the SDP offer reaches
        /// IIoTPlayerWebRtcListener.ProcessWebRtcSdpOfferEvent with an id, and the caller's answer
        /// goes back through SetWebRtcSdpAnswer.
        /// </summary>
        void SetWebRtc(string vendorId, string stunServer, string uuid, bool audioTalkback);
        void SetWebRtcSdpAnswer(string sdpAnswer);
    }

    public interface IIoTPlayerAudioTalkbackListener
    {
        /// <summary>
        /// The player is passed along so one listener can serve several players and tell them
        /// apart.
        /// </summary>
        void ProcessMicStatusEvent(IIoTPlayer player, IoTPlayerAudioTalkbackMicStatus micStatus);
    }

    public interface IIoTPlayerListener
    {
        /// <summary>
        /// State and error arrive in the same call, so a listener sees which error, if any, came
        /// with the transition.
        /// </summary>
        void ProcessStateEvent(IIoTPlayer player, IoTPlayerState state, IoTPlayerError error);
        void ProcessEvent(IIoTPlayer player, IoTPlayerEvent ev);
    }

    /// <summary>
    /// Same signatures as the Interop.IoTPlayer delegates but without UnmanagedFunctionPointer.
    /// They are separate types, so IoTPlayerNative wraps each one in the interop type before
    /// registering it.
    /// </summary>
    internal delegate void StateChangedCallback(int error, int state, IntPtr userData);
    internal delegate void EventCallback(int ev, IntPtr userData);
    internal delegate void AudioTalkbackMicStatusCallback(int micStatus, IntPtr userData);
    internal delegate void WebRtcSdpOfferCallback(string id, string sdpOffer, IntPtr userData);
    internal delegate void WebRtcEndCallback(string id, IntPtr userData);

    internal interface IIoTPlayerNative
    {
        /// <summary>
        /// The handle comes back through the out parameter; the int is the result code.
        /// </summary>
        int Create(out IntPtr iotPlayerVd);
        int SetStateChangedCb(IntPtr iotPlayerVd, StateChangedCallback cb, IntPtr userData);
        int SetDisplay(IntPtr iotPlayerVd, int type, IntPtr display);
        int Prepare(IntPtr iotPlayerVd, int mode);
        int ConnectAsync(IntPtr iotPlayerVd, string uri);
        int StartAsync(IntPtr iotPlayerVd);
        int PauseAsync(IntPtr iotPlayerVd, int method);
        int ResumeAsync(IntPtr iotPlayerVd);
        int Disconnect(IntPtr iotPlayerVd);
        int Unprepare(IntPtr iotPlayerVd);
        int UnsetStateChangedCb(IntPtr iotPlayerVd);
        int Destroy(IntPtr iotPlayerVd);
        int SetRenderRectangle(IntPtr iotPlayerVd, int x, int y, int width, int height);
        int SetCaptureFileName(IntPtr iotPlayerVd, string file_name);
        int SetRtspLowerTransport(IntPtr iotPlayerVd, int mode);
        /// <summary>
        /// The library writes its verdict into check_result, and the return value is still the
        /// result code.
        /// </summary>
        int CheckResourceStatus(IntPtr iotPlayerVd, int player_mode, ref int check_result);
        int SetDisplayMode(IntPtr iotPlayerVd, int mode);
        int SetEventCb(IntPtr iotPlayerVd, EventCallback cb, IntPtr userData);
        int UnsetEventCb(IntPtr iotPlayerVd);
        int CaptureImage(IntPtr iotPlayerVd, string file_name);
        int AllocatePipResource(IntPtr iotPlayerVd);
        int SetAudioMute(IntPtr iotPlayerVd, int mute);
        int SetMaxLatency(IntPtr iotPlayerVd, uint maxLatency);
        int SetDisplayRotation(IntPtr iotPlayerVd, int angle);
        int SetAudioTalkbackSupport(IntPtr iotPlayerVd, int supportType);
        int SetAudioTalkbackMicType(IntPtr iotPlayerVd, int micType);
        int EnableAudioTalkback(IntPtr iotPlayerVd, int enableType);
        int SetAudioTalkbackMicStatusCb(IntPtr iotPlayerVd, AudioTalkbackMicStatusCallback cb, IntPtr userData);
        int UnsetAudioTalkbackMicStatusCb(IntPtr iotPlayerVd);
        /// <summary>
        /// Unlike SetAudioMute, which takes an int flag, this passes a bool.
        /// </summary>
        int ControlAudioForPIP(IntPtr iotPlayerVd, bool activate);
        int SetWebRtc(IntPtr iotPlayerVd, string vendorId, string stunServer, string uuid, bool audioTalkback);
        int SetWebRtcSdpOfferCb(IntPtr iotPlayerVd, WebRtcSdpOfferCallback cb, IntPtr userData);
        int SetWebRtcEndCb(IntPtr iotPlayerVd, WebRtcEndCallback cb, IntPtr userData);
        int UnsetWebRtcSdpOfferCb(IntPtr iotPlayerVd);
        int UnsetWebRtcEndCb(IntPtr iotPlayerVd);
        int SetWebRtcSdpAnswer(IntPtr iotPlayerVd, string sdpAnswer);
    }

    public interface IIoTPlayerWebRtcListener
    {
        void ProcessWebRtcSdpOfferEvent(IIoTPlayer player, string id, string sdpOffer);
        void ProcessWebRtcEndEvent(IIoTPlayer player, string id);
    }
}
