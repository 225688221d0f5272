/*
 * Defines the sdi source element. Update refreshes the icon path before deferring to the base
 * update, and event registration adds a current-source monitor after the base registration.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    internal class CompSourceSDIElement : CompSourceElementBase
    {
        public CompSourceSDIElement(Entity entity)
            : base(entity, true)
        {

        }
        public override bool Update(CurrentSourceState currentSourceState)
        {
            UpdateIconPath();

            return base.Update(currentSourceState);
        }

        #region implement CurrentSourceMonitor
        /// <summary>
        /// Returns a new one-item list with the viewer app ID.
        /// </summary>
        public override List<string> GetInterestAPPIDs()
        {
            return new List<string> { "org.tizen.tv-viewer" };
        }

        public override void RegisterEvent()
        {
            base.RegisterEvent();
            CreateCurrentSourceMonitor();
        }
        #endregion
    }
}
