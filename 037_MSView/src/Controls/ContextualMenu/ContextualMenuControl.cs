/*
 * Relays contextual-menu actions. Mode requests go to ModeControl, sound-distribution focus and
 * selection events go to SoundDistributionControl, and a key-change notice is passed on to
 * OnContextualMenuKeyChanged subscribers.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.FLUX;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using MSView.Controls.Sound;
using MSView.Models.Multiview;
using MSView.Controls.Layout;
using MSView.Models.CoBAComponent;

namespace MSView.Controls.ContextualMenu
{
    internal class ContextualMenuControl : Singleton<ContextualMenuControl>
    {
        public delegate void DelegateContextualMenuKeyChanged();
        public event DelegateContextualMenuKeyChanged OnContextualMenuKeyChanged;

        public void RequestModeChange(MVMode mode)
        {
            Singleton<ModeControl>.GetInstance().RequestChangeMode(mode);
        }

        public void OnSoundDistributionFcousChangeEvent(bool focus)
        {
            Singleton<SoundDistributionControl>.GetInstance().OnSoundDistributionFcousChangeEvent(focus);
        }

        public void OnSoundDistributionSelectedEvent(int screenIndex)
        {
            Singleton<SoundDistributionControl>.GetInstance().OnSoundDistributionSelectedEvent(screenIndex);
        }

        public void InvokeContextualMenuKeyChanged()
        {
            // With no subscribers the null-conditional call does nothing, because this event has
            // no empty default handler.
            OnContextualMenuKeyChanged?.Invoke();
        }
    }
}
