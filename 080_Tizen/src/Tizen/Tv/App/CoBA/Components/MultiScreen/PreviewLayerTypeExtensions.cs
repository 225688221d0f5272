/*
 * Extension helpers for preview-layer types. ToEnum converts a string to an enum member by name.
 * GetComponentIDs maps each PreviewLayerType to zero or more layer component IDs, gated by feature
 * flags; a type with no matching case returns an empty list. GetLiveTVLayerID builds live-TV
 * channel layer IDs from the mediator config flag and the current provider source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Tizen.TV.ScreenOnScreen.MVPreviewData;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
	public static class PreviewLayerTypeExtensions
	{
		public static T ToEnum<T>(this string value)
		{
			// Enum.Parse is case-sensitive here, so "saved" fails where "SAVED" succeeds; an
			// unknown name throws ArgumentException.
			return (T)Enum.Parse(typeof(T), value);
		}
		
		public static List<string> GetComponentIDs(this PreviewLayerType previewType)
		{
			List<string> componentIds = new List<string>();

			switch (previewType)
			{
				// RECENT expands to two layers, recent followed by saved.
				case PreviewLayerType.RECENT:
					componentIds.Add(Component.ComponentID(CompMultiScreenRecentLayer.CLASS_ID, "Recent"));
					componentIds.Add(Component.ComponentID(CompMultiScreenSavedLayer.CLASS_ID, "Saved"));
					break;

				case PreviewLayerType.PRESET:
					if (Common.IsAppsSupport)
					{
						componentIds.Add(Component.ComponentID(CompMultiScreenPresetLayer.CLASS_ID, "Preset"));
					}
					break;

				// Nothing is added unless Eden preview is supported; the apps layer additionally
				// needs apps support.
				case PreviewLayerType.DEVICES:					
					if (Common.IsEdenPreviewSupport)
					{
						componentIds.Add(Component.ComponentID("s/source.layer", "noapp+tvplus+msLayer"));
						
						if (Common.IsAppsSupport)
						{
							componentIds.Add(Component.ComponentID(CompMultiScreenAppsLayer.CLASS_ID, "APPS"));
						}
					}
					break;
				// When the apps support position is LEFT, CONTENTS yields no IDs at all.
				case PreviewLayerType.CONTENTS:
					//Find LiveTv layer
					if (!Common.GetAppsSupportPosition().Equals(AppsSupportPosition.LEFT))
					{
						// Live-TV layers come first, then one contents layer per supported app,
						// then the graphic-only layer.
						List<string> preLiveTvList = GetLiveTVLayerID();
						foreach (string id in preLiveTvList)
							componentIds.Add(id);

						if (Common.IsAppsSupport)
						{
							//Find content layer
							Singleton<SupportedAppManager>.GetInstance().GetSupportedAppList(out List<string> appList);
							foreach (string appID in appList)
							{
								componentIds.Add(Component.ComponentID(CompMultiScreenContentsLayer.CLASS_ID, appID));
							}

							//Find graphic only layer
							componentIds.Add(Component.ComponentID(CompMultiScreenContentsLayer.CLASS_ID, Globals.META_MULTIVIEW_GRAPHIC_ONLY_LAYER));
						}
					}
					break;

				case PreviewLayerType.MMO:
					if (Common.IsSupport4HdmiMultiView)
					{
						componentIds.Add(CompMultiScreenMMOLayer.CLASS_ID);
					}
					break;

				case PreviewLayerType.AUTORUN:
					if (Common.IsAutoRunSupport)
						componentIds.Add(CompMultiScreenAutorunLayer.CLASS_ID);
					break;
			}
			return componentIds;
		}

		private static List<string> GetLiveTVLayerID()
		{
			List<string> list = new List<string>();
			try
			{
				// If reading the config throws, the TV plus layer is skipped but the provider
				// layer below is still tried.
				FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.IS_SUPPORTED_MEDIATOR, out int dfId_isSupportMediator);
				// Any nonzero config value adds the TV plus channel layer.
				if (dfId_isSupportMediator != 0)
				{
					list.Add(Component.ComponentID("s/livetv.ch_layer.pdb_tvplus", "TVPLUS." + Globals.LIVETV_EXTRADATA));
				}
			}
			catch (Exception e)
			{
				FSLogger.Error("[MVP] Exception: " + e.Message);
			}

			if (SourceManager.GetInstance().GetProviderSourceType(out SourceType sourceType))
			{
				SourceManager.GetInstance().GetCurrentList(out List<string> liveTvList);
				// Takes the first current-list ID that starts with the source type's name.
				// Example: with source type TV and "TV" in the list, providerID is "TV", which the
				// next step maps to "RF", giving "RF." plus the extra data as the instance ID.
				string providerID = liveTvList.FirstOrDefault(id => id.StartsWith(sourceType.ToString()));
				if (!string.IsNullOrEmpty(providerID))
				{
					// Only an exact "TV" match is renamed; other matches keep their own prefix.
					if (providerID == SourceType.TV.ToString())
					{
						providerID = "RF";
					}
					list.Add(Component.ComponentID("s/livetv.ch_layer.pdb_livetv", providerID + "." + Globals.LIVETV_EXTRADATA));
				}
			}

			foreach (string layerId in list)
			{
				FSLogger.Info("[MVP] LiveTV Preview - " + layerId);
			}

			// Holds zero, one or two IDs: the TV plus layer, then the provider layer.
			return list;
		}
	}
}
