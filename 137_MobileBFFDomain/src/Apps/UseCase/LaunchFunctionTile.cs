/*
 * Launches one function tile by id as a cold observable. SetLaunchFunctionTileId stores the id,
 * and each subscription passes it to the apps service, emits the returned int and completes. A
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
    public class LaunchFunctionTile : UseCase<int>
    {
        private const string Tag = "MobileBFF.Domain";
        private readonly IAppsService _functionTileService;
        /// <summary>
        /// Null until SetLaunchFunctionTileId runs. It is read at subscription time, so each
        /// subscription launches again with the latest id.
        /// </summary>
        private string _functiontileID;

        public LaunchFunctionTile(IAppsService launcherService, [Named("SubscriberScheduler")] IScheduler subscriberScheduler, [Named("ObserverScheduler")] IScheduler observerScheduler)
            : base(subscriberScheduler, observerScheduler)
        {
            Tizen.Log.Info(Tag, "LaunchFunctionTile UseCase");
            this._functionTileService = launcherService;
        }
        public void SetLaunchFunctionTileId(string id)
        {
            this._functiontileID = id;
        }

        protected override IObservable<int> CreateUseCase()
        {
            Tizen.Log.Info(Tag, "UseCase Function tile");
            return Observable.Create<int>(emitter =>
            {
                // Only null is rejected here; an empty id string still reaches the service.
                if (this._functiontileID == null)
                {
                    emitter.OnError(new Exception("Empty function tile exception"));
                    return (Action)null;
                }

                try
                {
                    emitter.OnNext(this._functionTileService.LaunchFunctionTile(this._functiontileID));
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
