using MimeVex.STComponent.DynamicList.ViewModel;

namespace MimeVex.STComponent
{
    /// <summary>
    /// A card of a dynamic list: the list binds the item it shows (null when the card leaves).
    /// </summary>
    public interface IDynamicCard
    {
        IDynamicItemViewModel DataContext { get; set; }
    }
}
