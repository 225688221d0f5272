using System.Collections.Generic;
using Tizen.Applications;

namespace Tizen.TV.Service.CoBA.BPI
{
    /// <summary>
    /// A program (or CoBA's own main) that a presentation plug-in runs: CoBA.Initialize registers it
    /// with BPIBase.RegisterApp, and the plug-in's application hands every life-cycle call on to
    /// each registered one, in the order they were registered.
    /// </summary>
    public interface BPIMain
    {
        string Title { get; }

        void OnCreate();

        void OnTerminate();

        void OnPause();

        void OnResume();

        void OnShow();

        void OnHide();

        void OnLowMemory();

        void OnLocaleChanged(string changedLocale);

        void OnAppControlReceived(AppControlEventArgs e);
    }

    /// <summary>
    /// An app control as the plug-in hands it to BPIMain.OnAppControlReceived: its extra data as
    /// a dictionary (never null), the caller's app id, and the received app control itself.
    /// </summary>
    public class AppControlEventArgs
    {
        public Dictionary<string, string> control;

        public string CallerAppId;

        public ReceivedAppControl receivedApp;
    }
}
