/*
 * Typed shape of the art content reply, bound to JSON keys by JsonProperty attributes.
 * AmbientServerGetContentArt deserializes into it, matches contentlist entries by content_id and
 * picks one file per entry by resolutionid.
 */
using Newtonsoft.Json;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
	internal class ContentPlacementObject
	{
		[JsonProperty("rsp")]
		public Rsp rsp;

		public class Rsp
		{
			[JsonProperty("stat")]
			public string stat;

			/// <summary>
			/// Null when the key is missing, which leaves every prepared entry unchanged.
			/// </summary>
			[JsonProperty("contentlist")]
			public ContentList[] contentlist;

			public class ContentList
			{
				[JsonProperty("content_id")]
				public string content_id;

				[JsonProperty("content_source")]
				public string content_source;

				[JsonProperty("content_source_id")]
				public string content_source_id;

				[JsonProperty("content_type")]
				public string content_type;

				[JsonProperty("content_title")]
				public string content_title;

				[JsonProperty("artist_id")]
				public string artist_id;

				[JsonProperty("artist_type")]
				public string artist_type;

				[JsonProperty("artist_name")]
				public string artist_name;

				[JsonProperty("description")]
				public string description;

				[JsonProperty("masterkey_id")]
				public string masterkey_id;

				[JsonProperty("content_key")]
				public string content_key;

				[JsonProperty("wallpaper_use_yn")]
				public string wallpaper_use_yn;

				[JsonProperty("shadow_use_yn")]
				public string shadow_use_yn;

				[JsonProperty("molding_use_yn")]
				public string molding_use_yn;

				[JsonProperty("mood_list")]
				public string[] mood_list;

				/// <summary>
				/// A matched entry without this list makes ParseData throw and return false.
				/// </summary>
				[JsonProperty("content_file_list")]
				public ContentFileList[] content_file_list;

				public class ContentFileList
				{
					[JsonProperty("resolutionid")]
					public string resolutionid;

					[JsonProperty("content_url")]
					public string content_url;

					/// <summary>
					/// Read as long and cast to uint when stored on the entry.
					/// </summary>
					[JsonProperty("content_checksum")]
					public long content_checksum;

					[JsonProperty("content_encryptyn")]
					public string content_encryptyn;

					/// <summary>
					/// Converted to Unix seconds by GetTimeStamp, or 0 when missing or unparsable.
					/// </summary>
					[JsonProperty("content_last_modified")]
					public string content_last_modified;

					[JsonProperty("file_type")]
					public string file_type;

					/// <summary>
					/// Unsigned size, stored on the entry as its decimal string.
					/// </summary>
					[JsonProperty("file_size_uncomp")]
					public ulong file_size_uncomp;

					[JsonProperty("file_width")]
					public int file_width;

					[JsonProperty("file_height")]
					public int file_height;
				}
			}
		}
	}
}
