/*
 * Supplies the data, item tiles and binding for horizontal lists of content-provider entries shown
 * in popups. CPListItemModel is read from a JSON element, with defaults for missing fields.
 * ListHBridge creates a tile for each item according to its ListHType and binds a model to it.
 * Continue-watching tiles are plain image tiles with a visible check box that read the bridge's
 * own grouped data. Prefer tiles are PreferPopupItemView tiles that read PreferPopup's shared list
 * and show a like icon in the top-right corner once their image has finished loading. A failed
 * image load falls back to a default thumbnail.
 */
using ContentsBrowser.Common;
using System.Collections.Generic;
using System.Globalization;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ContentsBrowser.ContentsBrowserWidget
{
    /// <summary>
    /// One list entry. bChecked starts false and is copied to the tile's Checked state on each
    /// bind.
    /// </summary>
    public class CPListItemModel
    {
        public string cp_name { get; set; }
        public string app_id { get; set; }
        public string cp_image_url { get; set; }
        public int cp_image_width { get; set; }
        public int cp_image_height { get; set; }
        public bool bChecked { get; set; }

        public CPListItemModel()
        {

        }

        public CPListItemModel(SafeJsonElement obj)
        {
            cp_name = obj.ContainsKey("cp_name") && obj["cp_name"] != null ? obj["cp_name"].ToString() : "";
            app_id = obj.ContainsKey("app_id") && obj["app_id"] != null ? obj["app_id"].ToString() : "";
            cp_image_url = obj.ContainsKey("cp_image_url") && obj["cp_image_url"] != null ? obj["cp_image_url"].ToString() : "";
            // A missing or null key gives "" for strings and 0 for sizes. A non-numeric size makes
            // int.Parse throw FormatException, which reaches the caller. Parsing is
            // culture-invariant, so "120" reads as 120 on any locale.
            cp_image_width = obj.ContainsKey("cp_image_width") && obj["cp_image_width"] != null ? int.Parse(obj["cp_image_width"].ToString(), CultureInfo.InvariantCulture) : 0;
            cp_image_height = obj.ContainsKey("cp_image_height") && obj["cp_image_height"] != null ? int.Parse(obj["cp_image_height"].ToString(), CultureInfo.InvariantCulture) : 0;
            bChecked = false;

        }
    }

    public class PreferPopupItemView : ImageTileBasic
    {
        private ImageBox likeImage = null;

        /// <summary>
        /// Adds a 5x5-unit like icon, pinned by its top-right corner to the tile's top-right
        /// corner. It shows no image until UpdateLikeImage runs.
        /// </summary>
        public PreferPopupItemView(string style) : base(style)
        {
            if (likeImage == null)
            {
                likeImage = new ImageBox();
                likeImage.UnitSize = new UnitSize(5, 5);
                likeImage.ParentOrigin = ParentOrigin.TopRight;
                likeImage.PivotPoint = PivotPoint.TopRight;
                likeImage.PositionUsesPivotPoint = true;
                Add(likeImage);
            }

        }

        public void UnloadLikeImage()
        {
            if (likeImage != null)
            {
                likeImage.ResourceUrl = "";
            }
        }

        /// <summary>
        /// A like value of true shows the "on" icon and false shows the "off" icon. The log line
        /// always reports the "on" resource.
        /// </summary>
        public void UpdateLikeImage(bool like)
        {
            FSLogger.ErrorC("[CBHome] UPDATELIKEIMAGE : %s1",CBResourceUtil.HomeIconResourceDictionary["home_i_icon_content_like_on"]);
            if (likeImage != null)
            {
                if (like)
                {
                    likeImage.ResourceUrl = CBResourceUtil.HomeIconResourceDictionary["home_i_icon_content_like_on"];
                }
                else
                {
                    likeImage.ResourceUrl = CBResourceUtil.HomeIconResourceDictionary["home_i_icon_content_like_off"];
                }
            }
        }

        /// <summary>
        /// The like icon is detached and disposed before the base tile is disposed.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            ComponentDispose(likeImage);
            likeImage = null;
            base.Dispose(type);
        }

        /// <summary>
        /// Detaches a View from its parent, then invokes a public Dispose method found by
        /// reflection, with no arguments.
        /// </summary>
        public static void ComponentDispose(object obj)
        {
            if (obj != null)
            {
                View newObj = obj as View;
                if (null != newObj && null != newObj.GetParent())
                {
                    newObj.GetParent().Remove(newObj);
                }

                global::System.Reflection.MethodInfo method = obj.GetType().GetMethod("Dispose");
                if (null != method)
                {
                    method.Invoke(obj, null);
                }
            }
        }
    }

    /// <summary>
    /// mDatas is a list of groups, and each group is a list of items.
    /// </summary>
    public class ListHBridge : Bridge
    {
        /// <summary>
        /// Every tile is 20 by 20 units.
        /// </summary>
        public static readonly int POPUP_LIST_ITEM_W = 20;
        public static readonly int POPUP_LIST_ITEM_H = 20;
        private ListHType listHType;

        private List<List<object>> mDatas = null;

        public ListHBridge(List<List<object>> datas, ListHType listHType)
        {
            this.listHType = listHType;
            mDatas = datas;
        }

        /// <summary>
        /// A flat list is wrapped as a single group, so groupIndex is 0 for every item.
        /// </summary>
        public ListHBridge(List<object> datas, ListHType listHType)
        {
            this.listHType = listHType;
            mDatas = new List<List<object>>() { datas };
        }

        /// <summary>
        /// Both modes use the same tile style; any other ListHType yields null.
        /// </summary>
        public override Component OnCreateItemView(string viewType)
        {
            Component tile = null;
            switch (listHType)
            {
                case ListHType.eListHContinueWathing:
                    {
                        tile = new ImageTileBasic("C_ImageTileBasic_01");
                        tile.UnitSize = new UnitSize(POPUP_LIST_ITEM_W, POPUP_LIST_ITEM_H);
                    }
                    break;
                case ListHType.eListHPrefer:
                    {
                        tile = new PreferPopupItemView("C_ImageTileBasic_01");
                        tile.UnitSize = new UnitSize(POPUP_LIST_ITEM_W, POPUP_LIST_ITEM_H);
                    }
                    break;
            }
            if (tile != null)
            {
                tile.Focusable = true;
            }
            return tile;
        }

        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            FSLogger.InfoC("[CBHome] On Bind Item view, groupindex = %d1, index = %d2", groupIndex, itemIndex);
            switch (listHType)
            {
                case ListHType.eListHContinueWathing:
                    {
                        // Continue-watching mode reads mDatas by group and item index. A non-model
                        // entry leaves the tile's name, image and check state unchanged.
                        CPListItemModel item = mDatas[groupIndex][itemIndex] as CPListItemModel;
                        ImageTileBasic cpItemView = itemView as ImageTileBasic;
                        if (cpItemView != null)
                        {
                            if (item != null)
                            {
                                cpItemView.Name = item.app_id;
                                cpItemView.MainImageResourceURL = item.cp_image_url;
                                cpItemView.Checked = item.bChecked;
                            }
                            cpItemView.MainImageReceivedLoadingState += OnListImageReceivedLoadingState;
                            FSLogger.InfoC("[CBHome] MainImageResourceURL = %s1", cpItemView.MainImageResourceURL);
                            cpItemView.CheckBoxVisibility = true;
                        }
                    }
                    break;
                case ListHType.eListHPrefer:
                    {
                        // Prefer mode indexes PreferPopup.Instance.PreferDataList by itemIndex
                        // alone and does not read mDatas.
                        CPListItemModel item = PreferPopup.Instance.PreferDataList[itemIndex] as CPListItemModel;
                        PreferPopupItemView preferItemView = itemView as PreferPopupItemView;
                        if (preferItemView != null)
                        {
                            // Both images are cleared first, so a tile bound to a null model shows
                            // no image and no like icon.
                            preferItemView.MainImageResourceURL = "";
                            preferItemView.UnloadLikeImage();
                            if (item != null)
                            {
                                preferItemView.Name = item.app_id;
                                preferItemView.Checked = item.bChecked;
                                // The handler is attached before the URL is set, so the load
                                // result for this URL reaches OnListImageReceivedLoadingState.
                                preferItemView.MainImageReceivedLoadingState += OnListImageReceivedLoadingState;
                                FSLogger.InfoC("[CBHome] OnBindItemView---------------- %s1 : ", item.cp_name);
                                preferItemView.MainImageResourceURL = item.cp_image_url;
                                FSLogger.InfoC("[CBHome] OnBindItemView---------------- %s1 : ", item.cp_image_url);
                            }
                            // Check boxes are shown in continue-watching mode and hidden in prefer
                            // mode.
                            preferItemView.CheckBoxVisibility = false;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// On Fail, the main image is replaced by the default thumbnail and laid out again. In
        /// prefer mode, both Success and Fail then set the like icon from the tile's Checked state.
        /// The icon therefore appears only after the main image finishes loading, whether or not
        /// the load failed.
        /// </summary>
        private void OnListImageReceivedLoadingState(object sender, ImageBox.LoadingStatusTypes type)
        {
            ImageTileBasic cpItemView = sender as ImageTileBasic;
            if (type == ImageBox.LoadingStatusTypes.Fail && cpItemView != null)
            {
                FSLogger.InfoC("[CBHome] Loading the imageURL failed");
                cpItemView.MainImageResourceURL = CBResourceUtil.HomeIconResourceDictionary["home_i_icon_content_thumbnail_default_1-1"];

                (cpItemView.GetElement("MainImage") as ImageBox)?.UpdateLayout();
            }

            if ((type == ImageBox.LoadingStatusTypes.Success || type == ImageBox.LoadingStatusTypes.Fail) && listHType == ListHType.eListHPrefer)
            {
                PreferPopupItemView preferNotifyItemView = sender as PreferPopupItemView;
                if (preferNotifyItemView != null)
                {
                    // cpItemView is non-null here because PreferPopupItemView derives from
                    // ImageTileBasic.
                    preferNotifyItemView.UpdateLikeImage(cpItemView.Checked);
                }
            }
        }

        public override void OnDestroyItemView(Component tile)
        {

            if (tile != null)
            {
                tile.Dispose();
                tile = null;
            }
        }

        public override int GetGroupCount()
        {
            return mDatas.Count;
        }

        /// <summary>
        /// With no groups this returns 0 for any groupIndex; otherwise groupIndex must be in range.
        /// </summary>
        public override int GetItemCount(int groupIndex)
        {
            if (mDatas.Count > 0)
            {
                return mDatas[groupIndex].Count;
            }

            return 0;
        }

        /// <summary>
        /// Both modes return the same style name; other types return an empty string.
        /// </summary>
        public override string GetItemViewType(int groupIndex, int itemIndex)
        {
            if (listHType == ListHType.eListHContinueWathing)
            {
                CPListItemModel item = mDatas[groupIndex][itemIndex] as CPListItemModel;
                return "C_ImageTileBasic_01";
            }
            else if (listHType == ListHType.eListHPrefer)
            {
                CPListItemModel item = mDatas[groupIndex][itemIndex] as CPListItemModel;
                return "C_ImageTileBasic_01";
            }

            return "";
        }

        /// <summary>
        /// Empties all groups and tells the list to rebuild from the now-empty data.
        /// </summary>
        public void ClearData()
        {
            FSLogger.InfoC("[CBHome]");
            mDatas.Clear();
            NotifyDataReset();
        }
    }
}
