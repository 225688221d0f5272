/*
 * Typed shape of the template-app reply, each field bound to its JSON key by a JsonProperty
 * attribute. AmbientServerGetContentApp deserializes a reply into it and reads only the ID,
 * vendor, group name, description, mood list and the wallpaper, shadow and video flags.
 */
using Newtonsoft.Json;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
	class ContentAppPlacementObject
	{
		/// <summary>
		/// Null when the reply has no rsp key, in which case ParseData changes no entry.
		/// </summary>
		[JsonProperty("rsp")]
		public Rsp rsp;

		internal class Rsp
		{
			[JsonProperty("stat")]
			public string stat;

			/// <summary>
			/// The attribute binds the underscored key template_app_list to this field; ParseData
			/// searches it by templateapp_id.
			/// </summary>
			[JsonProperty("template_app_list")]
			public TemplateAppList[] templateapplist;

			public class TemplateAppList
			{
				[JsonProperty("templateapp_id")]
				public string templateapp_id;

				[JsonProperty("templateapp_version")]
				public string templateapp_version;

				[JsonProperty("templateapp_name")]
				public string templateapp_name;

				[JsonProperty("templateapp_image_url")]
				public TemplateAppImageUrl templateapp_image_url;

				/// <summary>
				/// Both sizes are int, so a reply value outside the int range makes deserialization
				/// throw, which ParseData turns into false.
				/// </summary>
				[JsonProperty("templateapp_file_size")]
				public int templateapp_file_size;

				[JsonProperty("templateapp_file_decomp_size")]
				public int templateapp_file_decomp_size;

				[JsonProperty("templateapp_updated")]
				public string templateapp_updated;

				[JsonProperty("templateapp_vendor")]
				public string templateapp_vendor;

				/// <summary>
				/// The _yn fields are kept as text; ParseData treats only "Y" as true.
				/// </summary>
				[JsonProperty("wallpaper_use_yn")]
				public string wallpaper_use_yn;

				[JsonProperty("description")]
				public string description;

				[JsonProperty("templateapp_image_url_last_modified")]
				public TemplateAppImageUrlLastModified templateapp_image_url_last_modified;

				[JsonProperty("templateapp_group_name")]
				public string templateapp_group_name;

				[JsonProperty("shadow_use_yn")]
				public string shadow_use_yn;

				[JsonProperty("molding_use_yn")]
				public string molding_use_yn;

				[JsonProperty("video_use_yn")]
				public string video_use_yn;

				[JsonProperty("templateapp_layout_url")]
				public string templateapp_layout_url;

				[JsonProperty("templateapp_layout_url_last_modified")]
				public string templateapp_layout_url_last_modified;

				[JsonProperty("ownsetting_provide_yn")]
				public string ownsetting_provide_yn;
				
				[JsonProperty("homepage_url")]
				public string homepage_url;

				/// <summary>
				/// Not read; attributes come from item_attribute_list in the input items.
				/// </summary>
				[JsonProperty("app_attribute_list")]
				public string[] app_attribute_list;

				/// <summary>
				/// Copied into the entry's Tags as a list; null stays null.
				/// </summary>
				[JsonProperty("mood_list")]
				public string[] mood_list;

				/// <summary>
				/// Image URLs by slot name. ParseData reads none of them, since the constructor
				/// takes icon and screenshot1 from the input items instead.
				/// </summary>
				public class TemplateAppImageUrl
				{
					[JsonProperty("bg")]
					public string bg;

					[JsonProperty("icon")]
					public string icon;

					[JsonProperty("icon_package")]
					public string icon_package;

					[JsonProperty("icon_package2")]
					public string icon_package2;

					[JsonProperty("icon_r")]
					public string icon_r;

					[JsonProperty("icon_waiting")]
					public string icon_waiting;

					[JsonProperty("logo")]
					public string logo;

					[JsonProperty("screenshot1")]
					public string screenshot1;

					[JsonProperty("screenshot2")]
					public string screenshot2;

					[JsonProperty("screenshot3")]
					public string screenshot3;

					[JsonProperty("screenshot4")]
					public string screenshot4;
				}

				/// <summary>
				/// Same slots as the URL class plus mobile2, each holding the last-modified text
				/// for that image.
				/// </summary>
				public class TemplateAppImageUrlLastModified
				{
					[JsonProperty("bg")]
					public string bg;

					[JsonProperty("icon")]
					public string icon;

					[JsonProperty("icon_package")]
					public string icon_package;

					[JsonProperty("icon_package2")]
					public string icon_package2;

					[JsonProperty("icon_r")]
					public string icon_r;

					[JsonProperty("icon_waiting")]
					public string icon_waiting;

					[JsonProperty("logo")]
					public string logo;

					[JsonProperty("mobile2")]
					public string mobile2;

					[JsonProperty("screenshot1")]
					public string screenshot1;

					[JsonProperty("screenshot2")]
					public string screenshot2;

					[JsonProperty("screenshot3")]
					public string screenshot3;

					[JsonProperty("screenshot4")]
					public string screenshot4;
				}
			}
		}
	}
}
