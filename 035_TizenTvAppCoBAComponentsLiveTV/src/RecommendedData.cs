using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    /// <summary>
    /// The tiles of one recommended section of the preview DB (the section's children, in their
    /// order), as the component ids of the layer's recommended PIG tiles.
    /// </summary>
    public class RecommendedData
    {
        public const string TILE_CLASS_ID = "s/livetv.recommended_pig";

        private readonly string sectionID;
        private List<string> tileIDs = new List<string>();

        public RecommendedData(string sectionID)
        {
            this.sectionID = sectionID;
        }

        public string SectionID => sectionID;

        /// <summary>Reads the section again; true when its tiles changed.</summary>
        public bool Update()
        {
            var childs = new List<string>(new PreviewManager().Childs(sectionID) ?? new string[0]);
            FSLogger.DebugC("[%s1] tiles: %s2", s1: sectionID, s2: string.Join(",", childs));
            lock (this)
            {
                bool changed = string.Join(",", childs) != string.Join(",", tileIDs);
                tileIDs = childs;
                return changed;
            }
        }

        /// <summary>The section's title from its preview record (null when it has none).</summary>
        public string Title()
        {
            return LiveTVUtil.GetJsonValue(new PreviewManager().Data(sectionID), "title");
        }

        public string[] GetComponentIDList()
        {
            lock (this)
            {
                var ids = new List<string>();
                foreach (var tileID in tileIDs)
                {
                    ids.Add(Component.ComponentID(TILE_CLASS_ID, tileID));
                }
                return ids.ToArray();
            }
        }
    }
}
