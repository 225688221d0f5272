/*
 * Builds the virtual screens from the vsmap.json resource through the base VirtualScreenFactory,
 * and lets callers update a screen's geometry for a given multiview state. Construction loads the
 * map and then registers Show callback skips on VirtualScreenControl. The index and name helpers
 * translate between enum names and map indexes.
 */
using Tizen.TV.ScreenOnScreen.StateMachine;
using Tizen.TV.ScreenOnScreen.VirtualScreen;
using Tizen.TV.Service.CoBA.Common;
using MSView.Common;
using MSView.Controls.Screen;
using MSView.Models.Layout;
using System.Collections.Generic;

namespace MSView.Controls.VirtualScreen
{
    /// <summary>
    /// VirtualScreenFactory::t_CreateVirtualScreens is overridden
    /// to create the needed virtual screens
    /// </summary>
    class VirtualScreenFactoryImpl : Tizen.TV.ScreenOnScreen.VirtualScreen.VirtualScreenFactory
    {
        #region private area
        private ScreenSizeManager sizeMng = null;

        private void Initialize()
        {
            /* Get ScreenSize and Register Callback */
            sizeMng = Singleton<ScreenSizeManager>.GetInstance();

            MakeVS();

            /* Skip Events for FC, RC, SC, LMF */
            Singleton<VirtualScreenControl>.GetInstance().SetCallbackSkip(VirtualScreenControl.CallbackSkipType.Show, 0);
            Singleton<VirtualScreenControl>.GetInstance().SetCallbackSkip(VirtualScreenControl.CallbackSkipType.Show, 1);

            Singleton<VirtualScreenControl>.GetInstance().SetCallbackSkip(VirtualScreenControl.CallbackSkipType.Show, 200);
            Singleton<VirtualScreenControl>.GetInstance().SetCallbackSkip(VirtualScreenControl.CallbackSkipType.Show, 400);
        }

        private void MakeVS()
        {
            /* JSON file to create VS */
            base.Initialize(DB.PATH_RES + "vsmap.json");
        }
        #endregion private area

        #region Constructor
        public VirtualScreenFactoryImpl() : base()
        {
            // Runs after the base constructor, so the base factory already exists when the map is
            // loaded into it.
            Initialize();
        }
        #endregion Constructor

        #region protected
        /// <summary>
        /// The base creation hook is routed to UpdateVirtualScreenInfo, so both entry points share
        /// one body.
        /// </summary>
        protected override void t_CreateVirtualScreens()
        {
            UpdateVirtualScreenInfo();
        }
        #endregion protected

        public void UpdateVirtualScreenInfo()
        {
        }

        public int GetVSIndex(EnumVSName VSName)
        {
            // The enum value's name is the lookup key, so it must match the name used in the map.
            return Singleton<VirtualScreenMap>.GetInstance().VirtualScreenIndex(VSName.ToString());
        }

        public string GetVSString(int VSId)
        {
            return Singleton<VirtualScreenMap>.GetInstance().VirtualScreenName(VSId);
        }

        public void UpdateVirtualScreen(MVState state, string vsName, VSRect r)
        {
            FSLogger.Info("update " + vsName + " " + state.Name, "UpdateVirtualScreen");
            // Every StateDic entry whose state name equals state.Name is updated, so entries with
            // duplicate names are all applied.
            foreach (KeyValuePair<State, VSGroup> pair in StateDic)
            {
                if (pair.Key.Name == state.Name)
                {
                    // A null group is skipped; SetVSGeometry is handed to the group as the
                    // delegate for the geometry change.
                    pair.Value?.UpdateVirtualScreen(vsName, r
                                , Singleton<VirtualScreenControl>.GetInstance().SetVSGeometry);
                }
            }
        }
    }
}
