/*
 * Holds the state of the large life card: a camera count, the current location and a flag for
 * showing all cameras. Each of these raises PropertyChanged only when the new value differs from
 * the stored one. Its view type and 2 by 1 grid size are fixed.
 */
using Newtonsoft.Json.Linq;
using MimeVex.STComponent.DynamicList.Common;
using MimeVex.STComponent.DynamicList.ViewModel;
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using System.ComponentModel;

namespace MimeVex.STComponent.ViewModels.Items
{
    class LifeViewModel : IDynamicItemViewModel, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private int cameraCount = 0;
        public string ViewType => "life:large";

        public ItemGridSize GridSize => new ItemGridSize(2, 1);
        /// <summary>
        /// AlignOrder is a plain auto-property and raises no change notification.
        /// </summary>
        public int AlignOrder { get; set; }

        
        public int CameraCount
        {
            get
            {
                return this.cameraCount;
            }
            set
            {
                // Assigning the same count again raises nothing, which avoids redundant refreshes
                // of bound views.
                if (this.cameraCount != value)
                {
                    this.cameraCount = value;
                    this.OnPropertyChanged("CameraCount");
                }
            }

        }

        private Location currentLocation;
        public Location CurrentLocation
        {
            get
            {
                return this.currentLocation;
            }
            set
            {
                if (this.currentLocation != value)
                {
                    this.currentLocation = value;
                    this.OnPropertyChanged("CurrentLocation");
                }
            }

        }

        private bool isViewAllCameras;
        public bool IsViewAllCameras
        {
            get {
                return this.isViewAllCameras;
            }
            set
            {
                if (this.isViewAllCameras != value)
                {
                    this.isViewAllCameras = value;
                    this.OnPropertyChanged("ViewAllCameras");
                }
            }
        }

        /// <summary>
        /// This is the shared helper for the three setters; it does nothing while no handler is
        /// attached.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
