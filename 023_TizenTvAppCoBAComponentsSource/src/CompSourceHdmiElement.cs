/*
 * An HDMI tile element that refreshes its icon path before each base update, names the TV viewer
 * as the app it follows, and adds a current-source monitor after registering the base events.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    /// <summary>An HDMI input tile's element (it always follows the current source, wherever the tile is).</summary>
    internal class CompSourceHdmiElement : CompSourceElementBase
    {
        public CompSourceHdmiElement(Entity entity) : base(entity, true) { }

        public override bool Update(CurrentSourceState currentSourceState)
        {
            UpdateIconPath();

            return base.Update(currentSourceState);
        }

        public override List<string> GetInterestAPPIDs()
        {
            return new List<string>()
            {
                "org.tizen.tv-viewer"
            };
        }

        public override void RegisterEvent()
        {
            base.RegisterEvent();
            CreateCurrentSourceMonitor();
        }
    }
}
