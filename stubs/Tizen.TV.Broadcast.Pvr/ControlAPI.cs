// Stand-in for the TV's recorder control (Tizen.TV.Broadcast.Pvr.ControlAPI): what is being
// recorded comes from the setting pvr.recording=<serviceId>,... (none by default); a channel
// change is allowed unless the recording blocks it (setting pvr.blockchange=1).
using System;
using System.Linq;
using StubHost;

namespace Tizen.TV.Broadcast.Pvr
{
    public class ControlAPI
    {
        static readonly ControlAPI instance = new ControlAPI();

        public static ControlAPI GetInstance() => instance;

        private static ulong[] Recording()
        {
            return (Host.Setting("pvr.recording") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(ulong.Parse).ToArray();
        }

        /// <summary>Whether a recording runs now (setting pvr.recording not empty).</summary>
        public int IsRecordingNow(ref bool isRecording)
        {
            isRecording = Recording().Length > 0;
            return 0;
        }

        /// <summary>Whether time shift runs now (setting pvr.timeshift=1).</summary>
        public int IsTimeshiftingNow(ref bool isTimeshifting)
        {
            isTimeshifting = Host.Setting("pvr.timeshift", "0") == "1";
            return 0;
        }

        public int IsChChangeAvailableOnRecording(ulong serviceId, ref bool isAvailable)
        {
            isAvailable = Recording().Length == 0 || Host.Setting("pvr.blockchange", "0") != "1";
            return 0;
        }

        /// <summary>Fills ids with the recorded services (as many as fit) and count with their number.</summary>
        public int GetRecordingServiceidList(ulong[] ids, ref int count)
        {
            var recording = Recording();
            count = Math.Min(recording.Length, ids.Length);
            Array.Copy(recording, ids, count);
            return 0;
        }
    }
}
