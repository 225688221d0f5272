/*
 * Lists the app tiles from the injected apps service as one observable value, completing right
 * after it. The service call runs when Execute subscribes, on the subscriber scheduler chosen by
 * the base class. Any exception it throws becomes an OnError, so neither a list nor completion is
 * delivered.
 */
using MobileBFF.Domain.Apps.Model;
using Ninject;
using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Tizen;

namespace MobileBFF.Domain.Apps.UseCase
{
    public class GetAppTiles : UseCase<List<AppTile>>
    {
        private const string Tag = "MobileBFF.Domain";

        private readonly IAppsService _launcherService;

        public GetAppTiles(IAppsService launcherService, [Named("SubscriberScheduler")] IScheduler subscriberScheduler,[Named("ObserverScheduler")] IScheduler observerScheduler ) : base(subscriberScheduler, observerScheduler)
        {
            Log.Info(Tag, "GetAppTiles UseCase");
            _launcherService = launcherService;
        }

        protected override IObservable<List<AppTile>> CreateUseCase()
        {
            Log.Info(Tag, "GetAppTiles CreateUseCase");

            return Observable.Create<List<AppTile>>(
            emitter =>
            {
                try
                {
                    emitter.OnNext(_launcherService.GetAppTiles());
                    emitter.OnCompleted();
                }
                catch (Exception e)
                {
                    emitter.OnError(e);
                }

                // Nothing to cancel: the call has already finished when this no-op teardown is
                // returned.
                return () => { };
            });
        }
    }
}
