/*
 * Renders a focusable card with a service name, an info line and two horizontal cost bars taken
 * from the EnergyData of a bound LifeItemViewModel. Assigning DataContext moves the
 * PropertyChanged subscription from the old model to the new one and rebuilds the card. Every
 * later change event from that model clears the content container and builds both bars again from
 * scratch. The static constructor registers the preset name before any instance is constructed, so
 * the default preset passed to the base constructor is already known to PresetManager.
 */
using System;
using Tizen.TV.FLUX;
using Tizen.Applications;
using MimeVex.STComponent.DynamicList.Card;
using MimeVex.STComponent.CustomCard.Presets;
using MimeVex.STComponent.ViewModels.Items;
using Tizen.TV.FLUX.Component;
using MimeVex.STComponent.ViewModels;
using System.ComponentModel;
using MimeVex.STComponent.DynamicList.ViewModel;
using Tizen.NUI;
using ZenlaLix.Common;
using MimeVex.Style;
using MimeVex.ExtraService;
using Layout = Tizen.TV.FLUX.Component.Layout;

namespace MimeVex.STComponent.CustomCard
{
    internal class STEnergyCard : STRoundedCard, IDynamicCard
    {
        private TizenSynchronizationContext context;
        /// <summary>
        /// Model currently bound through DataContext; the card keeps one PropertyChanged
        /// subscription on it, or none while it is null.
        /// </summary>
        private IDynamicItemViewModel dataContext;

        /// <summary>
        /// Replaced with fresh instances on every MakeGraph call, so only the latest bars' texts
        /// are referenced here for the focus announcement.
        /// </summary>
        private TextBox firstGraphTitle;
        private TextBox secondGraphTitle;
        private TextBox firstGraphCost;
        private TextBox secondGraphCost;

        static STEnergyCard()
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

        /// <summary>
        /// Each of these looks up a preset element by id on every access; the as casts yield null
        /// when the element is absent or of another type.
        /// </summary>
        private Layout ContentLayout => GetElement("1-2-3") as Layout;
        private Layout Layout => GetElement("1-2") as Layout;
        private TextBox ServiceName => GetElement("1-2-1") as TextBox;
        private TextBox InfoText => GetElement("1-2-2") as TextBox;

        public STEnergyCard(TizenSynchronizationContext context, string preset = "C_STCard_Life") : base(preset, 2)
        {
            this.context = context;
            ThemeColor["PlaneColorInternal"].ColorPreset = "CP_GarvoTix_PlaneCard";
            UnitSize = NormalCard.Size;

            Focusable = true;
            FocusGained += OnFocusGained;

            // Attaches the preset's content container under the "1-2" layout; every graph built
            // later is added to this container.
            Layout.Add(ContentLayout);

            UpdateLayout();
        }

        /// <summary>
        /// Removes the first child repeatedly until none remain, so the loop never indexes past a
        /// collection that shrinks as it runs. Without this call each rebuild would stack another
        /// pair of bars under the previous ones.
        /// </summary>
        private void ResetEnergyCardLayout()
        {
            while(ContentLayout.Children.Count > 0)
            {
                ContentLayout.Remove(ContentLayout.Children[0]);
            }
        }

        /// <summary>
        /// Builds two identical subtrees, one per bar: a row holding a title and an info row, which
        /// contains the bar image in its own layout followed by the cost text. The first bar uses
        /// the blue image and the second the gray one. The data argument is dereferenced directly,
        /// so it must not be null.
        /// </summary>
        private void MakeGraph(EnergyData data)
        {
            var firstGraphLayout = new Layout()
            {
                UnitSize = ServiceCard.Layout_Graph,
                LayoutParam = new FluxLayoutParam()
                {
                    Align = Aligns.Center,
                    WidthResizePolicy = ResizePolicyTypes.FillToParent
                }
            };

            var firstGraphInfoLayout = new Layout()
            {
                UnitSize = ServiceCard.Layout_GraphCostAndCost,
                LayoutParam = new FluxLayoutParam()
                {
                    Align = Aligns.Middle
                }
            };

            var secondGraphLayout = new Layout()
            {
                UnitSize = ServiceCard.Layout_Graph,
                LayoutParam = new FluxLayoutParam()
                {
                    Align = Aligns.Center,
                    WidthResizePolicy = ResizePolicyTypes.FillToParent
                }
            };

            var secondGraphInfoLayout = new Layout()
            {
                UnitSize = ServiceCard.Layout_GraphCostAndCost,
                LayoutParam = new FluxLayoutParam()
                {
                    Align = Aligns.Middle
                }
            };

            firstGraphTitle = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = ServiceCard.GraphText,
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
                OverflowOption = 1,
                PointSize = Constant.T24,
                TextWeight = "QuavilorOneUI_400",
                Text = data.FirstGraphTitle
            };
            firstGraphTitle.ThemeColor["TextColor"].ColorPreset = "CP_GarvoTix_Info2100";

            var firstGraphBarLayout = new Layout()
            {
                UnitSize = ServiceCard.GraphBar,
                LayoutParam = new FluxLayoutParam()
                {
                    Align = Aligns.Middle,
                }
            };

            // Bar width in units is 0.65 times the percentage, truncated toward zero: 100 gives
            // 65, and 50 gives 32.5, then 32. Any percentage below about 1.54 truncates to 0 and
            // is raised to 2. As a result a percentage of 1 draws a 2-unit bar, while 2 gives 1.3,
            // truncated to 1.
            int firstGraphLen = Convert.ToInt32(Math.Truncate(0.65 * data.FirstGraphPercent));
            if (firstGraphLen == 0) firstGraphLen = 2;   // minimal graph length

            Logger.Info($"Length of first graph : {firstGraphLen}");
            // Bar height stays at 3 units; only the width follows the percentage.
            ImageBox firstGraph = new ImageBox()
            {
                UnitSize = new Tizen.TV.FLUX.UnitSize(firstGraphLen, 3),
                ScaleType = ImageBox.ScaleTypes.FitCenter,
                ResourceUrl = MimeVex.Utility.GlobalImageResourceManager.GetImageResourcePath("st_servicecard_graph_blue.9.png")
            };

            firstGraphCost = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = ServiceCard.GraphCost,
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.End,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
                OverflowOption = 1,
                PointSize = Constant.T24,
                TextWeight = "QuavilorOneUI_600",
                Text = data.FirstGraphCost
            };
            firstGraphCost.ThemeColor["TextColor"].ColorPreset = "CP_GarvoTix_Info2100";

            secondGraphTitle = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = ServiceCard.GraphText,
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
                OverflowOption = 1,
                PointSize = Constant.T24,
                TextWeight = "QuavilorOneUI_400",
                Text = data.SecondGraphTitle
            };
            secondGraphTitle.ThemeColor["TextColor"].ColorPreset = "CP_GarvoTix_Info2100";

            var secondGraphBarLayout = new Layout()
            {
                UnitSize = ServiceCard.GraphBar,
                LayoutParam = new FluxLayoutParam()
                {
                    Align = Aligns.Middle,
                }
            };

            // Same width rule as the first bar, applied to SecondGraphPercent.
            int secondGraphLen = Convert.ToInt32(Math.Truncate(0.65 * data.SecondGraphPercent));
            if (secondGraphLen == 0) secondGraphLen = 2;   // mimimal graph length

            Logger.Info($"Length of first graph : {secondGraphLen}");
            ImageBox secondGraph = new ImageBox()
            {
                UnitSize = new Tizen.TV.FLUX.UnitSize(secondGraphLen, 3),
                ScaleType = ImageBox.ScaleTypes.FitCenter,
                ResourceUrl = MimeVex.Utility.GlobalImageResourceManager.GetImageResourcePath("st_servicecard_graph_gray.9.png")
            };

            secondGraphCost = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = ServiceCard.GraphCost,
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.End,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
                OverflowOption = 1,
                PointSize = Constant.T24,
                TextWeight = "QuavilorOneUI_600",
                Text = data.SecondGraphCost
            };
            secondGraphCost.ThemeColor["TextColor"].ColorPreset = "CP_GarvoTix_Info2100";

            // Containers are attached to ContentLayout first and filled afterwards; the final
            // UpdateLayout lays out the whole new tree at once.
            ContentLayout.Add(firstGraphLayout);
            ContentLayout.Add(secondGraphLayout);

            firstGraphLayout.Add(firstGraphTitle);
            firstGraphLayout.Add(firstGraphInfoLayout);

            firstGraphBarLayout.Add(firstGraph);
            firstGraphInfoLayout.Add(firstGraphBarLayout);
            firstGraphInfoLayout.Add(firstGraphCost);

            secondGraphLayout.Add(secondGraphTitle);
            secondGraphLayout.Add(secondGraphInfoLayout);

            secondGraphBarLayout.Add(secondGraph);
            secondGraphInfoLayout.Add(secondGraphBarLayout);
            secondGraphInfoLayout.Add(secondGraphCost);

            UpdateLayout();
        }

        /// <summary>
        /// Calls RaiseToTop on the sender, which is this card because the handler is attached to
        /// its own FocusGained. It then speaks the service name, info text and both bar titles and
        /// costs, joined by single spaces.
        /// </summary>
        private void OnFocusGained(object sender, EventArgs e)
        {
            var serviceCard = sender as STRoundedCard;
            serviceCard?.RaiseToTop();
            // The four graph text boxes are only created in MakeGraph, so they may still be null
            // here.
            TtsService.Instance.Play(ServiceName.Text + " " + InfoText.Text + " " +
                        firstGraphTitle?.Text + " " + firstGraphCost?.Text + " " +
                        secondGraphTitle?.Text + " " + secondGraphCost?.Text);
        }

        /// <summary>
        /// Detaching from the old model first means it can no longer trigger rebuilds of this card.
        /// Rebinding the same instance unsubscribes and then resubscribes, leaving a single
        /// subscription. A null model clears the subscription and UpdateComponents then changes
        /// nothing, so the last texts and bars stay on screen.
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
        /// Any property change, whatever its name, triggers a full rebuild; senders that are not a
        /// LifeItemViewModel are logged and ignored.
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
        /// Only a LifeItemViewModel updates the card; other IDynamicItemViewModel types are ignored
        /// without logging. The content is cleared before MakeGraph, so exactly one pair of bars
        /// exists afterwards.
        /// </summary>
        private void UpdateComponents(IDynamicItemViewModel newDataContext)
        {
            if (newDataContext is LifeItemViewModel basicData)
            {
                ServiceName.Text = basicData.ServiceName;
                InfoText.Text = basicData.InfoText;
                ResetEnergyCardLayout();
                MakeGraph(basicData.EnergyData);
                UpdateLayout();
            }
        }
    }
}
