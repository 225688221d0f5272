/*
 * Launches one preview tile by id as a cold observable. SetLaunchPreviewTileId stores the id, and
 * each subscription passes it to the apps service, emits the returned int and completes. A missing
 * id, or any exception from the service, is emitted as an error.
 */
using System;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using MobileBFF.Domain.Apps.Model;
using Ninject;

namespace MobileBFF.Domain.Apps.UseCase
{
    public class LaunchPreviewTile : UseCase<int>
    {
        private const string Tag = "MobileBFF.Domain";
        private readonly IAppsService _launcherService;
        /// <summary>
        /// Null until SetLaunchPreviewTileId runs. It is read at subscription time, so each
        /// subscription launches again with the latest id.
        /// </summary>
        private string _launchTileID;

        public LaunchPreviewTile(IAppsService launcherService, [Named("SubscriberScheduler")] IScheduler subscriberScheduler, [Named("ObserverScheduler")] IScheduler observerScheduler)
            : base(subscriberScheduler, observerScheduler)
        {
            Tizen.Log.Info(Tag, "LaunchPreviewTile UseCase");
            this._launcherService = launcherService;
        }

        public void SetLaunchPreviewTileId(string id)
        {
            this._launchTileID = id;
        }

        protected override IObservable<int> CreateUseCase()
        {
            Tizen.Log.Info(Tag, "Select/launch CreateUseCase");
            return Observable.Create<int>(emitter =>
            {
                // Only null is rejected here; an empty id string still reaches the service.
                if (_launchTileID == null)
                {
                    emitter.OnError(new Exception("No preview tile find exception throws."));
                    return (Action)null;
                }

                try
                {
                    emitter.OnNext(_launcherService.LaunchPreviewTile(_launchTileID));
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
