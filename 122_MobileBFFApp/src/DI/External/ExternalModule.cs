/*
 * Binds the external services into the Ninject kernel. The file provider, AI tech info, the three
 * IPC types and EdenFacadeService are singletons. EdenFacadeService is bound once for four
 * interfaces, so they all share a single instance. IFeatureMetricsService is thread-scoped, which
 * gives one instance per resolving thread.
 */
using System;
using Ninject.Modules;
using Ninject.Activation;

using MobileBFF.Domain.Apps;
using MobileBFF.External.Eden;
using MobileBFF.Domain.ExtSource;
using MobileBFF.Domain.Multiview;
using MobileBFF.Domain.FMS;
using MobileBFF.Domain.AITech;
using MobileBFF.External.SystemInfo;
using MobileBFF.Domain.FileProvider;
using MobileBFF.External.ContentsProvider;
using MobileBFF.Domain.FeatureMetrics;
using MobileBFF.External.FeatureMetrics;
using MobileBFF.App;

namespace MobileBFF.App.DI.External
{
    public class ExternalModule : NinjectModule
    {
        public ExternalModule()
        {

            Tizen.Log.Info(Application.Tag, "constructor");
        }

        public override void Load()
        {
            // If any Bind throws, the bindings after it are never registered; the failure is only
            // logged.
            try
            {
                Bind<IFileProviderService>().To<FileProvider>().InSingletonScope();
                Bind<IAITechInfoService>().To<AITechInfo>().InSingletonScope();
                Bind<MobileBFFIPC>().ToSelf().InSingletonScope();
                Bind<MobileBFFIPC_Launcher>().ToSelf().InSingletonScope();
                Bind<MobileBFFIPC_MultiView>().ToSelf().InSingletonScope();
                Bind<IAppsService,
                     IExtSourceService,
                     IMultiviewService,
                     IFMSService>()
                .To<EdenFacadeService>()
                .InSingletonScope();

                Bind<IFeatureMetricsService>().To<FeatureMetricsService>().InThreadScope();
            }
            catch (Exception)
            {
                Tizen.Log.Info("Mobilebff.App", "Binding fail");
            }
        }
    }
}
