/*
 * Component cache that always reports success with exactly one child id, "d/multiscreen@launcher".
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompMultiScreenLauncherCache : ComponentCache
    {
        public override bool GetItems(out string[] items)
        {
            FSLogger.DebugC("CSFS");
            items = new string[] { "d/multiscreen@launcher" };
            return true;
        }
    }
}
