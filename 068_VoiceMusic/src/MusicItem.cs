/*
 * Plain data record of one playable track and its provider state, with a log-friendly text form.
 */
namespace VoiceMusic
{
	public class MusicItem 
	{
		public string CpId;
		public CPId CpIdEnum;
		public string MediaID;
		public string Title;
		public string Artist;
		public string Album;
		public string AlbumartURI;
		public string ContentURI;
		public long Duration;
		public bool CpLogin;
		public bool CpSubscription;
		public string Cookies;
		public string AdultContent;
		public string AdultCertify;
		public string Explicit;
		public ulong PlayStartTime;
		public string ErrCode;

		/// <summary>
		/// Null or empty strings are skipped while value fields are always printed, with entries
		/// joined by two spaces. The Cookies value is never written out; only the marker
		/// "&lt;hidden&gt;" shows that cookies exist.
		/// </summary>
		public override string ToString()
        {
			string item = "";

			if(!string.IsNullOrEmpty(CpId))
				item += "CpId:" + CpId;
			item += "  CpIdEnum:" + CpIdEnum.ToString();
			if(!string.IsNullOrEmpty(MediaID))
				item += "  MediaID:" + MediaID;
			if(!string.IsNullOrEmpty(Title))
				item += "  Title:" + Title;
			if(!string.IsNullOrEmpty(Artist))
				item += "  Artist:" + Artist;
			if(!string.IsNullOrEmpty(Album))
				item += "  Album:" + Album;
			if(!string.IsNullOrEmpty(AlbumartURI))
				item += "  AlbumartURI:" + AlbumartURI;
			if(!string.IsNullOrEmpty(ContentURI))
				item += "  ContentURI:" + ContentURI;
			item += "  Duration:" + Duration.ToString();
			item += "  CpLogin:" + CpLogin.ToString();
			item += "  CpSubscription:" + CpSubscription.ToString();
			if(!string.IsNullOrEmpty(Cookies))
				item += "  Cookies:<hidden>";
			if(!string.IsNullOrEmpty(AdultContent))
				item += "  AdultContent:" + AdultContent;
			if(!string.IsNullOrEmpty(AdultCertify))
				item += "  AdultCertify:" + AdultCertify;
			if(!string.IsNullOrEmpty(Explicit))
				item += "  Explicit:" + Explicit;
			item += "  PlayStartTime:" + PlayStartTime.ToString();
			if(!string.IsNullOrEmpty(ErrCode))
				item += "  ErrCode:" + ErrCode;

			return item;
        }
	}
}
