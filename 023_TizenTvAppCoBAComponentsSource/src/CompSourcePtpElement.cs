/*
 * Defines the Ptp source element. It declares interest in three media app IDs and creates a
 * current-source monitor after the base event registration.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    internal class CompSourcePtpElement : CompSourceElementBase
    {
        public CompSourcePtpElement(Entity entity)
            : base(entity, true)
        {

        }

        #region implement CurrentSourceMonitor
        /// <summary>
        /// A new list is built on every call.
        /// </summary>
        public override List<string> GetInterestAPPIDs()
        {
            return new List<string> { "com.quavilor.tv.mycontents", "org.tizen.mycontent-photo-player-tv", "org.tizen.mycontent-video-player-tv" };
        }

        public override void RegisterEvent()
        {
            base.RegisterEvent();
            CreateCurrentSourceMonitor();
        }
        #endregion
    }
}
