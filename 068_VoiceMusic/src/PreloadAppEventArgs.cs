/*
 * Event payload asking for an app preload or unload.
 */
using System;

namespace VoiceMusic
{
	public class PreloadAppEventArgs : System.EventArgs 
	{
		public OperationE Operation { get; set; }

		public PreloadAppEventArgs(OperationE operation)
		{
			Operation = operation;
		}

		public override string ToString()
		{
			string item = "";

			item += "  Operation:" + Operation.ToString();

			return item;
		}

		/// <summary>
		/// The two requests this payload can carry.
		/// </summary>
		public enum OperationE
		{
			Preload,
			Unload
		}
	}
}
