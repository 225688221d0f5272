/*
 * Supplies the live TV row's item list by copying the component identifiers from the OnNow cache
 * into an array, and always reports success.
 */
using System.Linq;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public class CompCacheLiveTVRow : ComponentCache
    {
        OnNow cache;

        public CompCacheLiveTVRow(OnNow cache)
        {
            this.cache = cache;
        }

        public override bool GetItems(out string[] items)
        {
            items = cache.GetComponents().ToArray();
            return true;
        }
    }
}
