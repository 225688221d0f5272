/*
 * Holds one channel's display data in public fields, with a copy constructor and value equality
 * over those fields. The hash rests on ActionData alone, so equal channels always hash alike.
 */
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    /// <summary>
    /// The channel of the last-watched source: its service id (ActionData, decimal), number and
    /// name, the programme on air (title, start and end in the TV's time), ATSC 3.0 flag and, for
    /// TV Plus, the TV mode it is watched in.
    /// </summary>
    public class PIGChannel
    {
        public string ActionData = "";
        public string ChannelNumber = "";
        public string ChMajor = "";
        public string ChMinor = "";
        public string ChannelName = "";
        public string ProgramName = "";
        public string StartTime = "0";
        public string EndTime = "0";
        public IHCProgram Program = null;
        public bool ATSC30 = false;
        public AntennaMode TVPlusAntennaMode = AntennaMode.Max;
        public ServiceMode TVPlusServiceMode = ServiceMode.Max;

        public PIGChannel()
        {
        }

        /// <summary>
        /// Copies every field. Program is copied as a reference, so the copy and its source share
        /// one programme object.
        /// </summary>
        public PIGChannel(PIGChannel that)
        {
            ActionData = that.ActionData;
            ChannelNumber = that.ChannelNumber;
            ChMajor = that.ChMajor;
            ChMinor = that.ChMinor;
            ChannelName = that.ChannelName;
            ProgramName = that.ProgramName;
            StartTime = that.StartTime;
            EndTime = that.EndTime;
            Program = that.Program;
            ATSC30 = that.ATSC30;
            TVPlusAntennaMode = that.TVPlusAntennaMode;
            TVPlusServiceMode = that.TVPlusServiceMode;
        }

        /// <summary>
        /// Compares every field except Program. The strings compare by value, so a copy made by the
        /// copy constructor equals its source.
        /// </summary>
        public override bool Equals(object obj)
        {
            var that = obj as PIGChannel;
            return that != null
                && ActionData == that.ActionData && ChannelNumber == that.ChannelNumber
                && ChMajor == that.ChMajor && ChMinor == that.ChMinor && ChannelName == that.ChannelName
                && ProgramName == that.ProgramName && StartTime == that.StartTime && EndTime == that.EndTime
                && ATSC30 == that.ATSC30 && TVPlusAntennaMode == that.TVPlusAntennaMode && TVPlusServiceMode == that.TVPlusServiceMode;
        }

        /// <summary>
        /// Only ActionData is hashed. Equal channels share ActionData, so they share a hash, and a
        /// null ActionData hashes as the empty string.
        /// </summary>
        public override int GetHashCode()
        {
            return (ActionData ?? "").GetHashCode();
        }
    }
}
