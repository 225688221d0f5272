/*
 * Element for the DLNA source. Update routes through the two-argument update overload without
 * refreshing the icon path. RegisterEvent adds the current-source monitor after base registration.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    internal class CompSourceDlnaElement : CompSourceElementBase
    {
        public CompSourceDlnaElement(Entity entity) : base(entity, true) { }

        public override bool Update(CurrentSourceState currentSourceState)
        {
            return Update(currentSourceState, true); // call base.Update with not BaseView
        }

        public override List<string> GetInterestAPPIDs()
        {
            // Three media apps are of interest here, instead of the single TV viewer named by the
            // other source elements.
            return new List<string>()
            {
                "com.quavilor.tv.mycontents",
                "org.tizen.mycontent-photo-player-tv",
                "org.tizen.mycontent-video-player-tv"

            };
        }

        public override void RegisterEvent()
        {
            base.RegisterEvent();
            CreateCurrentSourceMonitor();
        }
    }
}
