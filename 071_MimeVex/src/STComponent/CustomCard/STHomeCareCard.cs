/*
 * Shows a card listing home care devices from a bound LifeItemViewModel, one vertical column per
 * entry in HomeCareDeviceList with an image, a name and a description. Each bind or change event
 * clears the content container and the spoken text, then rebuilds a column for every device in
 * list order. Names and descriptions are appended to fullContentText as the columns are built. The
 * focus handler reads that text after the service name and info text.
 */
using System;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.Applications;
using MimeVex.STComponent.DynamicList.Card;
using MimeVex.STComponent.CustomCard.Presets;
using MimeVex.STComponent.ViewModels.Items;
using System.ComponentModel;
using System.Collections.Generic;
using MimeVex.STComponent.DynamicList.ViewModel;
using Tizen.NUI;
using ZenlaLix.Common;
using MimeVex.Style;
using MimeVex.ExtraService;
using Layout = Tizen.TV.FLUX.Component.Layout;

namespace MimeVex.STComponent.CustomCard
{
    internal class STHomeCareCard : STRoundedCard, IDynamicCard
    {
        private TizenSynchronizationContext context;
        private IDynamicItemViewModel dataContext;
        /// <summary>
        /// Spoken summary of all device columns. It is reset to empty in UpdateComponents before
        /// rebuilding; without the reset, text from earlier builds would keep accumulating.
        /// </summary>
        private string fullContentText = string.Empty;

        static STHomeCareCard()
        {
            PresetManager.RegisterPreset("C_STCard_Life", typeof(STLifeBasicCardPreset));
        }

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



        private Layout ContentLayout => GetElement("1-2-3") as Layout;
        private Layout Layout => GetElement("1-2") as Layout;
        private TextBox ServiceName => GetElement("1-2-1") as TextBox;
        private TextBox InfoText => GetElement("1-2-2") as TextBox;

        public STHomeCareCard(TizenSynchronizationContext context, string preset = "C_STCard_Life") : base(preset, 2)
        {
            this.context = context;
            ThemeColor["PlaneColorInternal"].ColorPreset = "CP_GarvoTix_PlaneCard";
            UnitSize = NormalCard.Size;

            Focusable = true;
            FocusGained += OnFocusGained;

            // Padding on the content container is set once here, before it is attached. Rebuilding
            // only removes its children, so the padding persists across rebuilds.
            ContentLayout.LayoutParam.Padding.Top = 4;
            ContentLayout.LayoutParam.Padding.Bottom = 4;
            ContentLayout.LayoutParam.Padding.Left = 2;
            ContentLayout.LayoutParam.Padding.Right = 2;

            Layout.Add(ContentLayout);

            UpdateLayout();
        }

        private void ResetHomeCareDevicesLayout()
        {
            while (ContentLayout.Children.Count > 0)
            {
                ContentLayout.Remove(ContentLayout.Children[0]);
            }
        }

        /// <summary>
        /// Adds one column to ContentLayout and is called once per device, so the container ends up
        /// with as many columns as the list has entries. When DeviceUrl or DeviceName is null or
        /// empty, the MoreInfo counterpart is used instead. For example, an entry with an empty
        /// DeviceName and MoreInfoName "Guide" shows "Guide".
        /// </summary>
        private void MakeHomeCareDevices(HomeCareDeviceData device)
        {
            var homeCareDeviceLayout = new Layout(LayoutTypes.Vertical)
            {
                UnitSize = ServiceCard.Layout_HomeCareDevice,
                LayoutParam = new FluxLayoutParam()
                {
                    ItemGap = 0,
                    Align = Aligns.Center
                }
            };

            ImageBox imgBox = new ImageBox
            {
                UnitSize = ServiceCard.ImageBox_HomeCareDevice,
                ScaleType = ImageBox.ScaleTypes.FitInside,
                ResourceUrl = (device.DeviceUrl.IsNullOrEmpty()) ? device.MoreInfoUrl : device.DeviceUrl
            };

            var textBoxDeviceName = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = ServiceCard.TextBox_Big,
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
                OverflowOption = 1,
                PointSize = Constant.T24,
                TextWeight = "QuavilorOneUI_600",
                Text = (device.DeviceName.IsNullOrEmpty()) ? device.MoreInfoName : device.DeviceName
            };
            textBoxDeviceName.ThemeColor["TextColor"].ColorPreset = "CP_GarvoTix_Info2100";

            // Appended directly with no separator. A name "Washer" followed by the description
            // "Running" adds "WasherRunning", and the next device's name follows right after it.
            fullContentText += textBoxDeviceName.Text;

            var textBoxDeviceDescription = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = ServiceCard.TextBox_Small,
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
                OverflowOption = 1,
                PointSize = Constant.T24,
                TextWeight = "QuavilorOneUI_600",
                Text = device.MoreInfoDescription
            };
            textBoxDeviceDescription.ThemeColor["TextColor"].ColorPreset = "CP_GarvoTix_Info2100";

            fullContentText += textBoxDeviceDescription.Text;

            ContentLayout.Add(homeCareDeviceLayout);
            
            homeCareDeviceLayout.Add(imgBox);
            homeCareDeviceLayout.Add(textBoxDeviceName);
            homeCareDeviceLayout.Add(textBoxDeviceDescription);

            UpdateLayout();
        }
    
        /// <summary>
        /// Raises the sender and speaks the service name, info text and accumulated device text,
        /// separated by single spaces. With an empty device list, only the first two are read.
        /// </summary>
        private void OnFocusGained(object sender, EventArgs e)
        {
            var serviceCard = sender as STRoundedCard;
            serviceCard?.RaiseToTop();
            TtsService.Instance.Play(ServiceName.Text + " " + InfoText.Text + " " + fullContentText);
        }

        /// <summary>
        /// The old model is unsubscribed before the new one is subscribed, so only the current
        /// model can trigger rebuilds. A null model leaves the last displayed content unchanged.
        /// </summary>
        private void BindData(IDynamicItemViewModel newDataContext)
        {
            Logger.Info("BindData is called.");

            if (dataContext != null)
            {
                dataContext.PropertyChanged -= OnPropertyChanged;
            }

            dataContext = newDataContext;

            if (dataContext != null)
            {
                dataContext.PropertyChanged += OnPropertyChanged;
            }

            UpdateComponents(newDataContext);
        }

        /// <summary>
        /// Any property name triggers a full rebuild; senders that are not a LifeItemViewModel are
        /// logged and skipped.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is LifeItemViewModel eventInfo))
            {
                Logger.Info("Unknown binded type [" + sender.GetType().Name + "]");
                return;
            }
            UpdateComponents(eventInfo);
            UpdateLayout();
        }

        /// <summary>
        /// Clearing both the spoken text and the container before the loop keeps columns and speech
        /// matched to the current list. An empty list leaves no columns and an empty summary.
        /// </summary>
        private void UpdateComponents(IDynamicItemViewModel newDataContext)
        {
            if (newDataContext is LifeItemViewModel basicData)
            {
                ServiceName.Text = basicData.ServiceName;
                InfoText.Text = basicData.InfoText;
                List<HomeCareDeviceData> deviceList = basicData.HomeCareDeviceList;
                fullContentText = string.Empty;
                ResetHomeCareDevicesLayout();
                for (int i = 0; i < deviceList.Count; i++)
                {
                    MakeHomeCareDevices(deviceList[i]);
                }
                UpdateLayout();
            }
        }
    }
}
