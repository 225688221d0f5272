/*
 * Sends start-mode when the light home turns on and end-mode when it turns off, with no delay or
 * readiness checks.
 */
using Tizen.TV.FLUX;

namespace VoiceMusic
{
    class TvModeLuxoLightHome : TvMode
    {
        public TvModeLuxoLightHome()
        : base(TvModeEnum.LuxoLightHome)
        {
            Luxo.LightHomeStateEvent += OnLightHomeStateChange;
        }

        public override void Destroy()
        {
            Luxo.LightHomeStateEvent -= OnLightHomeStateChange;
            base.Destroy();
        }

        /// <summary>
        /// Each state change maps directly to one event, so repeated on or off events are forwarded
        /// unchanged.
        /// </summary>
        void OnLightHomeStateChange(object sender, Luxo.LightHomeStateEventArgs ea)
        {
            if (ea.IsOn)
            {
                SendStartModeEvent();
            }
            else
            {
                SendEndModeEvent();
            }
        }
    }
}
