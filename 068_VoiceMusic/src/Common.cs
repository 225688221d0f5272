/*
 * Defines the event-argument payloads the player passes around for screen rotation, media ID
 * lists, media details, provider events, key presses, music requests, sign-in and default-player
 * changes, plus the Keys name constants. Each class only holds data. Most override ToString to
 * build a log line by appending two-space-separated "Name:value" fragments. Empty string fields
 * are skipped, so a line shows only the values that were set.
 */
using System;
using System.Collections.Generic;
using Tizen;
using Tizen.TV.Logger;

namespace VoiceMusic
{
	public class ScreenRotationEventArgs : EventArgs
	{
		public enum OrientationEnum
		{
			Unknown,
			Landscape,
			Portrait,

		}
		public enum StatusEnum
		{
			Started,
			Stopped,
		}
		/// <summary>
		/// Defaults to Stopped, so a new instance reports no rotation in progress until a sender
		/// sets Started.
		/// </summary>
		public StatusEnum Status = StatusEnum.Stopped;

		public OrientationEnum Orientation;

		public bool IsRotateKeyPressed;

		public override string ToString()
		{
			string outputString = "";
			outputString += "  Status:" + Status.ToString();
			outputString += "  Orientation:" + Orientation.ToString();
			outputString += "  IsRotateKeyPressed:" + IsRotateKeyPressed.ToString();			
			return outputString;
		}
	}

	public class MediaIDListEventArgs : EventArgs
	{
		public CPReponseResult ResponseResult { get; set; }

		public List<MediaIDItem> MediaIDList { get; set; }

		public override string ToString()
		{
			string outputString = "";
			outputString += "ResponseResult:" + ResponseResult.ToString();
			// A null list is written as text instead of being dereferenced, so ToString works
			// before the list is filled.
			if (MediaIDList == null)
			{
				outputString += "  MediaIDList==null";
			}
			else
			{
				outputString += "  MediaIDList.Count:" + MediaIDList.Count.ToString();
			}
			return outputString;
		}
	}

	/// <summary>
	/// Has no ToString override, so logging it prints the default type name rather than its fields.
	/// </summary>
	public class MediaInformationEventArgs : EventArgs
	{
		public CPReponseResult ResponseResult { get; set; }

		public string MediaID { get; set; }

		public MusicItem ItemInformation { get; set; }
	}

	public class CpEventArgs : EventArgs
	{
		public string EventType { get; set; }

		public override string ToString()
		{
			string outputString = "";
			if (string.IsNullOrEmpty(EventType) == false)
			{
				outputString += EventType;
			}
			return outputString;
		}
	}

	/// <summary>
	/// These are const fields, so their string values are copied into any code that uses them at
	/// compile time.
	/// </summary>
	public class Keys
	{
		public const string PlayKey = "Play";
		public const string PauseKey = "Pause";
		public const string StopKey = "Stop";
		public const string NextKey = "Next";
		public const string PreviousKey = "Previous";
		public const string InfoKey = "Info";
		public const string RestartKey = "Restart";
		public const string PlayBackKey = "PlayBack";
		public const string LongPlayKey = "LongPlay";
		public const string EnterKey = "Enter";
		public const string HomeKey = "Home";
		public const string PowerOffKey = "PowerOff";
		public const string ExitKey = "Exit";
	}

	public class KeyEventArgs : EventArgs
	{
		public KeyEventArgs() { }
		public KeyEventArgs(string keyName) 
		{
			KeyName = keyName;
		}

		public string KeyName { get; set; }

		/// <summary>
		/// Lowercases only ASCII A–Z by shifting each letter by the 'A'-to-'a' offset and copies
		/// every other character unchanged, so the result does not depend on culture. For example,
		/// "PlayBack" gives "playback", while "É" stays "É".
		/// </summary>
		public string KeyNameLower
		{
			get
			{
				string lower = "";
				foreach(char ch in KeyName)
				{
					if('A' <= ch && ch <='Z')
					{
						lower += ((char)(ch-'A' + 'a')).ToString();
					}
					else
					{
						lower += ch.ToString();
					}
				}
				return lower;
			}
		}

		public override string ToString()
		{
			string outputString = "";
			if (string.IsNullOrEmpty(KeyName) == false)
			{
				outputString += "  KeyName:" + KeyName;
			}
			return outputString;
		}
	}

	public class MusicEventArgs : EventArgs
	{
		public enum RequestStateEnum
		{
			Unknown,
			PendingUriSupported,
			AllowToProcess,
		}

		public string Artist { get; set; }

		public string Album { get; set; }

		public string Genre { get; set; }

		public string Mood { get; set; }

		public string Title { get; set; }

		public CPId CP { get; set; }

		public string CPAppId { get; set; }

		public string NaturalLanguage { get; set; }

		public string Tpo { get; set; }

		public RequestStateEnum RequestStateFlag { get; set; }

		public override string ToString()
		{
			string outputString = "";
			if (string.IsNullOrEmpty(Artist) == false)
			{
				outputString += "  Artist:" + Artist;
			}

			if (string.IsNullOrEmpty(Album) == false)
			{
				outputString += "  Album:" + Album;
			}

			if (string.IsNullOrEmpty(Genre) == false)
			{
				outputString += "  Genre:" + Genre;
			}

			if (string.IsNullOrEmpty(Mood) == false)
			{
				outputString += "  Mood:" + Mood;
			}

			if (string.IsNullOrEmpty(Title) == false)
			{
				outputString += "  Title:" + Title;
			}		

			// Unlike the string fields, CP is always appended, even when everything else is empty.
			outputString += "  CP:" + CP.ToString();

			if (string.IsNullOrEmpty(CPAppId) == false)
			{
				outputString += "  CPAppId:" + CPAppId;
			}

			if(string.IsNullOrEmpty(NaturalLanguage) == false)
			{
				// The brackets make leading or trailing spaces in the text visible in the output.
				outputString += "  NaturalLanguage:[" + NaturalLanguage +"]";
			}

			if (string.IsNullOrEmpty(Tpo) == false)
			{
				outputString += "  Tpo:" + Tpo;
			}

			// Unknown is the default value and is left out, so the flag appears only once it has
			// been set.
			if(RequestStateFlag != MusicEventArgs.RequestStateEnum.Unknown)
			{
				outputString += "  RequestStateFlag:" + RequestStateFlag.ToString();
			}

			return outputString;
		}
	}

	public class SigninEventArgs : EventArgs
	{
		public CPId CP { get; set; }

		public string CPAppId { get; set; }


		public bool ForcedSignin;

		public override string ToString()
		{
			string outputString = "";
			outputString += "  ForcedSignin:" + ForcedSignin.ToString();
			outputString += "  CP:" + CP.ToString();
			if (string.IsNullOrEmpty(CPAppId) == false)
			{
				outputString += "  CPAppId:" + CPAppId;
			}
			return outputString;
		}
	}

	public class DefaultPlayerEventArgs : EventArgs
	{
		/// <summary>
		/// Starts with the unknown provider id and an empty country, so a default instance names
		/// neither a provider nor a country.
		/// </summary>
		public DefaultPlayerEventArgs()
		{
			CpId = CPId.CP_ID_UNKNOWN;
			Country = "";
		}

		public CPId CpId { get; set; }
		public string Country { get; set; }

		public override string ToString()
		{
			return "" + "  CpId:" + CpId.ToString() + "  Country:" + Country;
		}
	}
}
