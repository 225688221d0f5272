/*
 * Launches an NFT app tile as a cold observable. SetLaunchAppTileId stores a tile id and a play
 * URL, and each subscription passes both to LaunchNFTAppTile. The AppTile the service returns is
 * emitted and the stream completes, while a missing id or any exception is emitted as an error.
 */
using System;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using MobileBFF.Domain.Apps.Model;
using Ninject;

namespace MobileBFF.Domain.Apps.UseCase
{
    public class LaunchNFTTile : UseCase<AppTile>
    {
        private const string Tag = "MobileBFF.Domain";
        private readonly IAppsService _launcherService;
        private string _launchTileID;
        private string _actionPlayUrl;

        public LaunchNFTTile(IAppsService launcherService, [Named("SubscriberScheduler")] IScheduler subscriberScheduler, [Named("ObserverScheduler")] IScheduler observerScheduler)
            : base(subscriberScheduler, observerScheduler)
        {
            Tizen.Log.Info(Tag, "LaunchTile UseCase");
            this._launcherService = launcherService;
        }

        /// <summary>
        /// Both values are logged and stored together, so a later call replaces both.
        /// </summary>
        public void SetLaunchAppTileId(string id, string actionPlayUrl)
        {
            Tizen.Log.Info(Tag, "id : " + id);
            Tizen.Log.Info(Tag, "actionPlayUrl : " + actionPlayUrl);
            this._launchTileID = id;
            this._actionPlayUrl = actionPlayUrl;
        }

        protected override IObservable<AppTile> CreateUseCase()
        {
            Tizen.Log.Info(Tag, "Select/launch CreateUseCase");
            return Observable.Create<AppTile>(emitter =>
            {
                // Only the id is required. The play URL is not checked and may reach the service
                // as null.
                if (_launchTileID == null)
                {
                    emitter.OnError(new Exception("ID is null."));
                    return (Action)null;
                }

                try
                {
                    Tizen.Log.Info(Tag, "[X]");
                    // Both fields are read here at subscription time, so calls to the setter after
                    // CreateUseCase but before subscribing still take effect.
                    emitter.OnNext(_launcherService.LaunchNFTAppTile(_launchTileID, _actionPlayUrl));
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
