/*
 * Shows a home CCTV card bound to a LifeViewModel, titled with the localized home CCTV string. On
 * each bind and each change event it caches the model's camera count and location, sets the Lottie
 * icon resource and plays its activate segment once. When the model raises a ViewAllCameras change
 * while IsViewAllCameras is true, a ViewAllCameras instance is created with this card, the context
 * and the cached location. The loading, error and no-thumbnail elements are hidden during
 * construction, and nothing here shows them again.
 */
using System.ComponentModel;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.Applications;
using MimeVex.STComponent.DynamicList.Card;
using MimeVex.STComponent.CustomCard.Presets;
using MimeVex.STComponent.ViewModels.Items;
using MimeVex.STPage;
using SmartThingsAppResources.TextResources;
using ZenlaLix.Enum;
using ZenlaLix.Common;
using MimeVex.STComponent.DynamicList.ViewModel;
using MimeVex.Style;
using ZenlaLix.AppCoreData;
using Tizen.NUI.BaseComponents;
using MimeVex.ExtraService;
using MimeVex.Utility;

namespace MimeVex.STComponent.CustomCard
{
    internal class STHomeCCTVCard : STRoundedCard, IDynamicCard
    {
        private TizenSynchronizationContext context;
        private IDynamicItemViewModel dataContext;
        private int cameraCount;
        private Location currentLocation;

        /// <summary>
        /// Reads and writes the "deviceName" text element; the getter returns an empty string, and
        /// the setter does nothing, when that element is missing or not a TextBox.
        /// </summary>
        public string DeviceName
        {
            get => (GetElement("deviceName") as TextBox)?.Text ?? string.Empty;
            set
            {
                if (GetElement("deviceName") is TextBox textBox)
                {
                    textBox.Text = value;
                }
            }
        }

        /// <summary>
        /// Same pattern as DeviceName, applied to the "deviceStatus" element.
        /// </summary>
        public string DeviceState
        {
            get => (GetElement("deviceStatus") as TextBox)?.Text ?? string.Empty;
            set
            {
                if (GetElement("deviceStatus") is TextBox textBox)
                {
                    textBox.Text = value;
                }
            }
        }

        private ImageBox ErrorIcon => GetElement("errorIcon") as ImageBox;
        private Loading LoadingIcon => GetElement("loading") as Loading;
        private ImageBox NoThumbnail => GetElement("noThumbnail") as ImageBox;

        /// <summary>
        /// The setter reaches the "deviceAnimation" child of the "deviceIcon" element and sets its
        /// ResourceUrl only if that child is a LottieAnimationView.
        /// </summary>
        public string DeviceIconUrl
        {
            get => ((GetElement("deviceIcon").FindChildByName("deviceAnimation")) as Tizen.NUI.BaseComponents.LottieAnimationView)?.ResourceUrl ?? string.Empty;
            set
            {
                if (GetElement("deviceIcon")?.FindChildByName("deviceAnimation") is Tizen.NUI.BaseComponents.LottieAnimationView lottieImage)
                {
                    lottieImage.ResourceUrl = value;
                }
            }
        }

        private Tizen.NUI.BaseComponents.LottieAnimationView IconAnimation => GetElement("deviceIcon").FindChildByName("deviceAnimation") as Tizen.NUI.BaseComponents.LottieAnimationView;

        public IDynamicItemViewModel DataContext
        {
            get
            {
                return dataContext;
            }

            set
            {
                BindData(value);
            }
        }

        static STHomeCCTVCard()
        {
            PresetManager.RegisterPreset("C_STCard_Camera", typeof(STCameraCardPreset));
        }

        /// <summary>
        /// Uses a fixed preset and the big card size, and sets the title before hiding the three
        /// overlay elements.
        /// </summary>
        public STHomeCCTVCard(TizenSynchronizationContext context) : base("C_STCard_Camera", 2)
        {
            this.context = context;
            ThemeColor["PlaneColorInternal"].ColorPreset = "CP_GarvoTix_PlaneCard";
            UnitSize = BigCard.Size;
            Focusable = true;

            DeviceName = Resources.TV_SID_GARVOTIX_HOME_CCTV;
            FocusGained += OnFocusGainedEvent;
            HideLoading();
            HideDisconnectedIcon();
            HideNoThumbNail();
            UpdateLayout();
        }

        /// <summary>
        /// Speaks only the device name; the status text is not read.
        /// </summary>
        private void OnFocusGainedEvent(object sender, System.EventArgs e)
        {
            TtsService.Instance.Play(DeviceName ?? "");
        }

        private void HideLoading()
        {
            LoadingIcon.Hide();
            UpdateLayout();
        }

        private void HideDisconnectedIcon()
        {
            ErrorIcon.Hide();
            UpdateLayout();
        }

        private void HideNoThumbNail()
        {
            NoThumbnail.Hide();
            UpdateLayout();
        }

        /// <summary>
        /// Swaps the PropertyChanged subscription from the old model to the new one. Only a
        /// LifeViewModel triggers the data refresh and animation, so any other model type leaves
        /// the card's content unchanged.
        /// </summary>
        private void BindData(IDynamicItemViewModel newDataContext)
        {
            Logger.Start();

            if (dataContext != null)
            {
                dataContext.PropertyChanged -= OnPropertyChanged;
            }

            dataContext = newDataContext;

            if (dataContext != null)
            {
                dataContext.PropertyChanged += OnPropertyChanged;
            }

            if (newDataContext is LifeViewModel viewModel)
            {
                UpdateData(viewModel);
                PlayDeviceAnimation();
                UpdateLayout();
            }
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is LifeViewModel viewModel))
            {
                Logger.Error("Unknown binded type [" + sender.GetType().Name + "]");
                return;
            }

            // currentLocation here is still the value cached by the previous UpdateData, because
            // this event's UpdateData runs afterwards. The created instance is not stored.
            if (e.PropertyName == "ViewAllCameras" &&
                viewModel.IsViewAllCameras) { new ViewAllCameras(this, context, currentLocation, null, LaunchMode.HomeCCTV); }

            UpdateData(viewModel);
            PlayDeviceAnimation();
            UpdateLayout();
        }


        /// <summary>
        /// Caches the model's location for later ViewAllCameras launches and points the icon at the
        /// camera animation resource.
        /// </summary>
        private void UpdateData(LifeViewModel viewModel)
        {
            Logger.Start();
            cameraCount = viewModel.CameraCount;
            currentLocation = viewModel.CurrentLocation;
            DeviceIconUrl = GetDeviceAnimationPath();
        }

        /// <summary>
        /// Returns the same bundled animation path whatever the model holds.
        /// </summary>
        private string GetDeviceAnimationPath()
        {
            var path = GlobalImageResourceManager.GetImageResourcePath("ic_device_camera_security_group.json");
            Logger.Info($"downloaded icon animation path : {path}");
            return path;
        }

        /// <summary>
        /// Limits playback to the frames between the two markers, with one loop, so the segment
        /// plays once per call. It runs after UpdateData, so the resource URL is already set.
        /// </summary>
        private void PlayDeviceAnimation()
        {
            Logger.Start();
            this.IconAnimation.SetMinMaxFrameByMarker("activate:start", "activate:end");
            this.IconAnimation.LoopCount = 1;
            this.IconAnimation.Play();
        }

    }
}
