using System.Collections.Generic;

namespace Tizen.TV.FLUX.Component
{
    public partial class Template
    {
        /// <summary>
        /// Areas that hold other areas side by side (the remote guide's, 160: "BodySkinArea" with
        /// the remote's picture "BODY" and its guide "SKIN"); each inner area is found by its own
        /// name too.
        /// </summary>
        static readonly Dictionary<string, string[]> AreaGroups = new Dictionary<string, string[]>
        {
            { "BodySkinArea", new[] { "BODY", "SKIN" } },
        };

        void AddGroupAreas(Layout group, string groupName)
        {
            if (!AreaGroups.TryGetValue(groupName, out var names))
            {
                return;
            }
            group.Type = LayoutTypes.Horizontal;
            foreach (var name in names)
            {
                var area = new Layout(LayoutTypes.Vertical) { Name = name };
                area.LayoutParam.Align = Aligns.TopCenter;
                area.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
                group.Add(area);
                areas[name] = area;
            }
        }
    }
}
