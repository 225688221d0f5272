/*
 * Fetches AmbientNFTData for one app tile from the injected apps service as a single-value
 * observable for the shared UseCase pipeline. Callers store the tile with SetAppTile before
 * Execute, because the subscription reads the field only when it runs. A missing tile ends the
 * stream with an error and the service is never called.
 */
using MobileBFF.Domain.Apps.Model;
using Ninject;
using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Tizen;

namespace MobileBFF.Domain.Apps.UseCase
{
    public class GetAmbientNFTData : UseCase<AmbientNFTData>
    {
        private const string Tag = "MobileBFF.Domain";

        private IAppsService _launcherService;

        private AppTile _appTile;

        public void SetAppTile(AppTile appTile)
        {
            _appTile = appTile;
        }

        public GetAmbientNFTData(IAppsService launcherService, [Named("SubscriberScheduler")] IScheduler subscriberScheduler, [Named("ObserverScheduler")] IScheduler observerScheduler) : base(subscriberScheduler, observerScheduler)
        {
            Log.Info(Tag, "GetAmbientNFTData UseCase");
            _launcherService = launcherService;
        }

        protected override IObservable<AmbientNFTData> CreateUseCase()
        {
            Log.Info(Tag, $"GetAmbientNFTData CreateUseCase");

            return Observable.Create<AmbientNFTData>(
            emitter =>
            {
                // Checked at subscription rather than at creation, so a tile set after
                // CreateUseCase but before the subscription runs still counts.
                if (_appTile == null)
                {
                    emitter.OnError(new Exception("AmbientData is null."));
                    return () => { };
                }

                try
                {
                    emitter.OnNext(_launcherService.GetAmbientNFTData(_appTile));
                    emitter.OnCompleted();
                }
                catch (Exception e)
                {
                    emitter.OnError(e);
                }

                return () => { };
            });
        }
    }
}
