/*
 * Builds the promotion cards shown for the camera service categories. Init fills a dictionary with
 * one image pair and message per category key, registers for the terminate event, gives
 * OnUpdatePromotions to CameraServiceProvider as its update callback, then calls it once with the
 * current service list. Each update rebuilds the shared listPromtion, with one card per service
 * group keyed by that group's first Category, and raises FTE_PAGE_UPDATE_WITH_PROMOTIN_DATA.
 * Readers use GetDatas and IsDataReady.
 */
using System;
using System.Collections.Generic;
using Tizen;
using Tizen.Multimedia;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;


namespace com.quavilor.tv.CameraLauncher
{
    /// <summary>
    /// A struct: reading it out of the dictionary or list gives a copy, so setting properties on
    /// that copy leaves the stored item unchanged.
    /// </summary>
    internal struct ItemPromotion
    {
        public ImageBuffer Image { get; set; }
        public ImageBuffer ImagePortrait { get; set; }
        public string Message { get; set; }

    }

    internal class PromotionDatas : Singleton<PromotionDatas>
    {
        /// <summary>
        /// Filled only by Init with Dictionary.Add, so a second Init without a clear throws
        /// ArgumentException on the first duplicate key.
        /// </summary>
        private Dictionary<string, ItemPromotion> dicPromotions = new Dictionary<string, ItemPromotion>();

        /// <summary>
        /// Static and returned as is by GetDatas, so callers hold the same list that each update
        /// clears and refills.
        /// </summary>
        public static List<ItemPromotion> listPromtion = new List<ItemPromotion>();

        PromotionDatas()
        {

        }

        public void Init()
        {
            ItemPromotion item1 = new ItemPromotion();
            item1.Image = new ImageBuffer(ResourceUtility.GetResourcePath(LocalPath.ThemeResourcePath, Constants.CAM_IMG_FTE_0));
            item1.ImagePortrait = new ImageBuffer(ResourceUtility.GetResourcePath(LocalPath.ThemeResourcePath, Constants.CAM_IMG_FTE_P_0));
            item1.Message = CameraLauncherTextResource.res.Resources.TV_SID_CE_CBNOV_GET_TOTHER_VIDEO_CALLS;
            dicPromotions.Add(Constants.VIDEO_CALL_CATEGORY, item1);

            ItemPromotion item2 = new ItemPromotion();
            item2.Image = new ImageBuffer(ResourceUtility.GetResourcePath(LocalPath.ThemeResourcePath, Constants.CAM_IMG_FTE_1));
            item2.ImagePortrait = new ImageBuffer(ResourceUtility.GetResourcePath(LocalPath.ThemeResourcePath, Constants.CAM_IMG_FTE_P_1));
            item2.Message = CameraLauncherTextResource.res.Resources.TV_SID_CE_CCOCT_VIEW_POSTURE_WATCHING_VIDEO_WORKOUTS;
            dicPromotions.Add(Constants.HOME_WORKOUT_CATEGORY, item2);

            ItemPromotion item3 = new ItemPromotion();
            item3.Image = new ImageBuffer(ResourceUtility.GetResourcePath(LocalPath.ThemeResourcePath, Constants.CAM_IMG_FTE_2));
            item3.ImagePortrait = new ImageBuffer(ResourceUtility.GetResourcePath(LocalPath.ThemeResourcePath, Constants.CAM_IMG_FTE_P_2));
            item3.Message = CameraLauncherTextResource.res.Resources.TV_SID_CE_CCOCT_TAKE_CARE_HEALTH_AT_HOME;
            dicPromotions.Add(Constants.HEALTH_CARE_CATEGORY, item3);

            ItemPromotion item4 = new ItemPromotion();
            item4.Image = new ImageBuffer(ResourceUtility.GetResourcePath(LocalPath.ThemeResourcePath, Constants.CAM_IMG_FTE_3));
            item4.ImagePortrait = new ImageBuffer(ResourceUtility.GetResourcePath(LocalPath.ThemeResourcePath, Constants.CAM_IMG_FTE_P_3));
            item4.Message = CameraLauncherTextResource.res.Resources.TV_SID_CE_CCOCT_ENJOY_EASY_OPERATION_GESTURES;
            dicPromotions.Add(Constants.GESTTURE_CATEGORY, item4);

            EventMediator.On("ON_TERMINATE_APPLICAION", OnTerminateApplication);
            // The callback is set before the first explicit call, so the initial fill and later
            // provider updates both go through OnUpdatePromotions.
            CameraServiceProvider.GetInstance().SetUpdateTileDelegate(OnUpdatePromotions);
            OnUpdatePromotions(CameraServiceProvider.GetInstance().GetCameraServiceList());
        }

        public void OnUpdatePromotions(List<List<CameraService>> cameraServiceList)
        {
            Log.Info(Constants.TAG, string.Format("OnUpdatePromotions start cameraServiceList.Count={0}", cameraServiceList.Count));
            listPromtion.Clear();

            for (int i = 0; i < cameraServiceList.Count; i++)
            {
                // Only the first service of each group picks the card: groups [[VideoCall, …],
                // [Gesture]] give [item1, item4]. An empty group or an unknown category throws
                // here, which leaves the list partly filled and skips the trigger.
                listPromtion.Add(dicPromotions[cameraServiceList[i][0].Category]);
                Log.Info(Constants.TAG, string.Format("dicPromotions[cameraServiceList[{0}][0].Category]={1}", i, dicPromotions[cameraServiceList[i][0].Category]));
            }
            Log.Info(Constants.TAG, string.Format("listPromtion.Count={0}", listPromtion.Count));
            EventMediator.Trigger<object>("FTE_PAGE_UPDATE_WITH_PROMOTIN_DATA", null);
        }

        void OnTerminateApplication(object obj)
        {
            Log.Info(Constants.TAG, "");
            EventMediator.Remove("ON_TERMINATE_APPLICAION", OnTerminateApplication);
            // After this, both collections are empty and IsDataReady returns false until Init
            // fills them again.
            dicPromotions.Clear();
            listPromtion.Clear();
        }

        public List<ItemPromotion> GetDatas()
        {
            return listPromtion;
        }

        /// <summary>
        /// True once at least one service group has been mapped to a card.
        /// </summary>
        public bool IsDataReady()
        {
            Log.Info(Constants.TAG, string.Format("{0}", listPromtion.Count > 0));
            return listPromtion.Count > 0;
        }
    }
}
