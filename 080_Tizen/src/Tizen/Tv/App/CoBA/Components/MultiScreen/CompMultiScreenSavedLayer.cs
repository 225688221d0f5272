/*
 * Lists saved multi-view layouts as child tiles and refreshes them when saved data or a
 * home-launch config value changes. Run subscribes to the saved-data event, to Bixby open/close
 * handlers when on the home sidebar, and to one config key; OnExit removes the same subscriptions,
 * so the two lists must stay paired. CompMultiScreenSavedLayerList supplies the child IDs by
 * reading every saved data name in reversed order and mapping each to a tile class. The single
 * element renders layout JSON for this instance. A Bixby "open" request selects the child whose
 * instance ID equals the requested preset.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI.Components;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.ScreenOnScreen;
using Tizen.Tv.App.CoBA.Components.MultiScreen;
using Tizen.TV.Service.CoBA.Common;
using MSView.Controls;
using Tizen.TV.Service.CoBA.Core.Manager;
using Control = CompMultiScreen.CompMultiScreen.Control;
using MMOSaveData = Tizen.TV.ScreenOnScreen.MMOSaveData;

namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
    public class CompMultiScreenSavedLayer : Component, IBixbyHandler, IConfigIntListener
    {
        public static readonly string CLASS_ID = "d/multiscreen.saved.layer";
        /// <summary>
        /// Kept const because OnBixbyAction uses it as a switch case label, which needs a
        /// compile-time constant.
        /// </summary>
        const string bixbyItemName = "MultiViewSaved";
        string bixbyActionIdOpen = "tvLauncher.Open";
        string bixbyActionIdClose = "tvLauncher.Close";

        public CompMultiScreenSavedLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.Info("[MVP] Construct CompMultiScreenSavedLayer");
            Elements = new Element[]
            {
                new CompMultiScreenSavedLayerElement(this)
            };
            CurrentElement = Elements[0];
            // Pairs this component with the list cache whose GetItems decides which child tiles
            // exist.
            m_control = new ComponentControl(this, new CompMultiScreenSavedLayerList());
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            // Subscriptions are made only after base.Run, and UnregisterCallback in OnExit removes
            // them.
            RegisterCallback();
            Singleton<AutoRotationControl>.GetInstance().Initialize();
        }

        public override void OnExit()
        {
            FSLogger.Error("[MVP]", "OnExit");
            base.OnExit();
            UnregisterCallback();
            // Balances the Initialize call made in Run.
            Singleton<AutoRotationControl>.GetInstance().Terminate();
        }

        private void RegisterCallback()
        {
            FSLogger.Error("[MVP] RegisterCallback", "RegisterCallback");
            Singleton<Control.MMODataControl>.GetInstance().OnSavedDataChanged += OnSaveDataChangedEvent;
            // UnregisterCallback tests the same flag, so handlers are removed only under the
            // condition they were added.
            if (Common.IsHomeSidebar)
            {
                Singleton<BixbyManager>.GetInstance().RegisterHandler(bixbyActionIdOpen, bixbyItemName, this);
                Singleton<BixbyManager>.GetInstance().RegisterHandler(bixbyActionIdClose, bixbyItemName, this);
            }
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.N_MC_MV_HOME_LAUNCHED, this);
        }

        private void UnregisterCallback()
        {
            FSLogger.Error("[MVP] UnregisterCallback", "UnregisterCallback");
            Singleton<Control.MMODataControl>.GetInstance().OnSavedDataChanged -= OnSaveDataChangedEvent;
            if (Common.IsHomeSidebar)
            {
                Singleton<BixbyManager>.GetInstance().UnregisterHandler(bixbyActionIdOpen, bixbyItemName);
                Singleton<BixbyManager>.GetInstance().UnregisterHandler(bixbyActionIdClose, bixbyItemName);
            }
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.N_MC_MV_HOME_LAUNCHED, this);
        }

        static public Component Alloc(Component parent, string instanceId)
        {
            return new CompMultiScreenSavedLayer(parent, instanceId);
        }

        private void OnSaveDataChangedEvent()
        {
            // The reload is queued through FSEventManager with this component as target instead of
            // running directly inside the data-control callback.
            FSEventManager.Send(o =>
            {
                FSLogger.Error("[MVP] OnSaveDataChangedEvent", "OnSaveDataChangedEvent");

                // ReloadChild comes first so the new child set from GetSavedTiles exists before
                // UpdateAll refreshes it.
                ReloadChild();
                UpdateAll();
            }, new FSEventManager.Object(this));
        }

        public void OnBixbyAction(BixbyActionRequestEventArgs param)
        {
            string item = param.Parameters.GetItem<string>("item");
            string action = param.Parameters.GetItem<string>("action");
            string multiViewPreset = param.Parameters.GetItem<string>("multiViewPreset");
            FSLogger.Error("[MVP] item:" + item + " action:" + action + " multiViewPreset:" + multiViewPreset);

            switch (item)
            {
                case bixbyItemName:
                    switch (action)
                    {
                        case "open":

                            // Every child whose InstanceID matches the preset is selected. For
                            // example, preset "P1" with children "P1" and "P2" selects only "P1".
                            // With no match, nothing happens.
                            if (ChildAll() != null)
                            {
                                foreach (Component c in ChildAll())
                                {
                                    FSLogger.Debug("[MVP] OnSelected conponent.InstanceID:[" + c.InstanceID + "] multiViewPreset:[" + multiViewPreset + "]");
                                    if (c.InstanceID == multiViewPreset)
                                    {
                                        c.OnSelected(c.CurrentElement);
                                    }
                                }
                            }
                            break;

                        case "close":

                            break;

                        default:
                            FSLogger.Debug("[MVP] invalid bixby parameters action:" + action);
                            break;
                    }

                    break;

                default:
                    break;
            }
        }

        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.Info(string.Format("[MVP] OnChange key:[{0}] value:[{1}]", key, changedValue));
            switch (key)
            {
                case FSConfigAdapter.IntKey.N_MC_MV_HOME_LAUNCHED:
                    // Only UpdateAll is called here. The child set is not rebuilt, because this
                    // key does not change which saved layouts exist.
                    UpdateAll();
                    break;
                default:
                    break;
            }
        }
    }

    public class CompMultiScreenSavedLayerElement : Element
    {
        string instanceId;

        public CompMultiScreenSavedLayerElement(Entity parent) : base(parent, null)
        {
            // The parent's instance ID is captured once and later passed to ResourceMultiScreen to
            // pick this layer's layout data.
            instanceId = parent.InstanceID;
        }

        public override void Update()
        {
            // UIJson is rebuilt from the Layout_Saved resource on every Update rather than cached.
            UIJson = UIData();
        }

        private string UIData()
        {
            var resData = new ResourceMultiScreen();
            return resData.Data(ResourceMultiScreen.UIType.Layout_Saved, instanceId);
        }
    }

    public class CompMultiScreenSavedLayerList : ComponentCache
    {
        public CompMultiScreenSavedLayerList()
        {
        }

        public override bool GetItems(out string[] items)
        {
            items = GetSavedTiles();
            // Always reports success, even when no saved data exists and the array is empty.
            return true;
        }

        private string[] GetSavedTiles()
        {
            FSLogger.Error("[MVP] GetSavedTiles");
            List<string> tiles = new List<string>();
            List<string> dataList = Singleton<Control.MMODataControl>.GetInstance().GetAllDataNames();
            // Tiles are produced in the reverse of the order GetAllDataNames returns.
            dataList.Reverse();
            foreach (string dataName in dataList)
            {
                MMOSaveData.MMOSaveData data = Singleton<Control.MMODataControl>.GetInstance().GetDataByName(dataName);
                // Names whose data lookup returns null are skipped, so there can be fewer tiles
                // than names.
                if (data != null)
                {
                    FSLogger.Error("Data:" + data.name);
                    // Any MLED style other than None or Mosaic gets the MLED multi-HDMI saved
                    // tile. For example, reversed names [B, A], where B is Mosaic and A has
                    // another MLED style, give [saved tile for B, MLED tile for A].
                    if (data.mledStyle != MMOSaveData.MLEDStyle.None && data.mledStyle != MMOSaveData.MLEDStyle.Mosaic)
                    {
                        // The data name is passed to ComponentID along with the class ID, so each
                        // tile is identified by its saved-data name.
                        tiles.Add(Component.ComponentID("d/multiscreen.mled.multihdmi.saved", dataName));
                    }
                    else
                    {
                        tiles.Add(Component.ComponentID(CompMultiScreenSavedTile.CLASS_ID, dataName));
                    }
                }
            }

            foreach (string clsid in tiles)
            {
                FSLogger.Error("[MVP] " + clsid);
            }

            return tiles.ToArray();
        }
    }
}
