/*
 * Launches one app tile by id as a cold observable. SetLaunchAppTileId stores the id, and each
 * subscription passes it to the apps service, emits the int the service returns and completes. A
 * missing id, or any exception from the service, is emitted as an error.
 */
using System;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using MobileBFF.Domain.Apps.Model;
using Ninject;
using Tizen;

namespace MobileBFF.Domain.Apps.UseCase
{
    public class LaunchAppTile : UseCase<int>
    {
        private const string Tag = "MobileBFF.Domain";
        private readonly IAppsService _appTileSerivce;
        /// <summary>
        /// Null until SetLaunchAppTileId runs. It is read at subscription time, so every
        /// subscription launches again with the latest id.
        /// </summary>
        private string _appTileToLaunch;

        public LaunchAppTile(IAppsService launcherService, [Named("SubscriberScheduler")] IScheduler subscriberScheduler, [Named("ObserverScheduler")] IScheduler observerScheduler)
            : base(subscriberScheduler, observerScheduler)
        {
            Tizen.Log.Info(Tag, "LaunchTile UseCase");
            this._appTileSerivce = launcherService;
        }

        public void SetLaunchAppTileId(string id)
        {
            this._appTileToLaunch = id;
        }

        protected override IObservable<int> CreateUseCase()
        {
            Tizen.Log.Info(Tag, "LaunchAppTile UseCase");
            return Observable.Create<int>(emitter =>
            {
                // Only null is rejected; an empty string still goes to the service.
                if (this._appTileToLaunch == null)
                {
                    emitter.OnError(new Exception("ID is null."));
                    return (Action)null;
                }

                try
                {
                    emitter.OnNext(this._appTileSerivce.LaunchAppTile(this._appTileToLaunch));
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
