using System;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    /// <summary>
    /// One way of switching to a source (SourceChangeContext.cs: through the TV service, through
    /// the app that plays the device, through the set-up wizard first).
    /// </summary>
    public abstract class SourceChangeStrategy
    {
        /// <param name="sourceInfo">The source to show.</param>
        /// <param name="resourceInfo">Its name and icon.</param>
        /// <param name="prefixtitle">The title's prefix its tile shows.</param>
        public abstract void ChangeSource(SourceInfo sourceInfo, Tuple<string, string> resourceInfo, string prefixtitle);
    }
}
