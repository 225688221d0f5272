using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    /// <summary>
    /// The source layer's tiles: one a source of the current source list (its tile class by its
    /// type, e.g. s/source.layer.hdmi@HDMI1), in the list's order; a source whose tile id cannot
    /// be made is left out.
    /// </summary>
    public class CompSourceLayerCache : ComponentCache
    {
        private readonly CompSourceLayer layer;

        public CompSourceLayerCache(CompSourceLayer layer)
        {
            this.layer = layer;
        }

        public override bool GetItems(out string[] items)
        {
            var list = new List<string>();
            SourceManager.GetInstance().GetCurrentList(out List<string> sources);
            foreach (string sourceID in sources ?? new List<string>())
            {
                string id = CompSourceCommon.GenerateComponentID(SourceManager.GetInstance().SourceType(sourceID), sourceID);
                if (id != null && CompSourceCommon.IsValidComponentID(id))
                {
                    list.Add(id);
                }
            }
            FSLogger.InfoC($"[{layer.ID}] {string.Join(",", list)}");
            items = list.ToArray();
            return true;
        }
    }
}
