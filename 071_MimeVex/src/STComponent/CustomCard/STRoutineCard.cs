/*
 * Shows one routine as a card with its name, a row of condition icons and an on/off switch image,
 * and speaks the name when focused. A RoutineItemViewModel supplied through DataContext is copied
 * into the preset's elements, which are looked up by element id. The card subscribes to the view
 * model's PropertyChanged to refresh only the parts a named property affects. The condition row
 * fits at most seven icon slots, replacing overflow with "more" icons around a fixed if-then icon.
 * ForceDisable dims the card and sets IsDimmed, which the base key handler checks to swallow key
 * input.
 */
using System;
using System.ComponentModel;
using System.Linq;
using MimeVex.ExtraService;
using MimeVex.STComponent.AnimationIcon;
using MimeVex.STComponent.CustomCard.Presets;
using MimeVex.STComponent.DynamicList.Card;
using MimeVex.STComponent.DynamicList.ViewModel;
using MimeVex.STComponent.ViewModels.Items;
using MimeVex.Utility;
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace MimeVex.STComponent.CustomCard
{
    /// <summary>
    /// Rouintine card.
    /// </summary>
    /// <since_tizen> 6 </since_tizen>
    internal class STRoutineCard : STRoundedCard, IDynamicCard
    {
        /// <summary>
        /// Copied from the bound RoutineItemViewModel; left unchanged when a different type or null
        /// is bound.
        /// </summary>
        public string routineId = null;

        /// <summary>
        /// Set by DisplayMoreIcon as a side effect and reset by MakeIcons before each rebuild.
        /// </summary>
        private bool displayPreMore = false;

        private bool displayPostMore = false;

        /// <summary>
        /// Read through IsDimmed by STRoundedCard's key handler, which ignores all keys while this
        /// is true.
        /// </summary>
        private bool isDimmed;

        private IDynamicItemViewModel dataContext;

        /// <summary>
        /// Guards Dispose so the view model is unsubscribed only once even if Dispose runs again.
        /// </summary>
        private bool disposedValue = false;

        // This preset is must be called before the constructor was called.
        static STRoutineCard()
        {
            // A static constructor runs before the first instance constructor, so the
            // "C_STCard_Routine" preset is registered before the base constructor asks for it.
            PresetManager.RegisterPreset("C_STCard_Routine", typeof(STRoutineCardPreset));
        }

        /// <summary>
        /// The switch starts visible and the warning icon hidden until data is bound.
        /// </summary>
        public STRoutineCard()
            : base("C_STCard_Routine")
        {
            this.ThemeColor["PlaneColorInternal"].ColorPreset = "CP_SmartThings_PlaneCard";
            this.UnitSize = Style.RoutineCard.Size;

            // To apply the color preset, The focusable must be set after set up as above set.
            // But 'at once when the Focusable and preset are merged' will be better.
            this.Focusable = true;

            this.FocusGained += this.OnFocusGained;

            this.SwitchButton.Show();
            this.WarningIcon.Hide();

            this.UpdateLayout();
        }

        private Layout TextBoxLayout => this.GetElement("1-2-1-1") as Layout;

        private Layout ImageBoxLayout => this.GetElement("1-2-1-3") as Layout;

        /// <summary>
        /// The getter returns an empty string when the text element is absent; the setter then does
        /// nothing.
        /// </summary>
        private string RoutineName
        {
            get
            {
                return (this.GetElement("1-2-1-1-1") as TextBox)?.Text ?? string.Empty;
            }

            set
            {
                if (this.GetElement("1-2-1-1-1") is TextBox textBox)
                {
                    textBox.Text = value;
                }
            }
        }

        private ImageBox SwitchButton => this.GetElement("1-2-2-1") as ImageBox;

        private ImageBox WarningIcon => this.GetElement("1-2-1-2-2") as ImageBox;

        public bool IsDimmed => this.isDimmed;

        /// <summary>
        /// Assigning rebinds the PropertyChanged subscription and refreshes the display; assigning
        /// null only drops the old subscription and leaves the shown values as they were.
        /// </summary>
        public IDynamicItemViewModel DataContext
        {
            get
            {
                return this.dataContext;
            }

            set
            {
                this.BindData(value);
            }
        }

        /// <summary>
        /// Unsubscribing keeps the view model from holding a reference to, and calling back into, a
        /// disposed card; base.Dispose runs on every call.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            if (!this.disposedValue)
            {
                this.disposedValue = true;
                if (this.dataContext != null)
                {
                    this.dataContext.PropertyChanged -= this.OnPropertyChanged;
                }
            }

            base.Dispose(type);
        }

        /// <summary>
        /// The old view model is unsubscribed before the new one is stored, so at most one view
        /// model ever notifies this card.
        /// </summary>
        private void BindData(IDynamicItemViewModel newDataContext)
        {
            Logger.Debug("BindData is called.");

            if (this.dataContext != null)
            {
                this.dataContext.PropertyChanged -= this.OnPropertyChanged;
            }

            this.dataContext = newDataContext;
            if (this.dataContext != null)
            {
                this.dataContext.PropertyChanged += this.OnPropertyChanged;
            }

            SetData(newDataContext);
        }

        private void SetData(IDynamicItemViewModel newDataContext)
        {
            if (newDataContext != null)
            {
                // Any view model that is not a RoutineItemViewModel is ignored here.
                if (newDataContext is RoutineItemViewModel vm)
                {
                    Logger.Info($"Data binded. Id : {vm.RoutineId}, Name : {vm.Name}, IsLimitedAccess : {vm.IsLimitedAccess}");
                    this.routineId = vm.RoutineId;
                    RoutineName = vm.Name;
                    MakeIcons(vm);
                    Logger.Info($"enable status : {vm.Enable}");
                    // With limited access the switch is hidden and SetWarningStatus is skipped, so
                    // the warning icon keeps its previous visibility.
                    if (vm.IsLimitedAccess)
                    {
                        this.SwitchButton.Hide();
                    }
                    else
                    {
                        this.SwitchButton.Show();
                        SetWarningStatus(vm);
                    }

                    this.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Returns how many precondition and postcondition icons to show so that, with any "more"
        /// icons, the row stays within seven slots.
        /// </summary>
        private (int, int) DisplayMoreIcon(RoutineItemViewModel vm)
        {
            var preLength = vm.Preconditions.Count();
            var postLength = vm.Postconditions.Count();

            // Example: 5 preconditions and 2 postconditions make 7, so all are shown without a
            // "more" icon.
            if (preLength + postLength <= 7)
            {
                return (preLength, postLength);
            }

            // Example: 6 pre and 2 post make 8; post fits, so pre is cut to 6 - 2 = 4 and one pre
            // "more" icon fills the seventh slot.
            if (postLength <= 3)
            {
                displayPreMore = true;
                return (6 - postLength, postLength);
            }
            else if (preLength <= 3)
            {
                // Example: 2 pre and 6 post give (2, 4) with a "more" icon after the
                // postconditions.
                displayPostMore = true;
                return (preLength, 6 - preLength);
            }
            else
            {
                // When both sides exceed 3, four preconditions, one postcondition and both "more"
                // icons are shown, again seven slots.
                displayPostMore = true;
                displayPreMore = true;
                return (4, 1);
            }
        }

        /// <summary>
        /// Removes the first child of the image box layout (the container from the previous
        /// MakeIcons call) and returns a new empty row for the caller to fill.
        /// </summary>
        private Layout ClearIconsLayout()
        {
            if (this.ImageBoxLayout.ChildCount > 0)
            {
                Logger.Info("There is child in image box layout에 child. Need to remove child.");
                this.ImageBoxLayout.Remove(this.ImageBoxLayout.GetChildAt(0));
            }

            return new Layout
            {
                UnitSize = Style.RoutineCard.Layout_1_2_1_2_Size,
                LayoutParam = new FluxLayoutParam
                {
                    ItemGap = 0,
                    Align = Aligns.CenterVertical,
                },
            };
        }

        private string ResourceIconUrl(string url)
        {
            return GlobalImageResourceManager.GetImageResourcePath(url);
        }

        /// <summary>
        /// Builds the row in order: shown preconditions, optional "more", the if-then icon, shown
        /// postconditions, optional "more"; every icon is 8 units square.
        /// </summary>
        private void MakeIcons(RoutineItemViewModel vm)
        {
            // The flags must be cleared before DisplayMoreIcon, which only ever sets them to true.
            displayPreMore = false;
            displayPostMore = false;
            var container = this.ClearIconsLayout();
            var (displayPreLength, displayPostLength) = this.DisplayMoreIcon(vm);

            foreach (var (value, index) in vm.Preconditions.Select((value, index) => (value, index)))
            {
                // Stops at the count from DisplayMoreIcon; with displayPreLength 4 the indexes 0
                // to 3 are added.
                if (index + 1 > displayPreLength)
                {
                    break;
                }

                Logger.Info($"condition : {(value, index)}");
                var icon = this.MakeImageBox(8, vm.Preconditions[index].IconPath);
                container.Add(icon);
            }

            if (displayPreMore)
            {
                var moreIcon = this.MakeImageBox(8, this.ResourceIconUrl("st_card_routine_ifthan_more.svg"));
                container.Add(moreIcon);
            }

            // The if-then separator is added even when both condition lists are empty.
            ImageBox ifTheanIcon = this.MakeImageBox(8, this.ResourceIconUrl("st_card_routine_ifthan.svg"));
            container.Add(ifTheanIcon);

            foreach (var (value, index) in vm.Postconditions.Select((value, index) => (value, index)))
            {
                if (index + 1 > displayPostLength)
                {
                    break;
                }

                Logger.Info($"condition : {(value, index)}");
                var icon = this.MakeImageBox(8, vm.Postconditions[index].IconPath);
                container.Add(icon);
            }

            if (displayPostMore)
            {
                var moreIcon = this.MakeImageBox(8, this.ResourceIconUrl("st_card_routine_ifthan_more.svg"));
                container.Add(moreIcon);
            }

            // The filled row is attached last, replacing the container removed in
            // ClearIconsLayout.
            this.ImageBoxLayout.Add(container);
        }

        private ImageBox MakeImageBox(int size, string url)
        {
            return new ImageBox
            {
                UnitSize = new UnitSize(size, size),
                ResourceUrl = url,
                ScaleType = ImageBox.ScaleTypes.FitInside,
            };
        }

        /// <summary>
        /// Only the parts tied to the changed property are refreshed; for a sender of another type
        /// the handler logs and returns before UpdateLayout.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is RoutineItemViewModel vm)
            {
                Logger.Info("Data updated. Id : " + vm.RoutineId + ", Name :" + vm.Name + ", Property : " + e.PropertyName);

                switch (e.PropertyName)
                {
                    case "Name":
                        RoutineName = vm.Name;
                        break;
                    case "Conditions":
                        // Warning status runs before the icon rebuild; a deleted device forces the
                        // switch image to off regardless of the enable flag.
                        SetWarningStatus(vm);
                        MakeIcons(vm);
                        break;
                    case "Enabled":
                        // Outside limited access this always undims the card before showing the
                        // switch state.
                        if (vm.IsLimitedAccess)
                        {
                            this.SwitchButton.Hide();
                        }
                        else
                        {
                            this.SwitchButton.Show();
                            this.ForceEnable();
                            this.SetSwitchButtonStatus(vm.Enable);
                        }

                        break;
                    default:
                        break;
                }
            }
            else
            {
                Logger.Info("Unknown binded type [" + sender.GetType().Name + "]");
                return;
            }

            this.UpdateLayout();
        }

        /// <summary>
        /// Shows the warning icon and the off image when a device in the routine is deleted;
        /// otherwise hides the warning and mirrors vm.Enable.
        /// </summary>
        private void SetWarningStatus(RoutineItemViewModel vm)
        {
            if (vm.IsDeviceDeleted)
            {
                this.WarningIcon.Show();
                this.SetSwitchButtonStatus(false);
                return;
            }

            this.WarningIcon.Hide();
            this.SetSwitchButtonStatus(vm.Enable);
        }

        /// <summary>
        /// Raises the card and its parent layouts so the focused card is not covered, then speaks
        /// the routine name.
        /// </summary>
        private void OnFocusGained(object sender, EventArgs e)
        {
            Logger.Start();

            this.RaiseComponentLayoutToTop();
            TtsService.Instance.Play(RoutineName ?? string.Empty);
        }

        /// <summary>
        /// Only swaps the switch image; it does not change the view model.
        /// </summary>
        public void SetSwitchButtonStatus(bool enable)
        {
            if (enable)
            {
                SwitchButton.ResourceUrl = GlobalImageResourceManager.GetImageResourcePath("st_card_routine_switch_on.svg");
            }
            else
            {
                SwitchButton.ResourceUrl = GlobalImageResourceManager.GetImageResourcePath("st_card_routine_switch_off.svg");
            }
        }

        public void ForceEnable()
        {
            this.Enable();
        }

        public void ForceDisable()
        {
            this.Disable();
        }

        /// <summary>
        /// Dims the icons, switch and text to 0.4 opacity; Enable restores 1 and clears isDimmed.
        /// </summary>
        private void Disable()
        {
            this.isDimmed = true;
            this.ImageBoxLayout.Opacity = 0.4f;
            this.SwitchButton.Opacity = 0.4f;
            this.TextBoxLayout.Opacity = 0.4f;
        }

        private void Enable()
        {
            this.isDimmed = false;
            this.ImageBoxLayout.Opacity = 1f;
            this.SwitchButton.Opacity = 1f;
            this.TextBoxLayout.Opacity = 1f;
        }
    }
}
