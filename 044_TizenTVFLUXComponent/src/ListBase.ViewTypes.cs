using System.Runtime.CompilerServices;

namespace Tizen.TV.FLUX.Component
{
    public partial class ListBase
    {
        /// <summary>The kind (GetItemViewType) each item view was made for.</summary>
        readonly ConditionalWeakTable<Component, string> viewTypes = new ConditionalWeakTable<Component, string>();
    }
}
