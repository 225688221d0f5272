/*
 * Ninject binds MobileBFFStub to itself as one instance shared by all resolutions.
 */
using Tizen.Tv.App.CoBA.Components.MobileBFF.IPC;

namespace CompMobileBFF.DI
{
    class IPCModule : Ninject.Modules.NinjectModule
    {
        public override void Load()
        {
            Bind<MobileBFFStub>().ToSelf().InSingletonScope();
        }
    }
}
