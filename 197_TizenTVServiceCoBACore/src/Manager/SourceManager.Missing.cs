using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Mbr;
using SourceType = Tizen.TV.Service.CoBA.Common.SourceType;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public sealed partial class SourceManager
    {
        /// <summary>The CoBA source type of each source the TV service reports as current.</summary>
        internal static readonly Dictionary<Source, SourceType> SourceTypeMapTvService = new Dictionary<Source, SourceType>
        {
            { Source.AirTvService, Common.SourceType.TV },
            { Source.AirCableTvService, Common.SourceType.TV },
            { Source.ATV, Common.SourceType.ATV },
            { Source.AV, Common.SourceType.AV1 },
            { Source.AV2, Common.SourceType.AV2 },
            { Source.AV3, Common.SourceType.AV3 },
            { Source.Component, Common.SourceType.COMP1 },
            { Source.Component2, Common.SourceType.COMP2 },
            { Source.Component3, Common.SourceType.COMP3 },
            { Source.Port1HDMI, Common.SourceType.HDMI1 },
            { Source.Port2HDMI, Common.SourceType.HDMI2 },
            { Source.Port3HDMI, Common.SourceType.HDMI3 },
            { Source.Port4HDMI, Common.SourceType.HDMI4 },
            { Source.Dvi, Common.SourceType.DVI1 },
            { Source.Dvi2, Common.SourceType.DVI2 },
            { Source.Dvi3, Common.SourceType.DVI3 },
            { Source.Sv_USBIn, Common.SourceType.USB },
        };

        /// <summary>
        /// The second half of a user's source request: when the current-source event sent with the
        /// same stamp has not run yet (its stamp is still queued), it is sent again.
        /// </summary>
        private static void S_Handler_OnRetryCurrentSourceEvent(long stamp)
        {
            bool pending;
            lock (retryOnCurrentSourceEventQueue)
            {
                pending = retryOnCurrentSourceEventQueue.Contains(stamp);
            }
            FSLogger.DebugC("RetryCurrentSourceEvent [%d1] pending: %s1", stamp, s1: pending ? "T" : "F");
            if (pending)
            {
                FSEventManager.Send(OnCurrentSourceEventForMainThreadSwitching,
                    new FSEventManager.Object(GetInstance(), CurrentSourceEventType.User, null, stamp),
                    FSEventManager.Priority.High);
            }
        }

        /// <summary>
        /// The ID of the listed source of this HDMI type: the one of the current MBR activity where
        /// several share the type, else the first; null when none is listed.
        /// </summary>
        private string GetCurrentHdmiSourceID(SourceType sourceType)
        {
            SourceMbrActivityIndex activityIndex = _IsMbrSupported() ? (SourceMbrActivityIndex)Mbr.GetActivityIndex() : SourceMbrActivityIndex.Invalid;
            lock (sourceInfoLock)
            {
                var ofType = previousSourceInfoList.Where(kvp => kvp.Value.SourceType == sourceType).ToList();
                var match = ofType.FirstOrDefault(kvp => kvp.Value.MbrActivityIndex == activityIndex);
                return match.Key ?? ofType.FirstOrDefault().Key;
            }
        }
    }
}
