/*
 * Keeps a signed-in account's login id and its profile icon paths at six sizes. The constructor
 * parses the icon JSON once into a dictionary keyed by LoginIconSize, and each getter reads one
 * entry, falling back to an empty string when no JSON was given.
 */
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json.Linq;
using ZenlaLix.Common;
using ZenlaLix.Enum;

namespace ZenlaLix.AppCoreData
{
	public class UserAccount
	{
		public string LoginId { get; private set; }
		private Dictionary<LoginIconSize, string> UserIcons { get; set; }

		public UserAccount() : this(string.Empty, string.Empty) { }

		public UserAccount(string loginId, string iconJson)
		{
			LoginId = loginId;

			// With null or empty JSON the dictionary stays null, and the getters' null-conditional
			// lookups turn that into empty strings.
			if (!iconJson.IsNullOrEmpty())
			{
				JArray jArray = JArray.Parse(iconJson);

				// Positions are fixed: element 0 must hold iconPath_40, element 1 iconPath_60, and
				// so on to element 5 with iconPath_user_custom; a shorter array or a missing key
				// makes construction throw.
				UserIcons = new Dictionary<LoginIconSize, string>
				{
					{ LoginIconSize.IconPath40, jArray[0]["iconPath_40"].ToString() },
					{ LoginIconSize.IconPath60, jArray[1]["iconPath_60"].ToString() },
					{ LoginIconSize.IconPath120, jArray[2]["iconPath_120"].ToString() },
					{ LoginIconSize.IconPath300, jArray[3]["iconPath_300"].ToString() },
					{ LoginIconSize.IconPathSVG, jArray[4]["iconPath_svg"].ToString() },
					{ LoginIconSize.IconPathUserCustom, jArray[5]["iconPath_user_custom"].ToString() }
				};
			}
		}

		public string GetIconPath40()
		{
			return UserIcons?[LoginIconSize.IconPath40] ?? string.Empty;
		}

		public string GetIconPath60()
		{
			return UserIcons?[LoginIconSize.IconPath60] ?? string.Empty;
		}

		public string GetIconPath120()
		{
			return UserIcons?[LoginIconSize.IconPath120] ?? string.Empty;
		}

		public string GetIconPath300()
		{
			return UserIcons?[LoginIconSize.IconPath300] ?? string.Empty;
		}

		public string GetIconPathSVG()
		{
			return UserIcons?[LoginIconSize.IconPathSVG] ?? string.Empty;
		}

		public string GetIconPathUserCustom()
		{
			return UserIcons?[LoginIconSize.IconPathUserCustom] ?? string.Empty;
		}

		public override string ToString()
		{
			StringBuilder builder = new StringBuilder("{LoginId:" + LoginId + ", UserIcons:[");

			if (!UserIcons.IsNullOrEmpty())
			{
				UserIcons.ForEach(kv =>
				{
					builder.Append($"{{{kv.Key}:{kv.Value}}}, ");
				});
				builder.Remove(builder.Length - 2, 2);
			}

			return builder.Append("]}").ToString();
		}
	}
}
