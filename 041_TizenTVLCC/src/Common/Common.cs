/*
 * Declares the shared contract for player modules: enums for device type, font colour and
 * rotation, callback delegates, and the IPlayer interface. An IPlayer gets delegates through its
 * Register methods so it can call back to move, rotate or size the GL view, play or stop
 * background audio, and raise exit, pause, resume and sync-update commands. Its other methods pass
 * in settings, lifecycle steps and render-loop hooks.
 */
using System;
using System.Runtime.InteropServices;
using Tizen.Applications;
using Tizen.NUI;

namespace Tizen.TV.LCC.Common
{
    public enum DeviceType
    {
        QTV,
        WALL,
        MLED,
    }

    public enum Fontcolor
    {
        Invalid,
        Black,
        White
    }

    public enum RotationMode
    {
        /// <summary>
        /// Values start at 1, so an integer 0 cast to RotationMode names no member.
        /// </summary>
        PIG = 1,
        SeparateLandscapePortrait = 2,
        KeepOriginal = 3,
    }

    public enum RotationInfo
    {
        Landscape,
        Portrait
    }

    public delegate void SetGLViewPosition(Position2D position);

    public delegate void SetGLViewOrientation(Rotation rotation);

    public delegate void Command();

    /// <summary>
    /// LPStr makes the path cross to native code as a null-terminated ANSI string when this
    /// delegate is marshalled.
    /// </summary>
    public delegate void PlayBgAudio([MarshalAs(UnmanagedType.LPStr)] string audioPath, bool isLooping);

    public delegate void StopBgAudio();

    public delegate Size2D GetGLViewSize();

    public interface IPlayer
    {
        void Create(string resPath, string configPath, DeviceType deviceType);

        void Update();

        void Update(IntPtr eglDisplay, IntPtr eglSurface);

        void ConfigUpdate(string configPath);

        void SettingChanged(string type, string value);

        void SettingChanged(string information);

        void AppControlReceived(AppControlReceivedEventArgs e);

        void EventReceived(string eventValue);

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

        void RegisterExitCommand(Command exitCommand);

        void RegisterPauseCommand(Command pauseCommand);

        void RegisterResumeCommand(Command resumeCommand);

        void RegisterStartSyncUpdateCommand(Command startSyncUpdateCommand);

        void RegisterGLViewInfo(SetGLViewPosition setPosition, SetGLViewOrientation setOrientation);

        void RegisterGetGLViewSize(GetGLViewSize getSize);

        void Pause();

        void Resume();

        void ChangeGLViewOrientation(int orientation);
    }
};
