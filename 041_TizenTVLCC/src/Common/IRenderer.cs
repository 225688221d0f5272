/*
 * Abstract renderer contract built on GLSurfaceViewBaseRenderer, declaring the pause, resume,
 * configuration, weather data, termination and render-lock hooks that each concrete renderer must
 * supply.
 */
using Tizen.TV.FLUX;

namespace Tizen.TV.LCC.Common
{
    public abstract class IRenderer : GLSurfaceViewBaseRenderer
    {
        public abstract void Pause();
        public abstract void Resume();
        public abstract void SetFirstRenderPause(bool firstRenderPause);
        public abstract void SetConfig(string config);
        public abstract void SetWeatherInfo(string weatherInfo);
        public abstract void PreTerminate();
        public abstract void NeedRecreation();        
        public abstract object GetRenderLock();
    }
}
