/*
 * Event payload telling whether the UI is visible.
 */
using System;

namespace VoiceMusic
{
	public class UiVisibilityEventArgs : System.EventArgs 
	{
		public bool Visible { get; set; }

		/// <summary>
		/// Produces text such as "Visible:True".
		/// </summary>
		public override string ToString()
        {
			string item = "";

			item += "Visible:" + Visible.ToString();

			return item;
        }
	}
}
