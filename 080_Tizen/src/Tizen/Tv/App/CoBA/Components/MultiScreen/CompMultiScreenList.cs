/*
 * Decides which child layers the multiscreen launcher shows. When the default disclaimer is agreed
 * and the network flag reports a connection, it returns recent, saved, source, optional apps and
 * MMO layer IDs in that order. Otherwise it returns only the setup-preview layer. GetItems always
 * returns true. The preview-data helpers yield server data if present, else a built-in default
 * JSON.
 */
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core.Manager;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
	/// <summary>
	/// "s/multiscreen.launcher" component list class
	/// </summary>
	internal class CompMultiScreenList : ComponentCache
	{
		/// <summary>
		/// A static initializer runs once when the type is initialized, so this value is fixed for
		/// the rest of the process.
		/// </summary>
		internal static bool osUpgrade = Singleton<OSUpgradeUtil>.GetInstance().IsOSUpgrade();
		private SourceManager sm = null;

		public CompMultiScreenList(Component component) : base(component)
		{
			sm = SourceManager.GetInstance();
		}

		~CompMultiScreenList()
		{
			sm = null;
		}

		public override bool GetItems(out string[] items)
		{
			FSLogger.Debug("[MVP] ");
			
			if (Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault() && FSNetworkUtil.FlagNetworkConnected())
			{
				// The order in which BuildMultiScreenLayer adds IDs is the order of the returned
				// items.
				BuildMultiScreenLayer(out List<string> previewItems);
				items = previewItems.ToArray();	
			}
			else
			{
				FSLogger.Debug("[MVP] Not Agree");
				// Both conditions must hold; failing either one, including a dropped network,
				// shows only the setup-preview layer.
				items = new string[] { "s/multiscreen.setuppreview.layer" };
			}
			return true;
		}

		private void BuildMultiScreenLayer(out List<string> itemList)
		{
			itemList = new List<string>();

			// 1. RECENT, SAVED
			itemList.Add(Component.ComponentID(CompMultiScreenRecentLayer.CLASS_ID, "Recent"));
			itemList.Add(Component.ComponentID(CompMultiScreenSavedLayer.CLASS_ID, "Saved"));

			// 2. SOURCES
			itemList.Add(Component.ComponentID("s/source.layer", "noapp+tvplus+msLayer"));

			// 3. APPS
			if (Common.IsAppsSupport)
			{
				itemList.Add(Component.ComponentID(CompMultiScreenAppsLayer.CLASS_ID, "APPS"));
			}

			// 4. MMO
			itemList.Add(CompMultiScreenMMOLayer.CLASS_ID);

			PrintItems(itemList);
		}

		private string GetPreviewData()
		{
			// Null or empty server data falls back to the default. Because GetServerData returns
			// string.Empty, this returns the default JSON.
			string dataContents = GetServerData();
			if (string.IsNullOrEmpty(dataContents))
				dataContents = GetDefaultData();
			return dataContents;
		}

		private string GetServerData()
		{
			return string.Empty;
		}

		private string GetDefaultData()
		{
			// The "order" values are strings and are deliberately not in array order. Sorting them
			// as the factory does gives SAVED, PRESET, DEVICES, CONTENTS, with SAVED as the
			// highlight.
			string data = "{ \"rsp\":{ \"stat\":\"ok\",\"id\":\"1\",\"previews\":[{\"order\":\"1\",\"blockid\":\"SAVED\"},{\"order\":\"4\",\"blockid\":\"CONTENTS\"},{\"order\":\"2\",\"blockid\":\"PRESET\"},{\"order\":\"3\",\"blockid\":\"DEVICES\"}],\"highlight\":\"SAVED\"}}"; 
			return data;
		}

		private void PrintItems(List<string> itemList)
		{
			FSLogger.Info($"[MVP] MV Preview Items : {itemList.Count}");

			foreach (string item in itemList)
			{
				FSLogger.Info("[MVP]   - " + item);
			}
		}
	}
}
