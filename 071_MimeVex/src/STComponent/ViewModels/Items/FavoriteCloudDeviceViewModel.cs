/*
 * Cloud device card for the favourites area, bound to a Favorite whose member is a Device.
 * FavoriteData must be set first: the overridden DeviceData setter ignores devices until a
 * favourite exists, and then writes each new device back into the favourite's Member before
 * updating the card.
 */
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using ZenlaLix.Enum.Things;
using System.Reactive.Linq;

namespace MimeVex.STComponent.ViewModels.Items
{
    internal class FavoriteCloudDeviceViewModel : CloudDeviceCardViewModel, IFavoriteViewModel
    {
        public override string ViewType
        {
            get
            {
                return Data.DeviceType == DeviceType.Camera ? "favorite:large" : "favorite:small";
            }
        }

        private Favorite favoriteItem;
        public Favorite FavoriteData
        {
            get => favoriteItem;
            set
            {
                if(favoriteItem != value)
                {
                    // A null value, or a favourite whose member is not a Device, is ignored and
                    // leaves the previous favourite in place.
                    if(value?.Member is Device device)
                    {
                        favoriteItem = value;
                        DeviceData = device;
                    }
                }
            }
        }

        public override Device DeviceData
        {
            set
            {
                if(FavoriteData != null)
                {
                    FavoriteData.Member = value as IFavoriteSelectable;
                    base.DeviceData = value;
                }
            }
        }

        public string FavoriteId => FavoriteData?.FavoriteId ?? string.Empty;

        public string MemberId => FavoriteData?.MemberId ?? string.Empty;

        public int AlignOrder => FavoriteData?.AlignOrder ?? 0;

        public override bool IsFavorite => true;
    }
}
