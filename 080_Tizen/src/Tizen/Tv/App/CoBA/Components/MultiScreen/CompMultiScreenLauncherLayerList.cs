/*
 * Child list for the launcher layer. GetItems always reports success with one entry: the launcher
 * tile's class ID, with no instance suffix.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
	internal class CompMultiScreenLauncherLayerList : ComponentCache
	{
		public override bool GetItems(out string[] items)
		{
			FSLogger.Debug("[MVP] ");
			List<string> list = new List<string> { CompMultiScreenLauncherTile.CLASS_ID };
			items = list.ToArray();
			return true;
		}
	}
}
