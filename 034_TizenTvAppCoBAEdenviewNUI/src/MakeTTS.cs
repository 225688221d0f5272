/*
 * Builds the spoken text for a focused sidebar tile. In Select mode it starts with a "currently"
 * prefix, plus the list size when one is given. It then adds the title and subtitle, separated by
 * commas, and finally the position in the list. It returns null when TTS is off, power is not On,
 * or the UI is moving.
 */
using Tizen.Tv.App.CoBA.Edenview.ResourceGUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
	internal static class MakeTTS
	{
		public static string MakeTtsString(TileViewModel tile, TtsPlayer.Mode mode, int itemCount = 0, int itemIndex = 0)
		{
			FSPowerManager pm = new FSPowerManager();

			if (TtsPlayer.FlagEnable() == false || pm.PowerState() != FSPowerManager.State.On)
			{
				return null;
			}
			if (CurrentState.MovingState)
			{
				return null; // not make, cancle
			}

			/* <TTS MSGID="SID_SOURCE_005"><![CDATA[,  가 포커스됨. 현재 선택된 입력 목록 항목, 현재 입력은  ]]></TTS>*/
			string totalTts = "";
			if (mode == TtsPlayer.Mode.Select)
			{
				totalTts += ResourceTts.Text(ResourceTts.TextType.RT_TTS_2_1_currently);
				if (itemCount > 0)
				{
					totalTts += ", " + ResourceTts.Text(ResourceTts.TextType.RT_TTS_1_1_1_list);
					// The format is applied to the whole text built so far, filling its
					// placeholder with the item count.
					totalTts = string.Format(totalTts, itemCount.ToString());
				}
			}

			// Passing the accumulated text lets GetTextTitle decide on a comma. The subtitle gets
			// one whenever anything precedes it.
			totalTts += GetTextTitle(totalTts, tile?.CurrentElement?.Title);
			totalTts += GetTextTitle(totalTts, tile?.CurrentElement?.Subtitle);

			totalTts += GetTextOrder(itemIndex, itemCount);

			FSLogger.DebugC($"make tts : {totalTts}");
			return totalTts;
		}

		// ", 5개 항목 중 1번째."
		private static string GetTextOrder(int itemIndex, int itemCount)
		{
			string result = " ";
			// A negative index yields just a space, with no position text.
			if (itemIndex < 0)
			{
				return result;
			}
			/* <TTS MSGID="SID_CM_TTS_SINGLE_SELECTION_LIST"><![CDATA[,  %d 개 항목 중 %d 번째. ]]></TTS>*/
			result = result + ", " + ResourceTts.Text(ResourceTts.TextType.RT_TTS_1_1_itemnum_of_items);
			// The index is zero-based, so index 0 of 5 items is read with 1 and 5.
			result = result + " " + string.Format(ResourceTts.Text(ResourceTts.TextType.RT_TTS_Ordering), (itemIndex + 1).ToString(), itemCount.ToString());
			
			return result;
		}

		private static string GetTextTitle(string tts, string title)
		{
			// The comma is added only after existing text. For example, an empty prefix and the
			// title "Home" give "Home", then the subtitle "TV" adds ", TV".
			string comma = string.IsNullOrEmpty(tts) ? "" : ", ";
			if (string.IsNullOrEmpty(title))
			{
				return "";
			}
			return comma + title;
		}
	}
}
