/*
 * Event payload carrying one player position value.
 */
using System;

namespace VoiceMusic
{
	public class PlayerPositionEventArgs : System.EventArgs 
	{
		public long position {get; set;}
	}
}
