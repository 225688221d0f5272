// Stand-in for the TV's recorder service (Tizen.TV.Broadcast.Pvr, Tizen.TV.Broadcast.Pvr.Types):
// a recording is a file with the recorder's extension (.srf). Every recording here was made on
// this TV, is unlocked, unrated, complete and within its retention limit; the one being recorded
// now is the path `pvr.recording=` of the run's settings names. No recording is added during a
// run, so the result callback is kept only.
using System;
using System.IO;
using StubHost;
using Tizen.TV.Broadcast.Pvr.Types;

namespace Tizen.TV.Broadcast.Pvr.Types
{
    public enum PsPvrThumbType
    {
        PVR_TYPE_NONE = 0,
        NONE = PVR_TYPE_NONE,
        None = PVR_TYPE_NONE,
        PVR_TYPE_NORMAL = 1,
        PVR_TYPE_CI = 2,
    }

    public enum PsMethod
    {
        PF_METHOD_NONE = 0,
        PF_METHOD_API,
        PF_METHOD_DVR,
        PF_METHOD_REC,
        PF_METHOD_TIMESHIFT,
    }

    public struct PvrFileInfo
    {
        public int flagLocked;
        public int rating;
        public override string ToString() => "PvrFileInfo{flagLocked=" + flagLocked + ", rating=" + rating + "}";
    }

    public struct PvrServiceResult
    {
        public PsMethod method;
        public int result;
    }

    public static class PsPvrMetaPropertyManager
    {
        public const string PV_META_VALUE_CONTENT_FOLDER = "CONTENT-FOLDER";
        public const string PV_META_VALUE_CONTENT_CATEGORY_TITLE = "CATEGORY-TITLE";
    }
}

namespace Tizen.TV.Broadcast.Pvr
{
    public delegate void PvrServiceResultCb(PvrServiceResult result, IntPtr userData);

    public delegate void PvrResultThirdPartCb(PvrResultThirdPart result, IntPtr userData);

    public class PvrService
    {
        static readonly PvrService instance = new PvrService();

        public static PvrService GetRegisterAPIInstance() => instance;
    }

    public static class RegisterAPI
    {
        static PvrServiceResultCb callback;

        public static int RegisterPvrResultCb(PvrServiceResultCb cb, IntPtr userData)
        {
            callback = cb;
            return 0;
        }

        static PvrResultThirdPartCb otherAppCallback;

        /// <summary>The listener of the recordings other apps start (kept).</summary>
        public static int RegisterToOtherAppCb(PvrResultThirdPartCb cb, IntPtr userData)
        {
            otherAppCallback = cb;
            return 0;
        }

        public static int UnRegisterToOtherAppCb(PvrResultThirdPartCb cb)
        {
            if (otherAppCallback == cb)
            {
                otherAppCallback = null;
            }
            return 0;
        }
    }

    public class UtilAPI
    {
        static readonly UtilAPI instance = new UtilAPI();

        public static UtilAPI GetInstance() => instance;

        static bool IsRecording(string path) => string.Equals(Path.GetExtension(path ?? ""), ".srf", StringComparison.OrdinalIgnoreCase);

        public int IsRecordingFile(string path, ref bool recording)
        {
            recording = path != null && path == Host.Setting("pvr.recording");
            return 0;
        }

        /// <summary>Returns 1 with the flag false: no recording is past its limit.</summary>
        public int IsThisWholeFileExceededRetentionLimit(string path, ref bool exceeded)
        {
            exceeded = false;
            return 1;
        }

        public int GetCIThumbType(string path, ref PsPvrThumbType type, ref bool ci)
        {
            type = IsRecording(path) ? PsPvrThumbType.PVR_TYPE_NORMAL : PsPvrThumbType.PVR_TYPE_NONE;
            ci = false;
            return 0;
        }

        /// <summary>0 for a recording (unlocked, rating 0), -1 for any other file.</summary>
        public int GetPvrFileInfo(string path, ref PvrFileInfo info)
        {
            if (!IsRecording(path))
            {
                return -1;
            }
            info.flagLocked = 0;
            info.rating = 0;
            return 0;
        }

        public int IsFileRecordedLocal(string path, ref bool local)
        {
            local = IsRecording(path);
            return 0;
        }
    }
}
