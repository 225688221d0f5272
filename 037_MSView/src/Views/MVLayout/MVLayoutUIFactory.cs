/*
 * Holds the one screen-view data manager and the one presentation manager for the multiview
 * layout, and drives their lifecycle. Calls go in this order: PreInitialize, then Initialize, then
 * Terminate or OnAppTerminate. The static properties read both managers from the singleton
 * instance.
 */
using Tizen.TV.Service.CoBA.Common;
using MSView.Models;
using MSView.Views.MVLayout.Manager;
using MSView.Views.MVLayout.Interface;

namespace MSView.Views.MVLayout
{
    public class MVLayoutUIFactory : Singleton<MVLayoutUIFactory>
    {
        public IMVPresentationManager mvPresentationManager = null;

        public IMVScreenViewDataManager mvScreenViewDataManager = null;

        public MVLayoutUIFactory()
        {

        }

        /// <summary>
        /// Creates both managers, then pre-initializes the data manager before the presentation
        /// manager. The presentation manager is handed the Layout window layer to draw on.
        /// </summary>
        public void PreInitialize()
        {
            FSLogger.Info("MVLayoutUIFactory PreInitialize");

            mvScreenViewDataManager = new MVScreenViewDataManager();
            mvPresentationManager = new MVPresentationManager();
            mvScreenViewDataManager.PreInitialize();
            mvPresentationManager.PreInitialize(Singleton<MSWindowLayer>.GetInstance().GetLayer(MSWindowLayer.MSLayerType.Layout));
        }

        public void Initialize()
        {
            FSLogger.Info("MVLayoutUIFactory Initialize");
            mvScreenViewDataManager.Initialize();
            mvPresentationManager.Initialize();
        }

        /// <summary>
        /// Shuts down in the reverse of initialization order: presentation first, then data.
        /// </summary>
        public void Terminate()
        {
            FSLogger.Info("MVLayoutUIFactory Terminate");
            mvPresentationManager.Terminate();
            mvScreenViewDataManager.Terminate();
        }

        /// <summary>
        /// Only the data manager receives this notification.
        /// </summary>
        public void OnAppTerminate() {
            FSLogger.Info("MVLayoutUIFactory OnAppTerminate");
            mvScreenViewDataManager.OnAppTerminate();
        }

        /// <summary>
        /// Stays null until PreInitialize has run on the singleton.
        /// </summary>
        public static IMVPresentationManager PresentationManager
        {
            get
            {
                return GetInstance().mvPresentationManager;
            }
        }

        public static IMVScreenViewDataManager ScreenViewDataManager
        {
            get
            {
                return GetInstance().mvScreenViewDataManager;
            }
        }
    }
}
