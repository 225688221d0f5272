/*
 * Event payload carrying one MediaIDItem.
 */
using System;

namespace VoiceMusic
{
	public class MediaIDEventArgs : System.EventArgs 
	{
		public MediaIDItem mediaID {get; set;}
	}
}
