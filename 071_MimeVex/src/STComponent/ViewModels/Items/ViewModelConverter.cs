/*
 * Builds item view models from data objects and pushes newer data into existing ones. Each Convert
 * overload picks a view model type from the input's type or card type and fills it through an
 * initializer, so the view model's own setter logic runs on the first fill. Sync overloads
 * reassign data to an existing view model and let its setters decide what to announce. Inputs with
 * no matching type get an UnsupportedViewModel.
 */
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using System;
using MimeVex.STComponent.DynamicList.ViewModel;
using MimeVex.Utility;
using System.ComponentModel;
using ZenlaLix.Enum;
using RendaVan;
using MimeVex.STComponent.DynamicList.Common;

namespace MimeVex.STComponent.ViewModels.Items
{
    internal class ViewModelConverter
    {
        /// <summary>
        /// Placeholder with empty ids, a 0 by 0 grid size and no favorite state. Its FavoriteData
        /// setter discards the value, so Sync leaves it unchanged.
        /// </summary>
        class UnsupportedViewModel : IDynamicItemViewModel, IFavoriteViewModel
        {
            public string ViewType => string.Empty;
            public STComponent.DynamicList.Common.ItemGridSize GridSize => new STComponent.DynamicList.Common.ItemGridSize(0, 0);
            public string FavoriteId => string.Empty;
            public string MemberId => string.Empty;
            public bool IsFavorite => false;
            public int AlignOrder => 0;
            public Favorite FavoriteData { get => null; set { } }

            public event PropertyChangedEventHandler PropertyChanged;
        }

        /// <summary>
        /// Only device and scene favorites get real view models; any other FavoriteType falls
        /// through to the placeholder.
        /// </summary>
        public static IFavoriteViewModel Convert(Favorite favorite)
        {
            switch (favorite.FavoriteType)
            {
                case FavoriteType.Device:
                    return new FavoriteCloudDeviceViewModel
                    {
                        FavoriteData = favorite
                    };
                case FavoriteType.Scene:
                    return new FavoriteSceneViewModel
                    {
                        FavoriteData = favorite
                    };
            }

            return new UnsupportedViewModel();
        }

        /// <summary>
        /// Relies on the view model's own FavoriteData setter to compare and notify.
        /// </summary>
        public static void Sync(IFavoriteViewModel favoriteViewModel, Favorite favorite)
        {
            favoriteViewModel.FavoriteData = favorite;
        }

        /// <summary>
        /// Type tests run in the order cloud, source, IR, BT, and the first match wins. Any other
        /// ICommonDevice yields the placeholder, and so does null, because every is test fails on
        /// null.
        /// </summary>
        public static IDynamicItemViewModel Convert(ICommonDevice device)
        {
            if (device is Device cloudDeviceData)
            {
                return new CloudDeviceCardViewModel
                {
                    DeviceData = cloudDeviceData
                };
            }
            // source, ir, bt device
            else if (device is SourceDevice sourceDeviceData)
            {
                return new SourceDeviceCardViewModel
                {
                    SourceData = sourceDeviceData
                };
            }
            else if (device is IRDevice irDeviceData)
            {
                return new IRDeviceCardViewModel
                {
                    IRData = irDeviceData
                };
            }
            else if (device is BTDevice btDeviceData)
            {
                return new BTDeviceCardViewModel
                {
                    BTData = btDeviceData
                };
            }

            return new UnsupportedViewModel();
        }

        /// <summary>
        /// Assigns only when the view model and the data are the same kind. A mismatched pair, such
        /// as a source card given an IR device, is left as it was.
        /// </summary>
        public static void Sync(CommonDeviceViewModel itemViewModel, ICommonDevice device)
        {
            if (itemViewModel is CloudDeviceCardViewModel cloud)
            {
                if (device is Device cloudDeviceData)
                {
                    cloud.DeviceData = cloudDeviceData;
                    return;
                }
            }

            if (itemViewModel is SourceDeviceCardViewModel source)
            {
                if (device is SourceDevice sourceDeviceData)
                {
                    source.SourceData = sourceDeviceData;
                    return;
                }
            }

            if (itemViewModel is IRDeviceCardViewModel ir)
            {
                if (device is IRDevice irDeviceData)
                {
                    ir.IRData = irDeviceData;
                    return;
                }
            }

            if (itemViewModel is BTDeviceCardViewModel bt)
            {
                if (device is BTDevice btDeviceData)
                {
                    bt.BTData = btDeviceData;
                }
            }
        }


        /// <summary>
        /// This and the next overloads wrap the item in a new view model whose Data setter takes
        /// the first-assignment path.
        /// </summary>
        public static IDynamicItemViewModel Convert(Life item)
        {
            return new LifeItemViewModel
            {
                Data = item
            };
        }

        public static IDynamicItemViewModel Convert(Scene item)
        {
            return new SceneViewModel
            {
                Data = item
            };
        }

        public static IDynamicItemViewModel Convert(Routine item)
        {
            return new RoutineItemViewModel
            {
                Data = item
            };
        }

        /// <summary>
        /// Returns the concrete type, unlike the other overloads, so callers can reach its members
        /// directly.
        /// </summary>
        public static NoItemCardViewModel Convert(NoCardType type)
        {
            return new NoItemCardViewModel
            {
                Type = type
            };
        }

        public static IDynamicItemViewModel Convert(RecommendedCardType type)
        {
            return new RecommendedCardViewModel
            {
                Type = type
            };
        }

        /// <summary>
        /// Builds a weather summary card, resolving both image paths through
        /// GlobalImageResourceManager. Text3 is the current local time in the culture's short time
        /// pattern, so it records when the card was built rather than a time taken from the weather
        /// data.
        /// </summary>
        public static IDynamicItemViewModel Convert(UpdatedWeather weather)
        {
            return new SummaryCardViewModel
            {
                Type = SummaryCardType.Weather,
                Focusable = false,
                IconUrl = GlobalImageResourceManager.GetImageResourcePath(weather.IconPath),
                MainValue = weather.Temperature,
                Text1 = weather.Location,
                Text2 = weather.CloudCoverPhrase,
                Text3 = DateTime.Now.ToString("t"),
                ProviderIcon = GlobalImageResourceManager.GetImageResourcePath("st_card_icon_twc.png")
            };
        }

        /// <summary>
        /// Carries the two values a life camera card needs, so one Convert overload and one Sync
        /// overload can take them together.
        /// </summary>
        public struct LifeCameraViewModelInfo
        {
            public int CameraCount;
            public Location CurrentLocation;
        }

        public static IDynamicItemViewModel Convert(LifeCameraViewModelInfo info)
        {
            return new LifeViewModel
            {
                CameraCount = info.CameraCount,
                CurrentLocation = info.CurrentLocation
            };
        }

        /// <summary>
        /// Mirrors the weather Convert field by field. Text3 is recomputed on each sync, so a
        /// notice for it is raised whenever the formatted time differs from the stored text.
        /// </summary>
        public static void Sync(SummaryCardViewModel weatherViewModel, UpdatedWeather weather)
        {
            weatherViewModel.Type = SummaryCardType.Weather;
            weatherViewModel.Focusable = false;
            weatherViewModel.IconUrl = GlobalImageResourceManager.GetImageResourcePath(weather.IconPath);
            weatherViewModel.MainValue = weather.Temperature;
            weatherViewModel.Text1 = weather.Location;
            weatherViewModel.Text2 = weather.CloudCoverPhrase;
            weatherViewModel.Text3 = DateTime.Now.ToString("t");
            weatherViewModel.ProviderIcon = GlobalImageResourceManager.GetImageResourcePath("st_card_icon_twc.png");
        }

        /// <summary>
        /// Copies both values; whether a notice follows depends on LifeViewModel's setters.
        /// </summary>
        public static void Sync(LifeViewModel vm, LifeCameraViewModelInfo info)
        {
            vm.CameraCount = info.CameraCount;
            vm.CurrentLocation = info.CurrentLocation;
        }
    }
}
