// Stand-in for the UI toolkit's visual view: a view that shows named visuals (Tizen.NUI.VisualMap),
// kept by name. Nothing is drawn.
using System.Collections.Generic;
using Tizen.NUI;

namespace Tizen.NUI.BaseComponents
{
    public class VisualView : View
    {
        readonly Dictionary<string, VisualMap> visuals = new Dictionary<string, VisualMap>();

        public void AddVisual(string visualName, VisualMap visualMap) => visuals[visualName] = visualMap;

        /// <summary>Whether the view has something to show (a visual added).</summary>
        internal override bool ResourceReadyNow() => visuals.Count > 0;
    }
}
