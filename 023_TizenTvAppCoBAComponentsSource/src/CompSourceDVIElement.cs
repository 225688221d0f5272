/*
 * Element attached to CompSourceDVI. Update refreshes the icon path and then returns the base
 * update's result. RegisterEvent adds the current-source monitor after base registration. The TV
 * viewer is the only app of interest.
 */
using Tizen.Applications;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    internal class CompSourceDVIElement : CompSourceElementBase
    {
        public CompSourceDVIElement(Entity entity) : base(entity, true) { }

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
