/*
 * Keeps a summary group for a favorites tab up to date with weather data and with the look chosen
 * by its style selector. Weather updates from the shared SmartThingsViewModel are subscribed on
 * the context's scheduler and observed on its Tizen context, then posted to the context's
 * subroutine. There they either add a new weather summary card or sync the existing one. Any
 * property change on the style selector reapplies its current style to the group. Disposing
 * releases the subscription and the selector together through one dispose bag.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Linq;
using MimeVex.STComponent.DynamicList.ViewModel;
using MimeVex.STComponent.ViewModels.Generals;
using MimeVex.STComponent.ViewModels.Items;
using RendaVan.Common;
using RendaVan.STViewModel;
using ZenlaLix.AppCoreData;
using static ZenlaLix.Common.Logger;


namespace MimeVex.STComponent.ViewModels
{
    internal class FavoriteTabSummaryViewModel : DynamicListGroupViewModel, IDisposable
    {
        private TabSynchronizationContext context;
        private bool disposedValue;
        private DisposeBag disposeBag = new DisposeBag();
        private DynamicListGroupStyleSelector summaryGroupStyle = new DynamicListGroupStyleSelector();

        public FavoriteTabSummaryViewModel(TabSynchronizationContext context)
        {
            this.context = context;
            var viewModel = SmartThingsViewModel.GetInstance(false);

            // The subscription is held in the bag so Dispose ends further weather callbacks.
            disposeBag.Add(viewModel.WeatherUpdated.SubscribeOn(context.Scheduler).ObserveOn(context.TizenContext).Subscribe(UpdateWeatherInfo));
            // The selector is owned by this view model and is disposed along with it.
            disposeBag.Add(SummaryGroupStyle);
            SummaryGroupStyle.PropertyChanged += OnStyleChanged;
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls do nothing after the first.
            if (!disposedValue)
            {
                if (disposing)
                {
                    disposeBag.Dispose();
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void UpdateWeatherInfo(UpdatedWeather weather)
        {
            // The lookup and change of Items both run inside the posted delegate, not on the
            // thread that observed the update.
            context.Subroutine.Post(() =>
            {
                var weatherViewModel =
                    Items.FirstOrDefault(viewModel =>
                    (viewModel is SummaryCardViewModel tempViewModel) &&
                    (tempViewModel.Type == SummaryCardType.Weather));

                // The first update adds a weather card; later updates find that card and sync it
                // in place instead of adding another.
                if (weatherViewModel == null)
                {
                    Items.Add(ViewModelConverter.Convert(weather));
                    return;
                }

                if (weatherViewModel is SummaryCardViewModel summaryViewModel)
                {
                    ViewModelConverter.Sync(summaryViewModel, weather);
                }
                else
                {
                    Error("Unsupported weather view model");
                }
            });
        }

        public DynamicListGroupStyleSelector SummaryGroupStyle => summaryGroupStyle;

        private void OnStyleChanged(object sender, PropertyChangedEventArgs e)
        {
            // This runs on any property change of the selector, whatever the property name.
            this.ApplyStyle(SummaryGroupStyle.CurrentStyle);
        }
    }
}
