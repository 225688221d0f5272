/*
 * Maps request names to handler types for the Ninject kernel. It registers two IRequestDispatcher
 * implementations as named singletons, "OCF" and "MSF", which Application resolves by those names.
 * Every IRequestHandler is bound with a distinct string name such as "launch.app". These handlers
 * have no scope, so resolving a name creates a fresh handler each time. With this many bindings of
 * one interface, a lookup must supply the name to get a single handler. To add a request type, add
 * one more named binding with a name not used elsewhere. A repeated name would make a single named
 * lookup ambiguous. The handlers' dependencies come from UseCaseModule and ExternalModule.
 */
using Ninject.Modules;
using Ninject.Activation;

using MobileBFF.Gateway;
using MobileBFF.Gateway.Dispatcher.OCF;
using MobileBFF.Gateway.Dispatcher.MSF;
using MobileBFF.Gateway.Handler;
using MobileBFF.App;

namespace MobileBFF.App.DI.Gateway
{
    public class GatewayModule : NinjectModule
    {
        public GatewayModule()
        {
            Tizen.Log.Debug(Application.Tag, "constructor");
        }

        public override void Load()
        {
            // Singleton scope keeps the instance that Application calls Init on as the same one
            // that later receives NotifyStatus.
            Bind<IRequestDispatcher>()
                .To<OCFRequestDispatcher>()
                .InSingletonScope()
                .Named("OCF");

            Bind<IRequestDispatcher>()
                .To<MSFRequestDispatcher>()
                .InSingletonScope()
                .Named("MSF");

            // Names are matched as exact strings, so a request name must appear here character for
            // character.
            Bind<IRequestHandler>()
                .To<GetAppTilesRequestHandler>()
                .Named("get.apptiles");

            // The name "get.icon" differs from the handler's class name, which is
            // GetResourceRequestHandler.
            Bind<IRequestHandler>()
                .To<GetResourceRequestHandler>()
                .Named("get.icon");

            Bind<IRequestHandler>()
                .To<GetRecentAppTilesRequestHandler>()
                .Named("get.recent.apptiles");

            Bind<IRequestHandler>()
                .To<GetRecommedAppTilesRequestHandler>()
                .Named("get.recommended.apptiles");

            Bind<IRequestHandler>()
                .To<GetPreviewTilesRequestHandler>()
                .Named("get.apptile.previews");

            Bind<IRequestHandler>()
                .To<GetFunctionTilesRequestHandler>()
                .Named("get.apptile.functions");

            Bind<IRequestHandler>()
                .To<GetAmbientDataForNFTRequestHandler>()
                .Named("get.dataForAmbient");

            // This name extends "get.dataForAmbient" with a suffix; the two are separate bindings
            // to different handlers.
            Bind<IRequestHandler>()
                .To<GetMultiNFTRequestHandler>()
                .Named("get.dataForAmbient.Apps");

                Bind<IRequestHandler>()
                .To<GetExtSourcesHandler>()
                .Named("get.extsources");

            Bind<IRequestHandler>()
                .To<LaunchAppTileRequestHandler>()
                .Named("launch.app");

            Bind<IRequestHandler>()
                .To<LaunchNFTTileRequestHandler>()
                .Named("launch.appForAmbient");

            Bind<IRequestHandler>()
                .To<LaunchExtSourceTileHandler>()
                .Named("launch.extsource");

            Bind<IRequestHandler>()
                .To<LaunchPreviewTileRequestHandler>()
                .Named("launch.preview");

            Bind<IRequestHandler>()
                .To<LaunchFunctionTileRequestHandler>()
                .Named("launch.function");

            Bind<IRequestHandler>()
                .To<RequestFilesHandler>()
                .Named("request.files");

            // The system-info handlers are split by value type, covering values, bool, int and
            // string, each with its own name.
            Bind<IRequestHandler>()
                .To<GetSystemInfoValuesHandler>()
                .Named("get.system.info.values");

            Bind<IRequestHandler>()
                .To<GetAITechSupportHandler>()
                .Named("get.aitech.support");

            Bind<IRequestHandler>()
                .To<GetAITechEnableHandler>()
                .Named("get.aitech.enable");

            Bind<IRequestHandler>()
                .To<SetAITechEnableHandler>()
                .Named("set.aitech.enable");

            Bind<IRequestHandler>()
                .To<GetMultiViewSavedModeHandler>()
                .Named("get.multiview.saved.tiles");

            Bind<IRequestHandler>()
                .To<LaunchSavedModeHandler>()
                .Named("launch.multiview.tile");

            Bind<IRequestHandler>()
                .To<GetSystemInfoBoolHandler>()
                .Named("get.system.info.bool");

            Bind<IRequestHandler>()
                .To<GetSystemInfoIntHandler>()
                .Named("get.system.info.int");

            Bind<IRequestHandler>()
                .To<GetSystemInfoStringHandler>()
                .Named("get.system.info.string");

            // "set.lux.value" is registered as its own name, resolving to SetLuxValueHandler.
            Bind<IRequestHandler>()
                .To<SetLuxValueHandler>()
                .Named("set.lux.value");
        }
    }
}
