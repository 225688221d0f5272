/*
 * Builds the fixed list of system-layer component IDs that this LayerCache subclass holds, under
 * the cache name .systemLayerCache. Reset can first delete the data file named by the current
 * filename. It then rebuilds the list from entries that are always present, plus ones added by the
 * Frame TV, Ambient, light-home and Portland flags, with home last.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
	class SystemLayerCache : LayerCache
	{
		private static readonly string FILENAME = ".systemLayerCache";
		private ComponentSystemLayerBase parent = null;

		public SystemLayerCache(ComponentSystemLayerBase parent)
		{
			this.parent = parent;
			// The constructor passes false, so no file is deleted on creation.
			Reset(false);
		}

		public void Reset(bool force = false)
		{
			if (force)
			{
				try
				{
					// Uses the filename set by an earlier Reset; a deletion error is only logged
					// and the rebuild still runs.
					FileInfo f = new FileInfo(DB.PATH_DATA + filename);
					f.Delete();
				}
				catch (Exception e)
				{
					FSLogger.Error(e);
				}
			}

			// Get latest system app list
			try
			{
				filename = FILENAME;

				List<string> systemApplist = new List<string>();
				/// 's' signage
				systemApplist.Add("s/setting");
				systemApplist.Add("s/source");
				systemApplist.Add("s/digitalbutler");
				systemApplist.Add("s/search");
				systemApplist.Add("s/apps");
				systemApplist.Add("d/multiscreen");

				bool isFrame;
				FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.SETUP_IS_FRAMETV, out isFrame);
				bool isAmbient;
				FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.SETUP_IS_AMBIENT, out isAmbient);
				FSLogger.DebugC("FrameTV:%s1, Ambient:%s2", isFrame ? "T":"F", isAmbient ? "T" : "F");
				if (isAmbient)
				{
					systemApplist.Add("s/ambient");
				}
				if (isFrame)
				{
					systemApplist.Add(Component.ComponentID("s/art", "org.tizen.art-app"));
				}

				if (FSSystemProperty.IsLightHome == true)
				{
					systemApplist.Add("d/lighthome");
				}

				if (FSSystemProperty.IsPortland == true)
				{
					systemApplist.Add("s/aod");
				}

				// mled.multiview is used by all.
				systemApplist.Add("s/mled.multiview");

				systemApplist.Add("s/ads");
				/**
				 * Please keep Home at the last line!!
				 */
				systemApplist.Add("s/home");

				// The list is assigned only after it is complete, so if building throws, applist
				// keeps its previous value.
				applist = systemApplist;
			}
			catch (Exception e)
			{
				FSLogger.Exception(e);
			}

			return;
		}

	}
}
