/*
 * Registers the use-case classes with Ninject as self-bindings so that the request handlers can
 * have them injected. No scope is given, so each resolution creates a new instance. It also
 * registers two IScheduler bindings that consumers select by name. "SubscriberScheduler" yields
 * NewThreadScheduler.Default, which runs scheduled work on new threads. "ObserverScheduler" yields
 * Scheduler.CurrentThread, which runs work on the calling thread. Because ToMethod is used, the
 * shared scheduler instances are returned rather than new schedulers. The constructor only logs
 * under the application tag.
 */
using Ninject.Modules;
using Ninject.Activation;

using MobileBFF.Domain.Multiview;
using System.Reactive.Concurrency;
using MobileBFF.Domain.Apps;
using MobileBFF.Domain.ExtSource;
using MobileBFF.Domain.Apps.UseCase;
using MobileBFF.Domain.FileProvider;
using MobileBFF.Domain.FMS;
using MobileBFF.Domain.AITech;
using MobileBFF.App;
using MobileBFF.Domain.FileProvider.UseCase;
using MobileBFF.Domain.ExtSource.UseCase;
using MobileBFF.Domain.AITech.UseCase;
using MobileBFF.Domain.Multiview.UseCase;
using MobileBFF.Domain.FMS.UseCase;

namespace MobileBFF.App.DI.Domain
{
    public class UseCaseModule : NinjectModule
    {
        public UseCaseModule()
        {

            Tizen.Log.Info(Application.Tag, "constructor");
        }

        public override void Load()
        {
            // Both scheduler bindings are named, so an injection point asking for an unnamed
            // IScheduler matches neither of them.
            Bind<IScheduler>().ToMethod(_ => NewThreadScheduler.Default).Named("SubscriberScheduler");
            Bind<IScheduler>().ToMethod(_ => Scheduler.CurrentThread).Named("ObserverScheduler");
            Bind<GetAppTiles>().ToSelf();
            Bind<GetResource>().ToSelf();
            Bind<GetRecentAppTiles>().ToSelf();
            Bind<GetRecommendedAppTiles>().ToSelf();
            Bind<GetPreviewTiles>().ToSelf();
            Bind<GetFunctionTiles>().ToSelf();
            Bind<GetAmbientNFTData>().ToSelf();
            Bind<GetMultiNFTs>().ToSelf();
            Bind<GetExtSources>().ToSelf();
            Bind<LaunchAppTile>().ToSelf();
            Bind<LaunchNFTTile>().ToSelf();
            Bind<LaunchFunctionTile>().ToSelf();
            Bind<LaunchPreviewTile>().ToSelf();
            Bind<LaunchSourceTile>().ToSelf();
            Bind<RequestFiles>().ToSelf();
            Bind<GetAITechEnable>().ToSelf();
            Bind<GetAITechSupported>().ToSelf();
            Bind<SetAITechEnable>().ToSelf();
            Bind<GetMultiViewSavedMode>().ToSelf();
            Bind<LaunchSavedMode>().ToSelf();
            Bind<GetSystemInfoBool>().ToSelf();
            Bind<GetSystemInfoInt>().ToSelf();
            Bind<GetSystemInfoString>().ToSelf();
            Bind<GetSystemInfoValues>().ToSelf();
            Bind<SetLuxValue>().ToSelf();
        }
    }
}
