/*
 * Scene counterpart of the favourite device card: it binds a Favorite whose member is a Scene and
 * reports the favourite scene view type.
 */
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using System.Reactive.Linq;

namespace MimeVex.STComponent.ViewModels.Items
{
    internal class FavoriteSceneViewModel : SceneViewModel, IFavoriteViewModel
    {
        public override string ViewType
        {
            get
            {
                return "favorite:scene";
            }
        }

        private Favorite favoriteItem;
        public Favorite FavoriteData
        {
            get => favoriteItem;
            set
            {
                if (favoriteItem != value)
                {
                    // Only a Scene member is accepted; favoriteItem is stored before Data is
                    // assigned because the Data setter discards values while FavoriteData is null.
                    if (value?.Member is Scene scene)
                    {
                        favoriteItem = value;
                        Data = scene;
                    }
                }
            }
        }

        public override Scene Data
        {
            set
            {
                // Writes the scene back into the favourite's Member so both stay in step; without
                // a favourite the assignment is dropped.
                if (FavoriteData != null)
                {
                    FavoriteData.Member = value as IFavoriteSelectable;
                    base.Data = value;
                }
            }
        }

        public string FavoriteId => FavoriteData?.FavoriteId ?? string.Empty;

        public int AlignOrder => FavoriteData?.AlignOrder ?? 0;

        public string MemberId => FavoriteData?.MemberId ?? string.Empty;

        public override bool IsFavorite => true;
    }
}
