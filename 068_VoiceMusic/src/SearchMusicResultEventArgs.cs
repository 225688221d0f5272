/*
 * Event payload carrying a content provider's search response result.
 */
using System;

namespace VoiceMusic
{
	public class SearchMusicResultEventArgs : System.EventArgs
	{
		public CPId CpIdE;
		public CPReponseResult CpResponseResult;
		/// <summary>
		/// Defaults the result to CP_RESPONSE_OK; in both constructors CpIdE keeps its enum default
		/// until assigned.
		/// </summary>
		public SearchMusicResultEventArgs()
		{
			CpResponseResult = CPReponseResult.CP_RESPONSE_OK;
		}

		public SearchMusicResultEventArgs(CPReponseResult cpResponseResult)
		{
			this.CpResponseResult = cpResponseResult;
		}

		public override string ToString()
		{
			string item = "";

			item += "  CpIdE:" + CpIdE.ToString();
			item += "  CpResponseResult:" + CpResponseResult.ToString();

			return item;
		}
	}
}
