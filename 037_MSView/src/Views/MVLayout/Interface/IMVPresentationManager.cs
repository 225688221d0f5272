/*
 * Contract for the multi-view presentation layer. PreInitialize takes the NUI Layer to draw into,
 * apart from Initialize, and GetMyRootView exposes the root view. Four events report a finished
 * layout change, a sync update for an animated screen, an animation to play, and key events for
 * the screen saver.
 */
using System;
using Tizen.NUI;
using Tizen.TV.ScreenOnScreen.Common;
using static MSView.Models.Layout.MVAnimation;

namespace MSView.Views.MVLayout.Interface
{
    public delegate void DelegateLayoutChangedDone();
    public delegate void DelegateLayoutSyncUpdateDone(MVInfo.MVScreenPosition animatedScreen);
    public delegate void DelegatePlayLayoutChangeAnimation(AnimationInfo info);
    public delegate void DelegateKeyEventForScreenSaver();

    public interface IMVPresentationManager : IDisposable
    {
        void PreInitialize(Layer layer);

        void Initialize();

        void Terminate();

        MVRootView GetMyRootView();

        event DelegateLayoutChangedDone OnLayoutChangedDone;

        event DelegatePlayLayoutChangeAnimation OnPlayLayoutChangeAnimation;

        event DelegateLayoutSyncUpdateDone OnLayoutSyncUpdateDone;

        event DelegateKeyEventForScreenSaver OnKeyEventForScreenSaver;
    }
}
