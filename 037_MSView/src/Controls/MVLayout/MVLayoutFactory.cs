/*
 * Keeps one shared layout data manager and one screen data manager, set up in two stages.
 * PreInitialize creates and initializes the layout manager, then PreInitializeAsync creates the
 * screen manager and starts the layout manager's async setup, so PreInitialize must run first.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using MSView.Controls.Screen;
using MSView.Controls.MVLayout.Interface;
using MSView.Controls.MVLayout.Manager;

namespace MSView.Controls.MVLayout
{
    class MVLayoutFactory: Singleton<MVLayoutFactory>
    {
        public IMVLayoutDataManager mvLayoutDataManager = null;
        public IMVScreenDataManager mvScreenDataManager = null;

        public MVLayoutFactory()
        {
        }

        public void PreInitialize()
        {
            FSLogger.Info("MVLayoutFactory PreInitialize");
            mvLayoutDataManager = new MVLayoutDataManager();
            mvLayoutDataManager.Initialize();
        }

        public void PreInitializeAsync()
        {
            FSLogger.Info("MVLayoutFactory PreInitializeAsync");
            mvScreenDataManager = new MVScreenDataManager();
            mvScreenDataManager.Initialize();
            mvLayoutDataManager.InitializeAsync();
        }

        public void Terminate()
        {
            FSLogger.Info("MVLayoutFactory Terminate");
        }

        /// <summary>
        /// Reads the singleton's field, so it returns null until PreInitialize has run.
        /// </summary>
        public static IMVLayoutDataManager LayoutDataManager
        {
            get { return GetInstance().mvLayoutDataManager; }
        }

        /// <summary>
        /// Returns null until PreInitializeAsync has run.
        /// </summary>
        public static IMVScreenDataManager ScreenDataManager
        {
            get { return GetInstance().mvScreenDataManager; }
        }
    }
}
