/*
 * Declares the audio and video calls of one output: reading the current audio, the preferred
 * audio, the resolution, the lock states and the AV status; muting picture or sound; and opening
 * or closing an exclusive AV session. Every call returns an int, and values that are read come
 * back through ref parameters.
 */
using System;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    /// <summary>
    /// Audio and video output of one profile and sub id.
    /// </summary>
    public interface IAVControl : IDisposable
    {
        int GetCurrentAudioInfo(ref LanguageCode langCode, ref int index);
        int GetPreferredAudio(ref UInt32 index, AudioInformation audio);
        int GetResolution(ref Resolution resolution, ResolutionInformation resolutionInformation);
        int MuteVideo(int onoff);
        int MuteAudio(int onoff);
        int MuteVideo(int onoff, MuteMode muteMode);
        int MuteAudio(int onoff, MuteMode muteMode);
        int SetCurrentAudioByIndex(int index);
        int GetRatingLockState(ref bool lockState);
        int GetATSC3ServiceCertWatchStatus(ref bool isLocked);
        int GetATSC3CertificateIgnoreFlag(ref bool isIgnored);
        int GetAVStatus(ref AVStatus avStatus);
        int ReapplyResolution();
        int StartExclusiveAVSession();
        int EndExclusiveAVSession();
    }
}
