using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    /// <summary>
    /// Picks the way a source is switched to (CompSourceCommon.ChangeSource): a USB storage
    /// device is opened by the app that plays its files; every other input is set on the TV
    /// service.
    /// </summary>
    public static class SourceChangeContext
    {
        public static void ChangeSource(SourceInfo sourceInfo, Tuple<string, string> resourceInfo, string prefixTitle)
        {
            SourceChangeStrategy strategy;
            if (sourceInfo.SourceType == SourceType.USBDEVICE)
            {
                strategy = new SourceChangeViaAppControl();
            }
            else
            {
                strategy = new SourceChangeViaTVService();
            }
            FSLogger.InfoC($"[{sourceInfo.SourceType}] {strategy.GetType().Name}");
            strategy.ChangeSource(sourceInfo, resourceInfo, prefixTitle);
        }
    }
}
