using MimeVex.STComponent.DynamicList;
using Tizen.TV.FLUX.Component;

namespace MimeVex.STComponent.DynamicList.Common
{
    /// <summary>Finds the card that takes the focus next from the focused card of a dynamic list.</summary>
    public interface IDynamicListNearestCardAlgorithm
    {
        ComponentBase FindNextFocus(DynamicListView dynamicList, CardIndex focusedIndex);
    }
}
