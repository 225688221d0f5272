/*
 * Owns the map from screen slot to MVScreenView and answers lookups on it. PreInitialize builds
 * one view per resource ID from ResourceCenterControl, pairing slots and VS names in the same
 * order, and calls SetToReserved(slot, false) on each view. Initialize and Terminate then fan out
 * to every view. SetMVScreenView can put any view in any slot, so a view's slot can differ from
 * its VS name; Terminate restores VS-name order and resource IDs before releasing the views. Most
 * lookups index the map directly, so PreInitialize must have run and the slot must exist.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.ScreenOnScreen.VirtualScreen;
using Tizen.TV.Service.CoBA.Common;
using MSView.Common;
using MSView.Controls.Mobile;
using MSView.Controls.Screen;
using MSView.Models.MVLayout;
using MSView.Views.MVLayout.Interface;

namespace MSView.Views.MVLayout.Manager
{
    internal class MVScreenViewDataManager : IMVScreenViewDataManager
    {
        /// <summary>
        /// Keyed by screen slot. Each view's VSViewModel also carries its own ScreenInfo, VS name,
        /// VSID and resource ID, which the VSModel lookups search instead of the key.
        /// </summary>
        private Dictionary<ScreenInfo, MVScreenView> screenViewDic;

        public MVScreenViewDataManager()
        {
            FSLogger.Error("MVScreenDataManager Create");
        }

        /// <summary>
        /// Leaves the map null, so methods that index it directly cannot be used after this call.
        /// </summary>
        public void Dispose()
        {
            FSLogger.Error("Dispose()");

            if (screenViewDic != null)
            {
                screenViewDic.Clear();
                screenViewDic = null;
            }
        }

        public void PreInitialize()
        {
            FSLogger.Info("PreInitialize");
            screenViewDic = new Dictionary<ScreenInfo, MVScreenView>();

            List<int> rscIds = Singleton<ResourceCenterControl>.GetInstance().GetRscIDList();
            EnumVSName vsName = EnumVSName.VS1;
            ScreenInfo info = ScreenInfo.ScreenInfo1;

            // info++ is evaluated before info - 1, so each view gets the same slot as its key.
            // Example: with three resource IDs the views are (ScreenInfo1, VS1), (ScreenInfo2,
            // VS2) and (ScreenInfo3, VS3), in list order.
            foreach (int rscId in rscIds)
            {
                screenViewDic.Add(info++, new MVScreenView(info - 1, vsName++, rscId));
            }

            foreach (KeyValuePair<ScreenInfo, MVScreenView> dic in screenViewDic)
            {
                /* state is changed in mvscreenviewdatamanager as it has more/less screen infromation */
                dic.Value.SetToReserved(dic.Key, false);
            }
        }

        public void Initialize()
        {
            FSLogger.Info("Initialize");

            foreach (KeyValuePair<ScreenInfo, MVScreenView> dic in screenViewDic)
            {
                dic.Value.Initialize();
            }
        }

        public void Terminate()
        {
            FSLogger.Info("Terminate");

            // Restoring the order first means SetToReserved(true) and Terminate see each view at
            // the slot that matches its VS name.
            ResetScreenOrderByVSID();
            foreach (KeyValuePair<ScreenInfo, MVScreenView> dic in screenViewDic)
            {
                dic.Value.SetToReserved(dic.Key, true);
                dic.Value.Terminate();
            }
        }

        public void OnAppTerminate()
        {
            FSLogger.Error("OnAppTerminate");
            foreach (KeyValuePair<ScreenInfo, MVScreenView> dic in screenViewDic.OrEmptyIfNull())
            {
                dic.Value.DisposeAll();
            }
        }

        public MVScreenView GetMVScreenView(ScreenInfo screen)
        {
            // Throws KeyNotFoundException for a slot without a view.
            return screenViewDic[screen];
        }

        /// <summary>The view of a screen position (Screen1..Screen5 are the slots of the same number).</summary>
        public MVScreenView GetMVScreenView(Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition position)
        {
            // Relies on MVScreenPosition and ScreenInfo having equal numeric values for the same
            // screen.
            return GetMVScreenView((ScreenInfo)(int)position);
        }

        public void SetMVScreenView(ScreenInfo screen, MVScreenView screenView)
        {
            screenViewDic[screen] = screenView;
        }

        public void UpdateMVScreenViewRscID(ScreenInfo screen, int rscId)
        {
            FSLogger.Error($"UpdateMVScreenViewRscID screen:[{screen}] rscId:[{rscId}]");
            // Finds the view model by the ScreenInfo it stores, not by map key; nothing changes if
            // none matches.
            var viewModel = GetMVScreenViewVSModel(screen);
            viewModel?.UpdateResourceId(rscId);
        }

        public Dictionary<ScreenInfo, VSRect> GetScreenRectDictionary(ScreenType screenCount)
        {
            Dictionary<ScreenInfo, VSRect> returnVal = new Dictionary<ScreenInfo, VSRect>();

            // Covers slots 1 to NumOfViews whatever the screen count, and slots past the count get
            // a fixed 0,0,100x100 rect. Example: Screen3 with five views gives real rects for
            // slots 1-3 and the fixed rect for slots 4 and 5. Other ScreenType values get real
            // rects for every slot.
            for (ScreenInfo i = ScreenInfo.ScreenInfo1; i <= (ScreenInfo)CommonConfig.NumOfViews; i++)
            {
                View screenView = screenViewDic[i];

                FSLogger.Error($"View Position[{i}] : [{screenView.ScreenPosition.X},{screenView.ScreenPosition.Y}] Size : [{screenView.SizeWidth},{screenView.SizeHeight}]");

                if ((screenCount == ScreenType.Screen2 && (int)i > 2) ||
                    (screenCount == ScreenType.Screen3 && (int)i > 3) ||
                    (screenCount == ScreenType.Screen4 && (int)i > 4))
                {
                    returnVal.Add(i, new VSRect(0, 0, 100, 100));
                }
                else
                {
                    returnVal.Add(i, new VSRect((int)screenView.ScreenPosition.X, (int)screenView.ScreenPosition.Y,
                                               (int)screenView.SizeWidth, (int)screenView.SizeHeight));
                }
            }

            return returnVal;
        }

        public ScreenInfo GetFullScreenView()
        {
            // Returns the first slot among 1-5 whose unit width or unit height equals the maximum,
            // or Invalid when none does; all five slots must exist in the map.
            for (ScreenInfo i = ScreenInfo.ScreenInfo1; i <= ScreenInfo.ScreenInfo5; i++)
            {
                if (screenViewDic[i].UnitSizeWidth == ResolutionConfig.MaximumUnitWidth ||
                    screenViewDic[i].UnitSizeHeight == ResolutionConfig.MaximumUnitHeight)
                {
                    return i;
                }
            }

            return ScreenInfo.Invalid;
        }

        public List<int> GetRscIDList()
        {
            var rscIds = Singleton<ResourceCenterControl>.GetInstance().GetRscIDList();
            return rscIds;
        }

        public void ChangeScreenSize(ScreenInfo screen, int width, int height)
        {
            // The layout is updated after the size change, so it is computed with the new width
            // and height.
            screenViewDic[screen].ChangeScreenSize(width, height);
            screenViewDic[screen].UpdateLayout();
        }

        /// <summary>
        /// These VSModel lookups scan the views in map order and return the first match, or null.
        /// </summary>
        public IMVScreenViewVSModel GetMVScreenViewVSModelByVSID(int vsid)
        {
            foreach (var view in screenViewDic.Values)
            {
                if (view.VSViewModel.VSID == vsid)
                {
                    return view.VSViewModel;
                }
            }

            return null;
        }

        public IMVScreenViewVSModel GetMVScreenViewVSModelByRscID(int rscid)
        {
            foreach (var view in screenViewDic.Values)
            {
                if (view.VSViewModel.ResourceId == rscid)
                {
                    return view.VSViewModel;
                }
            }

            return null;
        }

        public IMVScreenViewVSModel GetMVScreenViewVSModel(EnumVSName vsName)
        {
            foreach (var view in screenViewDic.Values)
            {
                if (view.VSViewModel.VSName == vsName)
                {
                    return view.VSViewModel;
                }
            }

            return null;
        }

        public IMVScreenViewVSModel GetMVScreenViewVSModel(ScreenInfo screenInfo)
        {
            foreach (var view in screenViewDic.Values)
            {
                if (view.VSViewModel.ScreenInfo == screenInfo)
                {
                    return view.VSViewModel;
                }
            }

            return null;
        }

        public string GetMvScreenViewTTSString(ScreenInfo screenInfo)
        {
            return screenViewDic[screenInfo].GetTTSString();
        }

        private void ResetScreenOrderByVSID()
        {
            // Built in a separate map so the live map is not modified while it is enumerated. Each
            // view is keyed by the slot of its VS name, from VS1 to ScreenInfo1 through VS5 to
            // ScreenInfo5. Views with other names stay where they are, and two views with the same
            // VS name would make Add throw.
            Dictionary<ScreenInfo, MVScreenView> tempScreenViewOrderDic = new Dictionary<ScreenInfo, MVScreenView>();
            foreach (var view in screenViewDic.Values)
            {
                FSLogger.Error($"Before ResetScreenOrderByVSID {view.VSViewModel.VSID} : {view.VSViewModel.ScreenInfo}");
                switch (view.VSViewModel.VSName)
                {
                    case EnumVSName.VS1:
                        tempScreenViewOrderDic.Add(ScreenInfo.ScreenInfo1, view);
                        break;
                    case EnumVSName.VS2:
                        tempScreenViewOrderDic.Add(ScreenInfo.ScreenInfo2, view);
                        break;
                    case EnumVSName.VS3:
                        tempScreenViewOrderDic.Add(ScreenInfo.ScreenInfo3, view);
                        break;
                    case EnumVSName.VS4:
                        tempScreenViewOrderDic.Add(ScreenInfo.ScreenInfo4, view);
                        break;
                    case EnumVSName.VS5:
                        tempScreenViewOrderDic.Add(ScreenInfo.ScreenInfo5, view);
                        break;
                    default:
                        break;
                }
            }

            // Example: if the VS2 view sits in ScreenInfo1, it moves back to ScreenInfo2 and its
            // view model's ScreenInfo is updated to match.
            foreach (var pair in tempScreenViewOrderDic)
            {
                FSLogger.Error($"After ResetScreenOrderByVSID {pair.Value.VSViewModel.VSID} : {pair.Key}");
                pair.Value.VSViewModel.UpdateScreenInfo(pair.Key);
                screenViewDic[pair.Key] = pair.Value;
            }

            // Resource IDs are then reassigned in list order to slots 1, 2 and onward, matching
            // the pairing PreInitialize made.
            FSLogger.Error("Reset RscID");
            var rscIds = Singleton<ResourceCenterControl>.GetInstance().GetRscIDList();
            ScreenInfo index = ScreenInfo.ScreenInfo1;
            foreach (var rscId in rscIds)
            {
                var viewModel = screenViewDic[index].VSViewModel;
                FSLogger.Info($"{index} Reset RscID => {viewModel.ScreenInfo}|{viewModel.VSName}|{viewModel.VSID}|{viewModel.ResourceId}");

                viewModel.UpdateResourceId(rscId);
                index++;
            }
        }
    }
}
