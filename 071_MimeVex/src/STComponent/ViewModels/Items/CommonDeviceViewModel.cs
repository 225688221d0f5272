/*
 * Base view model for cards in the dynamic item list. It exposes device fields through the
 * abstract Data object with empty-string fallbacks, fixed default colour presets and empty icon
 * values that subclasses override. It raises PropertyChanged when subclasses ask, picks the card
 * layout from the device type, and forwards camera streaming requests to the shared
 * SmartThingsViewModel, storing whatever URL a caller later assigns.
 */
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using ZenlaLix.Enum.Things;
using MimeVex.STComponent.DynamicList.ViewModel;
using MimeVex.STComponent.DynamicList.Common;

namespace MimeVex.STComponent.ViewModels.Items
{
    public abstract class CommonDeviceViewModel : IDynamicItemViewModel
    {
        private static IEnumerable<IconDecoration> emptyDecorations = Enumerable.Empty<IconDecoration>();

        public virtual ICommonDevice Data { get; }

        public virtual string DeviceId => Data?.DeviceId ?? string.Empty;

        public virtual string Name => Data?.Name ?? string.Empty;

        public virtual string StateText => Data?.StateText ?? string.Empty;

        public virtual string StateTextColorPreset => "CP_SmartThings_Info260";

        public virtual string PlaneThemeColorPreset => "CP_SmartThings_PlaneCard";

        public virtual string ActiveIconPath => string.Empty;

        public virtual string RoomName => string.Empty;

        /// <summary>
        /// The base icon is always null and assignments are discarded; subclasses with a backing
        /// device override both accessors.
        /// </summary>
        public virtual DeviceIcon Icon
        {
            get {
                return null;
            } 
            set { }
        }

        /**
         * This field indicates an icon decorations in device card
         */
        public virtual IEnumerable<IconDecoration> IconDecorations => emptyDecorations;

        public virtual bool EnableProgressAnimation => false;

        public virtual bool IsFavorite => false;

        /// <summary>
        /// Camera devices take a 2 by 2 grid cell and, in ViewType, the large layout; any other
        /// type takes 1 by 1. Unlike the text properties, these read Data without a null check, so
        /// Data must be set.
        /// </summary>
        public ItemGridSize GridSize => Data.DeviceType == DeviceType.Camera ? new ItemGridSize(2, 2) : new ItemGridSize(1, 1);

        public virtual string ViewType
        {
            get
            {
                return Data.DeviceType == DeviceType.Camera ? "device:large" : "device:small";
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #region camera streaming
        private CameraStreamingUrlInfo cameraStreamingUrl;
        public CameraStreamingUrlInfo CameraStreamingUrl
        {
            get => cameraStreamingUrl;
            set => SetCameraStreamingUrl(value);
        }

        /// <summary>
        /// Only emits a request carrying Data; this method does not set CameraStreamingUrl itself.
        /// </summary>
        public void RequestCameraStreaming()
        {
            RendaVan.STViewModel.SmartThingsViewModel.GetInstance(false).CameraStreamingUrlRequested
                   .OnNext(new RendaVan.Event.Interaction<ICommonDevice>(Data));
        }

        public override string ToString()
        {
            return $"Data:{Data}, Icon:{Icon}, ViewType:{ViewType}";
        }

        /// <summary>
        /// Notifies on every assignment, even when the same URL is set again.
        /// </summary>
        private void SetCameraStreamingUrl(CameraStreamingUrlInfo newUrl)
        {
            cameraStreamingUrl = newUrl;
            NotifyPropertyChanged(nameof(CameraStreamingUrl));
        }
        #endregion
    }
}
