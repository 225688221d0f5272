/*
 * Event payload describing a player state change with its provider, media and timing values.
 */
using System;

namespace VoiceMusic
{
	public class PlayerStateEventArgs : System.EventArgs 
	{
		public Player.PlayerState State;
		public CPId CpId;
		public ulong StartTime;
		public ulong EndTime;
		public string MediaID;
		public string StationId;
		public long Duration;
		public long PlayTime;

		/// <summary>
		/// Builds a log line in which MediaID and StationId appear only when non-empty; EndTime is
		/// not part of the text.
		/// </summary>
		public override string ToString()
        {
			string item = "";

			item += "State:" + State.ToString();
			item += "  CpId:" + CpId.ToString();
			item += "  StartTime:" + StartTime.ToString();
			if(!string.IsNullOrEmpty(MediaID))
				item += "  MediaID:" + MediaID;
			if(!string.IsNullOrEmpty(StationId))
				item += "  StationId:" + StationId;
			item += "  Duration:" + Duration.ToString();
			item += "  PlayTime:" + PlayTime.ToString();

			return item;
        }
	}
}
