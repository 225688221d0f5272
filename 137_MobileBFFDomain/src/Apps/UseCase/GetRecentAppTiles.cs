/*
 * Lists the recently used app tiles as a cold observable. Each subscription calls
 * GetRecentAppTiles on the apps service, emits the one list it returns and completes. If the
 * service throws, the exception is emitted as an error rather than thrown to the subscriber.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using MobileBFF.Domain.Apps.Model;
using Ninject;
using Tizen;

namespace MobileBFF.Domain.Apps.UseCase
{
    public class GetRecentAppTiles : UseCase<System.Collections.Generic.List<AppTile>>
    {
        private const string Tag = "MobileBFF.Domain";
        private readonly IAppsService _launcherService;

        /// <summary>
        /// Ninject picks the two schedulers by their binding names and hands them to the base use
        /// case.
        /// </summary>
        public GetRecentAppTiles(IAppsService launcherService, [Named("SubscriberScheduler")] IScheduler subscriberScheduler, [Named("ObserverScheduler")] IScheduler observerScheduler)
            : base(subscriberScheduler, observerScheduler)
        {
            Tizen.Log.Info(Tag, "GetRecentAppTiles UseCase");
            this._launcherService = launcherService;
        }

        protected override IObservable<System.Collections.Generic.List<AppTile>> CreateUseCase()
        {
            Tizen.Log.Info(Tag, "GetRecentAppTiles CreateUseCase");

            return Observable.Create<System.Collections.Generic.List<AppTile>>(emitter =>
            {
                try
                {
                    emitter.OnNext(this._launcherService.GetRecentAppTiles());
                    emitter.OnCompleted();
                }
                catch (Exception e)
                {
                    emitter.OnError(e);
                }

                // Nothing runs on unsubscribe, because the work finished synchronously before this
                // returns.
                return (Action)null;
            });
        }
    }
}
