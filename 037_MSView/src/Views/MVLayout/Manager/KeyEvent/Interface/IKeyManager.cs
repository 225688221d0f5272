/*
 * Contract for key handling. ProcessKeyEvent returns a bool for each key, and an event asks for a
 * presentation view to be shown or hidden.
 */
using System;

using Tizen.TV.ScreenOnScreen.Common;
using MSView.Controls.Screen;

namespace MSView.Views.MVLayout.Manager.KeyEvent.Interface
{
    public delegate void DelegateRequestToChangeViewVisibility(MVPresentationConstants.PresentationViewType type, bool visible);

    public interface IKeyManager : IDisposable
    {
        void PreInitialize();

        void Initialize();

        void Terminate();

        bool ProcessKeyEvent(KeyManagerConstants.KeyData keyData);

        event DelegateRequestToChangeViewVisibility OnRequestToChangeViewVisibility;
    }
}
