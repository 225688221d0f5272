/*
 * Static focus helpers for linking views. The void overloads have empty bodies, and the bool
 * overload always returns false without changing focus.
 */
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;

namespace CSAccount.Common_Util.Widget
{
	public class FocusSet
	{
		public static void SetWidgetFocusManual (View orig, View to, View.FocusDirection dir, bool isChange = true)
		{
		
		}

		public static bool SetWidgetFocusManual (View orig, View.FocusDirection dir)
		{
			return false;
		}

		public static void AddWidgetFocusMap (View org, List<View> views, View.FocusDirection dir)
		{
	
		}
	}
}
