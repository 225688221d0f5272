/*
 * Renders one smart-device card from a device view model and keeps it in sync with that model.
 * Assigning DataContext runs BindData, which moves the PropertyChanged subscription to the new
 * model and copies name, state, colors, action icon and room name into the preset's named
 * elements, then builds the device icon and its decorations. Later property changes update only
 * the matching field. The device icon is a single field that holds either a static ImageBox or a
 * Lottie DeviceAnimationIcon, and it is swapped inside the icon area when the icon type changes.
 * Animations stop on rebinding and on removal from the window and are replayed when the card is
 * added again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using MimeVex.STComponent.AnimationIcon;
using MimeVex.STComponent.CustomCard.Presets;
using MimeVex.STComponent.DynamicList.Card;
using MimeVex.STComponent.DynamicList.ViewModel;
using MimeVex.STComponent.ViewModels.Items;
using ZenlaLix.AppCoreData;
using STComponentUtility = MimeVex.STComponent.Utility;
using ZenlaLix.Common;
using MimeVex.Utility;
using MimeVex.ExtraService;
using static Tizen.TV.FLUX.FluxView;

using static MimeVex.Style.Card;
using Component = Tizen.TV.FLUX.Component.Component;

namespace MimeVex.STComponent.CustomCard
{
    internal class STDeviceCard : STRoundedCard, IDynamicCard
    {
        // Card Appearance
        private Component deviceIcon;

        // Card Functions
        private ProgressAnimationIcon progressIcon;

        /// <summary>
        /// The currently bound model. Its handler is removed before the field changes, so an old
        /// model no longer drives this card.
        /// </summary>
        private IDynamicItemViewModel dataContext;

        private readonly bool isFavorite;

        private TizenSynchronizationContext context;

        public string RoomName
        {
            // Each text accessor looks up its element by name on every call and falls back to an
            // empty string when the element is missing or is not a TextBox, so reads do not fail
            // on a preset without it.
            get => GetElement("roomName") is TextBox roomName ? roomName.Text : string.Empty;
            set
            {
                if (isFavorite && GetElement("roomName") is TextBox roomName)
                {
                    roomName.Text = value;
                }
            }
        }

        public string DeviceName
        {
            get => GetElement("deviceName") is TextBox deviceName ? deviceName.Text : string.Empty;
            set
            {
                if (GetElement("deviceName") is TextBox deviceName)
                {
                    deviceName.Text = value;
                }
            }
        }

        public string DeviceState
        {
            get => GetElement("deviceState") is TextBox deviceState ? deviceState.Text : string.Empty;
            set
            {
                if (GetElement("deviceState") is TextBox deviceState)
                {
                    // The assigned text goes through TextTool.UpdateStateText before display, so
                    // DeviceState can read back differently from what was assigned.
                    deviceState.Text = TextTool.UpdateStateText(value);
                }
            }
        }

        public string DeviceStateColorPreset
        {
            // Reads and writes the preset name of the state label's "TextColor" theme entry, not a
            // concrete color.
            get => (GetElement("deviceState") as TextBox)?.ThemeColor["TextColor"].ColorPreset ?? string.Empty;
            set
            {
                if (GetElement("deviceState") is TextBox deviceState)
                {
                    deviceState.ThemeColor["TextColor"].ColorPreset = value;
                }
            }
        }

        public string ActionIconUrl
        {
            get => (GetElement("1-2-1-2-1") as ImageBox)?.ResourceUrl ?? string.Empty;
            set
            {
                if (GetElement("1-2-1-2-1") is ImageBox actionIcon)
                {
                    actionIcon.ResourceUrl = value;

                    // A URL containing "st_card_disconnected" sizes the area with
                    // DisconnectedIconSize and any other URL with IconSize. Both branches relayout
                    // so the new size takes effect.
                    if (value.Contains("st_card_disconnected"))
                    {
                        ActionIconArea.UnitSize = DisconnectedIconSize;

                        this.UpdateLayout();
                    }
                    else
                    {
                        ActionIconArea.UnitSize = IconSize;

                        this.UpdateLayout();
                    }
                }
            }
        }

        private Layout DeviceIconArea => GetElement("deviceIconArea") as Layout;

        private Layout DeviceIconDecorationArea => GetElement("deviceIconDecorationArea") as Layout;

        private Layout ActionIconArea => GetElement("actionIconArea") as Layout;

        public IDynamicItemViewModel DataContext
        {
            get => dataContext;

            // Setting always goes through BindData, so every assignment rebinds and refreshes the
            // whole card, even when the same model is assigned again.
            set => BindData(value);
        }

        /// <summary>
        /// Registers the preset before the first instance is built, because the constructor passes
        /// the same "C_STCard_Device" name to the base class and every GetElement lookup depends on
        /// that preset's element names.
        /// </summary>
        static STDeviceCard()
        {
            PresetManager.RegisterPreset("C_STCard_Device", typeof(STDeviceCardPreset));
        }

        public STDeviceCard(TizenSynchronizationContext context) : base("C_STCard_Device", 2)
        {
            this.context = context;

            ThemeColor["PlaneColorInternal"].ColorPreset = "CP_GarvoTix_PlaneCard";

            UnitSize = MimeVex.Style.NormalCard.Size;

            Focusable = true;
            FocusGained += OnFocusGained;

            // Removal stops the progress and Lottie animations. The AddedToWindow handler below
            // restarts the icon animation from the current model's data, since nothing else
            // resumes it.
            RemovedFromWindow += (sender, e) => StopAnimations();

            AddedToWindow += (sender, e) =>
            {
                if (DataContext is CommonDeviceViewModel vm)
                {
                    PlayIconAnimation(vm.Data);
                }
            };

            this.UpdateLayout();
        }

        private bool disposedValue;
        /// <summary>
        /// Cleanup runs once, guarded by disposedValue. On explicit disposal the card detaches from
        /// the model, so later PropertyChanged events do not reach a disposed card, and it disposes
        /// the current device icon. base.Dispose is still called on every call.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            if (!disposedValue)
            {
                if (type == DisposeTypes.Explicit)
                {
                    if (dataContext != null)
                    {
                        dataContext.PropertyChanged -= OnPropertyChanged;
                    }

                    deviceIcon?.Dispose();
                    deviceIcon = null;
                }

                disposedValue = true;
            }

            base.Dispose(type);
        }

        /// <summary>
        /// The old model's animations are stopped and its handler removed before the field changes.
        /// A null context, or one that is not a CommonDeviceViewModel, still becomes DataContext
        /// but leaves the displayed values as they were, and only the layout is refreshed.
        /// </summary>
        private void BindData(IDynamicItemViewModel newDataContext)
        {
            ZenlaLix.Common.Logger.Start();

            if (dataContext != null)
            {
                StopAnimations();
                dataContext.PropertyChanged -= OnPropertyChanged;
            }

            dataContext = newDataContext;

            if (dataContext != null)
            {
                dataContext.PropertyChanged += OnPropertyChanged;
            }

            if (newDataContext is CommonDeviceViewModel viewModel)
            {
                ZenlaLix.Common.Logger.Info($"Data binded. Data : [{viewModel.Data}]");

                DeviceName = viewModel.Name;
                DeviceState = viewModel.StateText;
                DeviceStateColorPreset = viewModel.StateTextColorPreset;
                ThemeColor["PlaneColorInternal"].ColorPreset = viewModel.PlaneThemeColorPreset;
                ActionIconUrl = viewModel.ActiveIconPath;
                RoomName = viewModel.RoomName;

                // The icon is built before PlayIconAnimation, which needs a DeviceAnimationIcon
                // created here for a Lottie icon to have something to play.
                MakeNewIcon(viewModel.Icon);
                MakeDecorations(viewModel.IconDecorations);
                PlayIconAnimation(viewModel.Data);
            }

            this.UpdateLayout();
        }

        /// <summary>
        /// Handles one changed property, then always replays the icon animation and relayouts,
        /// whatever property changed. A sender that is not a CommonDeviceViewModel is logged and
        /// ignored.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ZenlaLix.Common.Logger.Start();
            var newDataContext = sender as CommonDeviceViewModel;
            if (newDataContext == null)
            {
                ZenlaLix.Common.Logger.Error($"Unknown binded type [{sender.GetType().Name}]");
                return;
            }

            ZenlaLix.Common.Logger.Info($"Changed data : {newDataContext.Data}");
            ZenlaLix.Common.Logger.Debug($"Property Changed Name : {e.PropertyName}");

            switch (e.PropertyName)
            {
                case "Name":
                    DeviceName = newDataContext.Name;
                    break;
                case "StateText":
                    // An empty state text is skipped, so the label keeps its previous text instead
                    // of going blank.
                    if (newDataContext.StateText.IsNullOrEmpty())
                    {
                        ZenlaLix.Common.Logger.Info("State text is null or empty.");
                        break;
                    }
                    DeviceState = TextTool.UpdateStateText(newDataContext.StateText);
                    break;
                case "StateTextColorPreset":
                    DeviceStateColorPreset = newDataContext.StateTextColorPreset;
                    break;
                case "PlaneThemeColorPreset":
                    ThemeColor["PlaneColorInternal"].ColorPreset = newDataContext.PlaneThemeColorPreset;
                    break;
                case "ActiveIconPath":
                    ActionIconUrl = newDataContext.ActiveIconPath;
                    break;
                case "RoomName":
                    RoomName = newDataContext.RoomName;
                    break;
                case "Icon":
                    MakeNewIcon(newDataContext.Icon);
                    break;
                case "IconDecorations":
                    MakeDecorations(newDataContext.IconDecorations);
                    break;
            }

            // For a SourceDevice this rebuilds the icon through MakeNewIcon on every property
            // change. For a Device it restarts the Lottie animation with the current status
            // values.
            PlayIconAnimation(newDataContext.Data);

            this.UpdateLayout();
        }

        /// <summary>
        /// Keeps one icon component in DeviceIconArea and reuses it when its kind already matches.
        /// An empty path from STModelHelper.GetIconPath shows the default image. A PNG icon needs
        /// an ImageBox and an IspLottie icon needs a DeviceAnimationIcon; a component of the wrong
        /// kind is removed from the area and disposed before the replacement is added. Other icon
        /// types leave the current icon unchanged.
        /// </summary>
        private void MakeNewIcon(DeviceIcon iconInfo = null)
        {
            ZenlaLix.Common.Logger.Start();

            var iconPath = STComponentUtility.STModelHelper.GetIconPath(iconInfo);
            if (iconPath.IsNullOrEmpty())
            {
                //Default Unknown Icon
                var defaultIconPath = GlobalImageResourceManager.GetDefaultIconPath();

                if (deviceIcon is ImageBox imageIcon)
                {
                    imageIcon.ResourceUrl = defaultIconPath;
                }
                else
                {
                    DeviceIconArea.Remove(deviceIcon);
                    deviceIcon?.Dispose();

                    deviceIcon = MakeNewImageIcon(defaultIconPath);
                    DeviceIconArea.Add(deviceIcon);
                }
            }
            else
            {
                if (iconInfo.Icons.IconType == ZenlaLix.Enum.IconType.PNG)
                {
                    if (deviceIcon is ImageBox)
                    {
                        // The URL is reassigned only when it differs, so rebinding with the same
                        // PNG does not reload the image.
                        if ((deviceIcon as ImageBox).ResourceUrl != iconPath)
                        {
                            (deviceIcon as ImageBox).ResourceUrl = iconPath;
                        }
                        else
                        {
                            ZenlaLix.Common.Logger.Info($"Already icon image box is created. icon path : {iconPath}");
                        }
                    }
                    else
                    {
                        DeviceIconArea.Remove(deviceIcon);
                        deviceIcon?.Dispose();

                        deviceIcon = MakeNewImageIcon(iconPath);
                        DeviceIconArea.Add(deviceIcon);
                    }
                }
                //occation that replace other component to other Icon component
                else if (iconInfo.Icons.IconType == ZenlaLix.Enum.IconType.IspLottie)
                {
                    // An ImageBox is discarded here, and the resulting null field leads to a new
                    // DeviceAnimationIcon being created below. An existing animation icon only
                    // receives the new URL.
                    if (deviceIcon is ImageBox)
                    {
                        DeviceIconArea.Remove(deviceIcon);
                        deviceIcon?.Dispose();

                        deviceIcon = null;
                    }
                    else if (deviceIcon is DeviceAnimationIcon deviceIconLottie)
                    {
                        deviceIconLottie.IconUrl = iconPath;
                    }


                    if (deviceIcon == null && !iconPath.IsNullOrEmpty())
                    {
                        deviceIcon?.Dispose();

                        deviceIcon = MakeNewLottieIcon(iconPath);

                        DeviceIconArea.Add(deviceIcon);
                    }
                }
            }

            this.UpdateLayout();
        }

        /// <summary>
        /// Clears every child by repeatedly removing index 0, then adds one aligned container per
        /// decoration, each holding an ImageBox with that decoration's size and path. Nothing
        /// happens when the preset has no "deviceIconDecorationArea", and an empty sequence leaves
        /// the area empty.
        /// </summary>
        private void MakeDecorations(IEnumerable<IconDecoration> decorations)
        {
            if (DeviceIconDecorationArea != null)
            {
                while (DeviceIconDecorationArea.ChildCount > 0)
                {
                    DeviceIconDecorationArea.Remove(DeviceIconDecorationArea.GetChildAt(0));
                }

                foreach (var decoration in decorations)
                {
                    var container = new Layout
                    {
                        LayoutParam = { Align = decoration.Aligns }
                    };
                    container.Add(new ImageBox
                    {
                        UnitSizeWidth = decoration.UnitSizeWidth,
                        UnitSizeHeight = decoration.UnitSizeHeight,
                        ResourceUrl = decoration.Path
                    });
                    DeviceIconDecorationArea.Add(container);
                }

                DeviceIconDecorationArea.UpdateLayout();
            }
        }

        /// <summary>
        /// Built at IconSize, the same as MakeNewImageIcon, so switching between image and Lottie
        /// icons keeps the icon's footprint. The loop count is one.
        /// </summary>
        private DeviceAnimationIcon MakeNewLottieIcon(string iconPath)
        {
            ZenlaLix.Common.Logger.Start();
            DeviceAnimationIcon ret = new DeviceAnimationIcon
            {
                UnitSize = IconSize,
                IconUrl = iconPath,
                LiteAnimationOff = false,
                LoopCount = 1,
                BorderColor = Color.Blue,
                BorderWidth = 0
            };
            ZenlaLix.Common.Logger.Info($"File Name [{ret.JsonFilePath}]");

            return ret;
        }

        private ImageBox MakeNewImageIcon(string iconPath)
        {
            ZenlaLix.Common.Logger.Start();
            ImageBox ret = new ImageBox
            {
                UnitSize = IconSize,
                ResourceUrl = iconPath,
                BorderColor = Color.Blue,
                BorderWidth = 0
            };
            ZenlaLix.Common.Logger.Info($"File Name [{ret.ResourceUrl}]");

            return ret;
        }

        /// <summary>
        /// Only the "progress" marker has an effect; any other marker is only logged.
        /// </summary>
        public void PlayActionAnimation(string marker)
        {
            ZenlaLix.Common.Logger.Start();

            if (marker == "progress")
            {
                PlayProgressAnimation();
            }

            ZenlaLix.Common.Logger.End();
        }

        /// <summary>
        /// Both calls are null-tolerant, since no progress icon may exist yet and the device icon
        /// may be an ImageBox or absent.
        /// </summary>
        private void StopAnimations()
        {
            progressIcon?.StopAnimation();
            (deviceIcon as DeviceAnimationIcon)?.StopAnimation();
        }

        /// <summary>
        /// Plays only when the bound model is a CommonDeviceViewModel with EnableProgressAnimation
        /// set. The progress icon is created on first use, added to the action icon area and reused
        /// by later calls.
        /// </summary>
        private void PlayProgressAnimation()
        {
            ZenlaLix.Common.Logger.Start();

            if (!(DataContext is CommonDeviceViewModel vm) || vm.EnableProgressAnimation == false)
            {
                ZenlaLix.Common.Logger.Error($"unable to play progress animation");
                return;
            }

            if (progressIcon == null)
            {
                progressIcon = new ProgressAnimationIcon
                {
                    UnitSize = IconSize
                };

                ActionIconArea.Add(progressIcon);
            }

            progressIcon.PlayAnimation();
        }

        /// <summary>
        /// Device data drives the Lottie icon with its cloud status, active state and running
        /// state, and has no effect while the icon is an ImageBox. SourceDevice data rebuilds the
        /// icon from its IconInfo instead. Other ICommonDevice types are ignored.
        /// </summary>
        private void PlayIconAnimation(ICommonDevice common)
        {
            switch (common)
            {
                case Device device:
                    {
                        (deviceIcon as DeviceAnimationIcon)?.PlayAnimation(device.CloudDeviceStatus, device.ActiveState, device.RunningState);
                    }
                    break;
                case SourceDevice sourceDevice:
                    {
                        MakeNewIcon(sourceDevice.IconInfo);
                    }
                    break;
            }
        }

        /// <summary>
        /// Raises the focused card's layout to the top and speaks the device name, then its state
        /// text, separated by two spaces.
        /// </summary>
        private void OnFocusGained(object sender, EventArgs e)
        {
            ZenlaLix.Common.Logger.Start();
            RaiseComponentLayoutToTop();

            TtsService.Instance.Play($"{DeviceName}  {DeviceState}");

            ZenlaLix.Common.Logger.End();
        }
    }
}
