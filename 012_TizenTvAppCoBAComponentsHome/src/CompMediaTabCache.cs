using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    /// <summary>
    /// Child list of the media tab: its launcher row.
    /// </summary>
    public class CompMediaTabCache : ComponentCache
    {
        public override bool GetItems(out string[] items)
        {
            items = new string[] { CompLauncher.CLASS_ID };
            return true;
        }
    }
}
