using MimeVex.STComponent.DynamicList.ViewModel;
using ZenlaLix.AppCoreData;

namespace MimeVex.STComponent.ViewModels.Items
{
    /// <summary>An item of the Favorites tab: the favorite it shows and its place in the order.</summary>
    public interface IFavoriteViewModel : IDynamicItemViewModel
    {
        string FavoriteId { get; }

        string MemberId { get; }

        bool IsFavorite { get; }

        int AlignOrder { get; }

        Favorite FavoriteData { get; set; }
    }
}
