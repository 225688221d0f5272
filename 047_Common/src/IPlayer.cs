/*
 * Declares the contract a player implementation offers its host: lifecycle calls, two Update
 * overloads (one taking EGL display and surface handles), settings and app-control notifications,
 * render hooks, and registration of callbacks for background audio and exit. The enums carry the
 * device kind, font colour, rotation mode and orientation passed into the player, and the three
 * delegates are the callback shapes the host hands over through the Register methods.
 */
using System;
using System.Runtime.InteropServices;
using Tizen.Applications;
namespace Common
{
    public enum DeviceType
    {
        QTV = 0,
        WALL,
        MLED,
    };

    public enum Fontcolor
    {
        Invalid = 0,
        Black,
        White,
    }

    public enum RotationMode
    {
        PIG = 0x01,
        SeparateLandscapePortrait = 0x02,
        KeepOriginal = 0x03,
    }

    public enum RotationInfo : int
    {
        Landscape = 0,
        Portrait = 1,
    }

    /// <summary>
    /// MarshalAs makes audioPath cross to native code as a null-terminated ANSI string whenever
    /// this delegate is marshalled, so callers on the native side must supply that encoding.
    /// </summary>
    public delegate void PlayBgAudio([MarshalAs(UnmanagedType.LPStr)] string audioPath, bool isLooping);
    public delegate void StopBgAudio();
    public delegate void ExitCommand();

    public interface IPlayer
    {
        void Create(string resPath, string configPath, DeviceType deviceType);
        void Update();
        void Update(IntPtr eglDisplay, IntPtr eglSurface);
        void ConfigUpdate(string configPath);
        void SettingChanged(string type, string value);
        void SettingChanged(string information);
        void AppControlReceived(AppControlReceivedEventArgs e);
        void EventReceived(object sender, EventArgs e);
        void PreTerminate();
        void Terminate();
        void RegisterAudioPlay(PlayBgAudio playAudio);
        void RegisterAudioStop(StopBgAudio stopAudio);
        void SetFontColor(Fontcolor fontStyle);
        void SetCountryCode(string countryCode);
        void SetRotationInfo(RotationInfo rotationInfo);
        void PreRender();
        void AfterRender();
        void SetUserData(string userData);
        void SetAmbientVersion(Version version);
        void RegisterExitCommand(ExitCommand exitCommand);
    }
}
