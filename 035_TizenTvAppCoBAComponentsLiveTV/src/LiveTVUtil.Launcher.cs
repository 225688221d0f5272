using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;
using MobileBFF = Tizen.Tv.App.CoBA.Components.MobileBFF;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    /// <summary>
    /// The live-TV launcher tile's (CompLiveTVElement) helpers: its source's text and source
    /// manager id (the MobileBFF component's, 014, which keeps the same live-TV parameters), the
    /// TV's digital country code and, for a Korean TV, how many antennas have channels.
    /// </summary>
    public static partial class LiveTVUtil
    {
        private static readonly List<Action<int>> antennaCountListeners = new List<Action<int>>();
        private static AntennaCountWatcher antennaCountWatcher = null;

        /// <summary>The source's launcher text (forLauncher: the launcher tile's, the one text the tile asks for).</summary>
        public static string GetSourceText(ParamSource source, int hdmiPort, int mbrIndex, bool forLauncher)
        {
            return MobileBFF.LiveTVUtil.GetLauncherText(source, hdmiPort, mbrIndex);
        }

        public static string GetSourceIDForSourceManager(ParamSource source, int hdmiPort = 0, int mbrIndex = -1)
        {
            return MobileBFF.LiveTVUtil.GetSourceIDForSourceManager(source, hdmiPort, mbrIndex);
        }

        /// <summary>The TV's digital country code (the setting db/system/country; 2 is Korea).</summary>
        public static int GetDigitalCountryCode()
        {
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.Country, out int code);
            return code;
        }

        /// <summary>
        /// How many antennas (air, cable) the TV has channels on in its service mode. onChanged is
        /// called on the main loop with the new count each time a change of the channel list
        /// changes it.
        /// </summary>
        public static int GetAntennaCountForKOR(Action<int> onChanged)
        {
            lock (antennaCountListeners)
            {
                if (onChanged != null && !antennaCountListeners.Contains(onChanged))
                {
                    antennaCountListeners.Add(onChanged);
                }
                if (antennaCountWatcher == null)
                {
                    antennaCountWatcher = new AntennaCountWatcher { Count = CountAntennas() };
                    Singleton<TVServiceManager>.GetInstance().RegisterServiceListChangedHandler(antennaCountWatcher);
                }
                return antennaCountWatcher.Count;
            }
        }

        private static int CountAntennas()
        {
            var tvService = Singleton<TVServiceManager>.GetInstance();
            ServiceMode serviceMode = tvService.GetServiceMode();
            int count = 0;
            foreach (AntennaMode antennaMode in new[] { AntennaMode.Air, AntennaMode.Cable })
            {
                if (tvService.GetServiceCount(antennaMode, serviceMode) > 0)
                {
                    count++;
                }
            }
            return count;
        }

        private class AntennaCountWatcher : IServiceListChangedListener
        {
            public int Count;

            public void OnServiceListChanged(ServiceListChangedEventArgs args)
            {
                int count = CountAntennas();
                Action<int>[] listeners;
                lock (antennaCountListeners)
                {
                    if (count == Count)
                    {
                        return;
                    }
                    Count = count;
                    listeners = antennaCountListeners.ToArray();
                }
                FSLogger.InfoC("antenna count: %d1", count);
                FSEventManager.Send(o =>
                {
                    foreach (var listener in listeners)
                    {
                        listener(count);
                    }
                }, new FSEventManager.Object(null));
            }
        }
    }
}
