using System;

namespace VoiceMusic
{
	/// <summary>
	/// Event data passed between player, interface and services; one instance carries both the
	/// request type and the current media metadata.
	/// </summary>
	public partial class UIEventArgs : System.EventArgs 
	{
		public bool NoMediaUI = false;				// True if request must be processed with no UI (in background) 
		public bool SoundWall = false;
		public enum EventType
		{
			NONE,			///< No event request 
			START,			///< Application start request 
			SHOW,			///< Show UI request 
			UPDATE,			///< Update UI data request *
			HIDE,			///< Hide UI request 
			FINISH			///< Application termination request 
		};

		///Request Event Type
		public EventType RequestType;

		///Request ID
		public string RequestID {get; set;}
		
		///System PlayerState
		public string State {get; set;}
		///CP ID
		public CPId CP;

		public CPId Agent;

		public const string STATE_PLAYING = "PLAYING";
		public const string STATE_PAUSED = "PAUSED";
		
		///AlbumArt URI
		public string AlbumArt {get; set;}

		//Media Metadata	
		///Media title 
		public string Title {get; set;}			

		///Media artist 
		public string Artist {get; set;}	

		///Media album 
		public string Album {get; set;}

		/// CP Icon
		public string cpIcon {get; set;}	

		/// Media duration in ms 
		public long? Duration {get; set;}

		/// Media play position in ms 
		public long? Position {get; set;}

		///Station keep position increase or not, updated via INT_KEY_PLAY_POSITION_INCREMENTABLE 0 false, other value true 
		public bool? PositionAutoIncrement {get; set;}//0 false, other value true

		///<summary> App login flag.</para>
		///<para> True: already login, Flase: not login at current app</para>
		///</summary> 
		public bool CPLogin {get; set;}	

		// SoundMirroring DeviceName
		public string SoundMirroringDeviceName {get; set;}

		public UIEventArgs()
		{
			// CPLogin starts true, so a sender that never sets it is treated as already logged in.
			CPLogin = true;			// Default value is true, because less check codes. (ame-control sometimes use this attribute)
		}
		/// <summary>
		/// Builds a one-line log summary; empty strings and unset nullable values are left out,
		/// while CP, NoMediaUI, SoundWall and PositionAutoIncrement are always written.
		/// </summary>
		public override string ToString()
		{
			string item = "";

			item += "  RequestType:" + RequestType.ToString();
			if(!string.IsNullOrEmpty(RequestID))
				item += "  RequestID:" + RequestID;
			if(!string.IsNullOrEmpty(State))
				item += "   PlayerState:" + State;
			item += "   CP:" + CP.ToString();
			item += "   NoMediaUI:" + NoMediaUI.ToString();
			if(this.Duration.HasValue)
				item += "   Duration:" + Duration.Value.ToString();
			if(this.Position.HasValue)
				item += "   Position:" + Position.Value.ToString();
			// A null PositionAutoIncrement prints as an empty value rather than being skipped.
			item += "   PositionAutoIncrement:" + PositionAutoIncrement.ToString();
			if(!string.IsNullOrEmpty(Title))
				item += "   Title:" + Title;
			if(!string.IsNullOrEmpty(Artist))
				item += "   Artist:" + Artist;
			if(!string.IsNullOrEmpty(Album))
				item += "   Album:" + Album;
			if(!string.IsNullOrEmpty(AlbumArt))
				item += "   AlbumArt:" + AlbumArt;
			if(!string.IsNullOrEmpty(cpIcon))
				item += "   cpIcon:" + cpIcon;
			item += "   SoundWall:" + SoundWall.ToString();
			if(!string.IsNullOrEmpty(SoundMirroringDeviceName))
				item += "   SoundMirroringDeviceName:" + SoundMirroringDeviceName;

			return item;
		}
	}
}
