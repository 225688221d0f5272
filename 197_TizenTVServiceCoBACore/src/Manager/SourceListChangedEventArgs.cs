/*
 * Plain payload classes for source events: the full source list, key lists for added, removed and
 * modified entries, and a string-to-string MBR change map.
 */
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public class SourceListChangedEventArgs
    {
        public Dictionary<string, SourceInfo> sourceInfoList;
        public List<string> addedList;
        public List<string> removedList;
        public List<string> modifiedList;
        public Dictionary<string, string> mbrChangedList;
    }

    public class CurrentSourceEventArgs
    {
        public string sourceID;
        public string sourceServiceType;
    }
}
