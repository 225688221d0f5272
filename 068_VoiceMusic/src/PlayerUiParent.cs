/*
 * Base class for player UI modes. It ties each instance to UIUtils.ContrastEvent from construction
 * until Destroy, and it supplies no-op virtual defaults for visibility, keys, focus, content,
 * timing and TTS text, which subclasses override as needed.
 */
using Tizen;
using Tizen.NUI;
using Tizen.NUI.Binding;
using System.Diagnostics;
using VoiceAssistantMusicTextResources;

using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace VoiceMusic
{
    class PlayerUiParent
    {
        /// <summary>
        /// constructor
        /// </summary>
        public PlayerUiParent()
        {
            Log.Debug(Tags.Tag, "");
            // The subscription is made before a derived constructor body runs, so a subclass must
            // call base.Destroy() or its handler stays registered.
            UIUtils.ContrastEvent += OnContrastEvent;
        }

        public virtual void Destroy()
        {
            Log.Info(Tags.Tag, "");
            UIUtils.ContrastEvent -= OnContrastEvent;
        }

        public virtual void Show()
        {
        }
        public virtual void Hide()
        {
        }
        public virtual void RegisterKey()
        {
        }
        public virtual void UnregisterKey()
        {
        }
        public virtual void RestoreFocus()
        {
        }
        public virtual void UpdateContent(PlayerUiArg m_playerUiArg)
        {
            Log.Info(Tags.Tag, "");
        }

        public virtual void updateTimingInfo()
        {
        }

        public virtual string getTts()
        {
            return "";
        }

        /// <summary>
        /// Forwards to the virtual OnContrastChanged, so subclasses can react to contrast changes
        /// without handling the subscription themselves.
        /// </summary>
        void OnContrastEvent(object sender, bool bHighContrast)
        {
            OnContrastChanged(bHighContrast);
        }

        public virtual void OnContrastChanged(bool bHighContrast)
        {
        }

        
    }
}
