/*
 * Declares an abstract renderer contract on a GL surface view renderer, requiring pause, resume,
 * configuration, pre-termination and recreation hooks.
 */
using Tizen.TV.FLUX;
using Tizen.Applications;
using Tizen.NUI.BaseComponents;

namespace Common
{
    public abstract class IRenderer : GLSurfaceViewBaseRenderer
    {
        public abstract void Pause();
        public abstract void Resume();
        public abstract void SetFirstRenderPause(bool firstRenderPause);
        public abstract void SetConfig(string config);
        public abstract void PreTerminate();
        public abstract void NeedRecreation();
    }
}
