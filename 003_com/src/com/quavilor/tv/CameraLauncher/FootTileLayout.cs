/*
 * Shows camera services as tiles in a grouped ServiceTileLayout, fed from the grouped list held by
 * the CameraServiceProvider singleton. The constructor runs SetupTile, which registers
 * OnUpdateTile as the provider's update delegate, copies the groups into serviceTileListData and
 * builds a new ServiceTileLayout. Later provider updates replace the data only when the outer list
 * differs. serviceTileListData is the shared state: clicks look up the CameraService through the
 * event's group and item indexes, and either open an add-to-home popup or launch the app, normally
 * or on multiview. Focus changes speak the group name, title and subtitle through TtsService,
 * except the first one.
 */
using System.Collections.Generic;
using Tizen;
using Tizen.NUI;
using Tizen.NUI.Components;
using static com.quavilor.tv.CameraLauncher.ServiceTileLayout;
using Tizen.TV.FLUX.Component;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.CoBA.Common;
using CameraLauncher.src.service;
using System.Linq;
using System;
using CameraLauncher.src.Presenter.Popup;

namespace com.quavilor.tv.CameraLauncher
{

    class FootTileLayout : Component
	{
        private static AppManager appManager = new AppManager();
        /// <summary>
        /// Holds the number of groups, not items: 3 groups of 2 services each give 3.
        /// </summary>
        int tileCount = 0;
        /// <summary>
        /// Set only at construction, so the TTS skip happens once per instance and SetupTile does
        /// not re-arm it.
        /// </summary>
        bool firstTimeEnter = true;
        /// <summary>
        /// Created on the first click that qualifies for add-to-home and reused with Show on later
        /// clicks.
        /// </summary>
        AddtoHomePopup AddtoHomePopup = null;
        private static Dictionary <string, bool> isFirstEnterMap = new Dictionary<string, bool>();

        public Layout layout
        {
            get;
        }

        private ServiceTileLayout serviceTileLayout;
        /// <summary>
        /// The outer list holds groups and each inner list the services in one group; the indexes
        /// match GroupIndex and ItemIndex of the list events.
        /// </summary>
        private List<List<CameraService>> serviceTileListData;

        private const int focusedTileWidth = 58;
        private const int unFocusedTileWidth = 49;
        private const int tileGap = 2;
        private const int baseListPadding = 4;

        public FootTileLayout()
        {
            serviceTileListData = new List<List<CameraService>>();
            layout = new Layout();
            layout.Name = "1-2-1";

            layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillAmountInRequest;
            layout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillAmountInRequest;

            SetupTile();
            firstTimeEnter = true;
        }

        public void OnUpdateTile(List<List<CameraService>> cameraServiceList)
        {

            // SequenceEqual compares the inner lists with List's default reference equality, so
            // new inner list objects with the same contents still count as a change, while the
            // same inner list objects in the same order do not.
            if (!cameraServiceList.SequenceEqual(serviceTileListData))
            {
                Log.Info("CameraLauncher", String.Format("UpdateTile called, before {0}, after {1}", serviceTileListData.Count, cameraServiceList.Count));
                // The list view gets the new data before the field is replaced; the field then
                // keeps the caller's list reference, so later click lookups index the same data
                // the view shows.
                serviceTileLayout.ResetData(cameraServiceList);
                serviceTileListData = cameraServiceList;
                UpdateTileLayout();
            }
        }

        public void AdjustAfterRotating()
        {
            serviceTileLayout?.AdjustAfterRotating();
        }

        /// <summary>
        /// hide the add-to-home popup
        /// </summary>
        public void HidePopup()
        {
            if (AddtoHomePopup != null)
                AddtoHomePopup.Hide();
        }

        /// <summary>
        /// Setup data for tile
        /// </summary>
        public void SetupTile()
        {
            Log.Info("CameraLauncher", "InitData");

            int tileCount_ = 0;
            // Cleared so that calling SetupTile again does not append the groups a second time.
            serviceTileListData.Clear();
            // From here on the provider can push new lists into OnUpdateTile.
            Singleton<CameraServiceProvider>.GetInstance().SetUpdateTileDelegate(OnUpdateTile);
            List<List<CameraService>> cameraServiceList = Singleton<CameraServiceProvider>.GetInstance().GetCameraServiceList();
            tileCount_ = cameraServiceList.Count;

            cameraServiceList.ForEach(cameraServicePair =>
            {
                cameraServicePair.ForEach(cameraService =>
                {
                    Log.Info("CameraLauncher", "==================== CameraService Type - " + cameraService.Type + " ====================");
                    Log.Info("CameraLauncher", "AppId:" + cameraService.AppId);
                    Log.Info("CameraLauncher", "PackageId:" + cameraService.PackageId);
                    Log.Info("CameraLauncher", "IconName:" + cameraService.IconName);
                    Log.Info("CameraLauncher", "LabelName:" + cameraService.LabelName);
                    Log.Info("CameraLauncher", String.Format("WithMultiview:{0}", cameraService.WithMultiview));
                });
                // Each group is added as the same list object the provider returned; only the
                // outer list is new.
                serviceTileListData.Add(cameraServicePair);
            });

            tileCount = tileCount_;
            // The previous list view is taken out of the layout before a new one is built from the
            // refreshed data and subscribed to click and focus events.
            layout.Remove(serviceTileLayout);
            layout.LayoutParam.Align = Aligns.Center;
            serviceTileLayout = new ServiceTileLayout(serviceTileListData);
            serviceTileLayout.ItemClickEvent += ServiceListItemClick;
            serviceTileLayout.FocusChangedEvent += ServiceListFocusChangedEvent;
            layout.Add(serviceTileLayout);
            UpdateTileLayout();
        }

        public void UpdateTileLayout()
        {
            layout.UpdateLayout();
        }

        /// <summary>
        /// return tts value
        /// </summary>
        /// <returns></returns>
        public string GetTtsString()
        {
            string ttsString = "";
            int dataCount = Utils.GetMultiGroupLength(serviceTileListData);

            // With no data the speech text is empty; one item uses the singular resource, and any
            // other count the plural one, so 3 gives "3," followed by the plural text.
            if (dataCount == 0)
            {
                Log.Info("CameraLauncher", "no valid data, return");
                return ttsString;
            }
            else if (dataCount == 1)
                ttsString = dataCount.ToString() + "," + CameraLauncherTextResource.res.Resources.TV_SID_VOICE_GUIDE_ITEM;
            else
                ttsString = dataCount.ToString() + "," + CameraLauncherTextResource.res.Resources.TV_SID_VOICE_GUIDE_TIMTES;



            // Title and subtitle come from the loaded tile at group 0, item 0, while the group
            // name comes from the focused item; if that view is not a loaded MImageTileBottom06,
            // only the count part is returned.
            var itemView = serviceTileLayout?.GetLoadedItemView(0, 0); 
            MImageTileBottom06 tile = itemView as MImageTileBottom06;
            string groupName = serviceTileLayout?.GetFocusItemGroupName();

            if (null != tile)
            {
                ttsString += "," + groupName +","+ tile.mTitleText.Text + "," + tile.mSubTitleText.Text;
            }
            return ttsString;
        }

        private void ServiceListFocusChangedEvent(object sender, FocusChangedEventArgs e)
        {
            var listH = sender as ListH;
            string FocusChangedScript = "";
            Log.Info("CameraLauncher", "FocusChange");
            // Events without an item view are only logged and produce no speech.
            if (e.ItemView != null)
            {
                Log.Info("CameraLauncher", string.Format("FocusChange, group={0}, item={1}", e.GroupIndex, e.ItemIndex));
                // The first focus event after construction clears the flag and returns without
                // speaking.
                if (firstTimeEnter)
                {
                    firstTimeEnter = false;
                    Log.Info("CameraLauncher", "first time focus, ignore tts");
                    return;
                }

                var itemView = e.ItemView;
                MImageTileBottom06 app = itemView as MImageTileBottom06;
                string groupName = serviceTileLayout?.GetFocusItemGroupName();
                // If the focused view is not an MImageTileBottom06, the script stays empty and
                // TtsPlay still receives it.
                if (null != app)
                {
                    FocusChangedScript += groupName + "," + app.mTitleText.Text + "," + app.mSubTitleText.Text;
                }
                
                Log.Info("CameraLauncher", "script : " + FocusChangedScript);
                Singleton<TtsService>.GetInstance().TtsPlay(FocusChangedScript);
            }
        }

        /// <summary>
        /// foot tile ownFocus
        /// </summary>
        /// <returns></returns>
        public bool TryOwnFocus(int groupIndex = 0, int itemIndex = 0)
        {
            // Returns whatever SetFocusTo reports; with no arguments it targets group 0, item 0.
            return serviceTileLayout.SetFocusTo(groupIndex, itemIndex);
        }

        private void ServiceListItemClick(object sender, ItemClickEventArgs e)
        {
            Log.Info("CameraLauncher", String.Format("Click index- {0}, LaunchApp : {1}, WithMultiview : {2}",
                e.ItemIndex, serviceTileListData[e.GroupIndex][e.ItemIndex].AppId, serviceTileListData[e.GroupIndex][e.ItemIndex].WithMultiview));

            // Indexes from the event are used directly against serviceTileListData, which
            // OnUpdateTile keeps in step with what the list view shows.
            string appId = serviceTileListData[e.GroupIndex][e.ItemIndex].AppId;
            string packageId = serviceTileListData[e.GroupIndex][e.ItemIndex].PackageId;
            bool bAvailable = Singleton<AddToHomeService>.GetInstance().IsAvailableAddToHome(appId, packageId);
            bool isAppStoreId = CameraServiceProvider.GetIsAppStoreId(appId);
            bool isCheckedBox = Singleton<CameraServiceListSetting>.GetInstance().GetNotShowAgainChecked(serviceTileListData[e.GroupIndex][e.ItemIndex].PackageId);

            Log.Info("CameraLauncher", String.Format("appId={0} isAppStoreId={1} bAvailable={2} isCheckedBox = {3}", appId, isAppStoreId, bAvailable, isCheckedBox));
            // The popup path needs all three: an app store id, add-to-home being available, and
            // "do not show again" left unchecked for the package. Every other case launches the
            // app.
            if(isAppStoreId && bAvailable && !isCheckedBox)
            {
                if(AddtoHomePopup == null)
                {
                    AddtoHomePopup = new AddtoHomePopup(serviceTileListData[e.GroupIndex][e.ItemIndex]);
                }
                else AddtoHomePopup.Show(serviceTileListData[e.GroupIndex][e.ItemIndex]);
            }
            else
            {
                // The KPI log is sent only on the launch path, using the service's label name.
                KPISender.sendKPILogForSelectApp(serviceTileListData[e.GroupIndex][e.ItemIndex].LabelName);
                // Multiview launches pass only the AppId, while a normal launch passes the whole
                // CameraService.
                if (serviceTileListData[e.GroupIndex][e.ItemIndex].WithMultiview)
                {
                    Singleton<AppLauncherService>.GetInstance().LaunchAppOnMultiview(serviceTileListData[e.GroupIndex][e.ItemIndex].AppId);
                }
                else
                {
                    Singleton<AppLauncherService>.GetInstance().LaunchApp(serviceTileListData[e.GroupIndex][e.ItemIndex]);
                }
            }
        }


        public void DestoryView()
        {
            // The popup goes first, then the handlers are detached so the list view no longer
            // calls back into this object, and finally the list view itself is destroyed.
            AddtoHomePopup?.DestroyView();
            serviceTileLayout.ItemClickEvent -= ServiceListItemClick;
            serviceTileLayout.FocusChangedEvent -= ServiceListFocusChangedEvent;
            serviceTileLayout?.DestroyView();
        }
    }
}
