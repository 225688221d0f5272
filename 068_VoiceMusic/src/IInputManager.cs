/*
 * Converts raw input into typed events. Window key events enter through KeyEvent and app-control
 * JObject payloads through AppControlEvent. The manager then raises key, voice, UI, sign-in,
 * search-result, preload, visibility and default-player events.
 */
using System;
using Newtonsoft.Json.Linq;

namespace VoiceMusic
{
    internal interface IInputManager
    {
        event EventHandler<KeyEventArgs> notifyKeyEvent;
        event EventHandler<MusicEventArgs> notifyVoiceEvent;
        event EventHandler<UIEventArgs> notifyInitialUIEvent;
        event EventHandler<bool> notifyBTConnectedEvent;
        event EventHandler<UIEventArgs> notifyUIEvent;
        event EventHandler<SigninEventArgs> notifySigninEvent;
        event EventHandler<NLGType> notifyNLGDoneEvent;
        event EventHandler notifyInvalidMessage;
        event EventHandler<SearchMusicResultEventArgs> notifySearchMusicResult;
        event EventHandler<PreloadAppEventArgs> preloadAppEvent;
        event EventHandler<UiVisibilityEventArgs> uiVisibilityEvent;
        event EventHandler<DefaultPlayerEventArgs> defaultPlayerEvent;

        /// <summary>
        /// Takes Tizen.NUI.Window.KeyEventArgs, fully qualified so it does not clash with the app's
        /// own KeyEventArgs that notifyKeyEvent carries.
        /// </summary>
        void KeyEvent(object sender, Tizen.NUI.Window.KeyEventArgs s);
        void AppControlEvent(JObject s);
        void UpdateBixbyState(VoiceMusicScreenState screenState);
        void RequestNlg(NlgArgs nlgArgs);
    }
}
