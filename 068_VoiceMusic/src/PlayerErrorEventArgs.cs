/*
 * Event payload carrying one player error value.
 */
using System;

namespace VoiceMusic
{
	public class PlayerErrorEventArgs : System.EventArgs
    {
		public PlayerErrorEnum PlayerError {get; set;}
    }
}
