/*
 * Fetches the preview sections for one app tile as a cold observable. SetAppTile stores the tile,
 * and each subscription passes it to the apps service, emits the returned list and completes. A
 * missing tile, or any exception from the service, is emitted as an error instead of thrown.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using MobileBFF.Domain.Apps.Model;
using Ninject;

namespace MobileBFF.Domain.Apps.UseCase
{
    public class GetPreviewTiles : UseCase<System.Collections.Generic.List<PreviewSection>>
    {
        private const string Tag = "MobileBFF.Domain";
        private readonly IAppsService _launcherService;
        /// <summary>
        /// Stays null until SetAppTile runs. It is read at subscription time, so it must be set
        /// before subscribing.
        /// </summary>
        private AppTile _appTile;

        public GetPreviewTiles(IAppsService launcherService, [Named("SubscriberScheduler")] IScheduler subscriberScheduler, [Named("ObserverScheduler")] IScheduler observerScheduler)
            : base(subscriberScheduler, observerScheduler)
        {
            Tizen.Log.Info(Tag, "GetAppTiles UseCase");
            this._launcherService = launcherService;
        }

        public void SetAppTile(AppTile appTile)
        {
            this._appTile = appTile;
        }

        protected override IObservable<System.Collections.Generic.List<PreviewSection>> CreateUseCase()
        {
            Tizen.Log.Info(Tag, "GetPreviewTiles CreateUseCase");
            return Observable.Create<System.Collections.Generic.List<PreviewSection>>(emitter =>
            {
                // Fails fast without calling the service when no tile was set.
                if (this._appTile == null)
                {
                    emitter.OnError(new Exception("AppTile is null."));
                    return (Action)null;
                }

                try
                {
                    // The list is emitted as the service returns it, with no copy or filtering.
                    emitter.OnNext(this._launcherService.GetPreviewTiles(this._appTile));
                    emitter.OnCompleted();
                }
                catch (Exception e)
                {
                    emitter.OnError(e);
                }

                return (Action)null;
            });
        }
    }
}
