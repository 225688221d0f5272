/*
 * Asks the ExtSource service to launch the tile whose id was stored with SetSourceTileId, emitting
 * the service's integer result once and completing. The id is read when the subscription runs, so
 * it has to be set before Execute. A null id ends the stream with an error without touching the
 * service.
 */
using Ninject;
using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Tizen;

namespace MobileBFF.Domain.ExtSource.UseCase
{
    public class LaunchSourceTile : UseCase<int>
    {
        private const string Tag = "MobileBFF.Domain";

        private IExtSourceService _extSourceService;

        /// <summary>
        /// Keeps its value across runs, so a second Execute without a new id launches the same tile
        /// again.
        /// </summary>
        private string _launchTileID;
        public void SetSourceTileId(string id)
        {
            _launchTileID = id;
        }

        public LaunchSourceTile(IExtSourceService launcherService, [Named("SubscriberScheduler")] IScheduler subscriberScheduler, [Named("ObserverScheduler")] IScheduler observerScheduler) : base(subscriberScheduler, observerScheduler)
        {
            Log.Info(Tag, "LaunchSourceTile UseCase");
            _extSourceService = launcherService;
        }

        protected override IObservable<int> CreateUseCase()
        {
            Log.Info(Tag, "Select/launch CreateUseCase");

            return Observable.Create<int>(
            emitter =>
            {
                if (_launchTileID == null)
                {
                    emitter.OnError(new Exception("ID is null."));
                    return () => { };
                }

                try
                {
                    emitter.OnNext(_extSourceService.LaunchSourceTile(_launchTileID));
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
