/*
 * Carries the outcome of a server sync: the member type, the sync kind, one flag per changed area,
 * and the home screen rows with their config version. MemberType starts as an empty string, while
 * the row list and the version start as null until assigned.
 */
using System.Collections.Generic;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class FrameContentDataSyncResult
    {
        public string MemberType { get; set; } = string.Empty;
        public ServerSyncType SyncType { get; set; }

        public bool ChangedLanguage { get; set; }
        public bool ChangedAutoFreetrialMessage { get; set; }
        public bool ChangedMediatorInfo { get; set; }
        public bool ChangedHomeConfig { get; set; }
        public bool ChangedDynamicThumbnail { get; set; }
        public bool ChangedHomeOnlyAmbient { get; set; }

        public List<HomeRow> HomescreenConfigInfo { get; set; }

        public string HomesConfigVersion { get; set; }

        public override string ToString()
        {
            // The log line prints four of the six flags; ChangedAutoFreetrialMessage and
            // ChangedHomeOnlyAmbient are not included.
            return string.Format("[{0}][{1}][{2}]" + "Home({3}),Dynamic({4}),Mediator({5})", SyncType, MemberType, ChangedLanguage, ChangedHomeConfig, ChangedDynamicThumbnail, ChangedMediatorInfo);
        }
    }
}
