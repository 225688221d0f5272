/*
 * Builds a horizontal row of camera-service tiles split into category groups, each with an
 * icon-and-title header, and separates each group from the previous one with a vertical divider.
 * It forwards focus and click events from the tiles to subscribers. InitGroup records per-group
 * item counts, picks one divider whose visibility follows orientation, then builds each group with
 * AddGroup. Tiles are also kept in one flat list, and a group/item pair maps to a flat index by
 * summing the counts of earlier groups. Window resizes refresh the right-to-left flag and the
 * divider, and mark the view so that AdjustAfterRotating re-aligns the focused tile's text; edge
 * tiles play a staggered bounce when focus cannot move further.
 */
using System;
using System.Collections.Generic;
using Tizen;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.UIFW.UIConfig;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace com.quavilor.tv.CameraLauncher
{
    /// <summary>
    /// The root's children are, in order, each group layout with a divider wrapper before every
    /// group except the first one that has tiles. Destroy relies on this shape to tell the two
    /// kinds of child apart.
    /// </summary>
    public class ServiceTileLayout : Layout
    {
        // subcomponents
        private List<Component> subComponents = new List<Component>();
        /// <summary>
        /// Wrapper layouts of the dividers, in creation order. A divider is created only before a
        /// non-empty group once a tile exists, so when every group is non-empty, entry k sits
        /// between group k and group k+1.
        /// </summary>
        private List<Layout> dividerLayouts = new List<Layout>();
        /// <summary>
        /// Index into dividerLayouts of the one divider that SwitchKeyDivider shows or hides with
        /// orientation; -1 means none was chosen.
        /// </summary>
        private int toHideDivider = -1;
        /// <summary>
        /// Group lists as passed in by the caller. Its Count drives groupNum, and
        /// GetFocusItemGroupName reads categories from it.
        /// </summary>
        private List<List<CameraService>> appDataList;

        // ItemClick event
        public class ItemClickEventArgs : EventArgs
        {
            public int GroupIndex;
            public int ItemIndex;
            public Component ItemView;
        }
        /// <summary>
        /// Backing delegate for ItemClickEvent, raised both by each tile's Return key handler and
        /// by its Execute handler.
        /// </summary>
        private EventHandler<ItemClickEventArgs> clickEventHandlers;
        public event EventHandler<ItemClickEventArgs> ItemClickEvent
        {
            add
            {
                clickEventHandlers += value;
            }

            remove
            {
                clickEventHandlers -= value;
            }
        }

        // FocusChanged event
        public class FocusChangedEventArgs : EventArgs
        {
            public int GroupIndex;
            public int ItemIndex;
            public Component ItemView;
        }
        /// <summary>
        /// Backing delegate for FocusChangedEvent, raised from each tile's FocusGained handler
        /// after its text has been re-aligned.
        /// </summary>
        private EventHandler<FocusChangedEventArgs> focusChangedEventHandlers;
        public event EventHandler<FocusChangedEventArgs> FocusChangedEvent
        {
            add
            {
                focusChangedEventHandlers += value;
            }

            remove
            {
                focusChangedEventHandlers -= value;
            }
        } 

        /// <summary>
        /// Converts a group/item pair to a position in subComponents by adding the item counts of
        /// all earlier groups; for counts [2, 3], group 1 item 2 gives 2 + 2 = 4. Returns null when
        /// groupNum is 0 or -1, or when groupIndex fails the range check. itemIndex is used as
        /// given, so a flat index outside subComponents makes the List indexer throw.
        /// </summary>
        public Component GetLoadedItemView(int groupIndex, int itemIndex)
        {
            Log.Info("CameraLauncher", $"loaded item {groupIndex} {itemIndex}");
            if (groupNum != 0 && groupIndex >= 0 && groupIndex <= groupNum)
            {
                int tmp = 0;
                for (int i = 0; i < groupIndex; ++i)
                {
                    tmp += getItemNum(i);
                }
                Log.Info("CameraLauncher", $"ItemComponentIndex : {tmp + itemIndex}");
                return subComponents[tmp + itemIndex];
            }
            return null;
        }

        /// <summary>
        /// Tiles per line. Used to pick the divider at a four- or three-tile boundary, and to
        /// suppress the edge bounce in vertical orientation when there are more tiles than this.
        /// </summary>
        private static readonly int ITEMS_PER_LINE = 4;

        /// <summary>
        /// Maps the flat focus index back to a group and item, then returns that service's
        /// localized category title, or an empty string when there are no groups. Before any tile
        /// gains focus the flat index is 0, so the first item's group is used.
        /// </summary>
        public string GetFocusItemGroupName()
        {
            int groupIndex, itemIndex;
            GetFocusedItemIndex(out groupIndex, out itemIndex);
            
            string title = "";
            if (appDataList.Count != 0)
            {
                title = GetGroupTitleByLabel(appDataList[groupIndex][itemIndex].Category);
            }
            return title;
        }

        /// <summary>
        /// Item count of each group. InitGroup fills it before the groups are built, so AddGroup
        /// can already tell which tile is the last one overall.
        /// </summary>
        private List<int> itemCountList = new List<int>();
        /// <summary>
        /// True only for horizontal orientation with a right-to-left layout. It swaps the end from
        /// which the bounce animation walks the tiles.
        /// </summary>
        private bool shouldReverseLayout = false;
        /// <summary>
        /// Flat subComponents index of the tile that last gained focus; 0 until a tile is focused.
        /// </summary>
        private int curFocusComponentIndex;

        /// <summary>
        /// Shared setup for the public constructor: a centred linear layout that sizes itself to
        /// its children with no item gap. It subscribes to window resizes, and only DestroyView
        /// removes that subscription.
        /// </summary>
        private ServiceTileLayout() : base(LayoutTypes.Linear)
        {
            Name = "ServiceTileLayout";
            AlignSelf = Align.Center;

            LayoutParam.Rearrange = RearrangeRules.None;
            LayoutParam.Align = Aligns.Center;
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            LayoutParam.ItemGap = 0;
            LayoutParam.RearrangeGap = 4;

            Tizen.NUI.Window.Instance.Resized += ResizedEvent;
            ResolveShouldLayoutReverse();
        }

        /// <summary>
        /// Set by a window resize and cleared by AdjustAfterRotating, so the focused tile's text is
        /// re-aligned once per resize rather than on every call.
        /// </summary>
        private bool needRotate = false;
        /// <summary>
        /// Only updates the reverse flag and the chosen divider and marks needRotate. Re-aligning
        /// the focused tile waits until the caller invokes AdjustAfterRotating.
        /// </summary>
        private void ResizedEvent(object sender, Tizen.NUI.Window.ResizedEventArgs e)
        {
            needRotate = true;
            ResolveShouldLayoutReverse();
            SwitchKeyDivider();
        }

        /// <summary>
        /// Only logs; releasing the views and the resize subscription is left to DestroyView.
        /// </summary>
        ~ServiceTileLayout()
        {
            Log.Info("CameraLauncher", "ServiceTileLayout destructor");
        }

        /// <summary>
        /// Unsubscribes from window resizes before tearing down the children, so ResizedEvent no
        /// longer reaches the divider layouts afterwards.
        /// </summary>
        public void DestroyView()
        {
            Log.Info("CameraLauncher", "DestroyView");            
            Tizen.NUI.Window.Instance.Resized -= ResizedEvent;
            Destroy();
        }

        /// <summary>
        /// Tells the two kinds of root child apart by their first child: a Divider marks a divider
        /// wrapper, and anything else is treated as a group layout. subComponents and
        /// dividerLayouts are left filled; InitGroup clears them before rebuilding.
        /// </summary>
        private void Destroy()
        {
            Log.Info("CameraLauncher", " destory invoke");
            // Counting down means that if destroying a child removes it from this layout, the
            // indices still to be visited are unchanged.
            for (int i = (int)ChildCount - 1; i >= 0; --i)
            {
                Layout subView = GetChildAt((uint)i) as Layout;
                if (subView != null)
                {
                    Divider divider = subView.GetChildAt(0) as Divider;
                    if (divider != null)
                    {
                        Utils.DestroyView(ref divider);
                    }
                    else
                    {
                        Log.Info("CameraLauncher", $"{i} {subView.Name}");

                        // MImageTileBottom06
                        Layout tmp1 = subView.GetChildAt(1) as Layout;
                        // In a group layout, child 1 is the body layout built in AddGroup, and its
                        // child 0 is the group's first tile.
                        MImageTileBottom06 mImageTileBottom06 = (MImageTileBottom06)tmp1?.GetChildAt(0);
                        Log.Info("CameraLauncher", $"{mImageTileBottom06?.Name}");
                        mImageTileBottom06?.Destroy();
                        Utils.DestroyView(ref mImageTileBottom06);
                        Utils.DestroyView(ref tmp1);

                        // group icon
                        Layout g = subView.GetChildAt(0) as Layout;
                        // Child 0 of the group layout is the header, which holds the icon at 0 and
                        // the title at 1, in the order AddGroup adds them.
                        TextBox grpTtl = g?.GetChildAt(1) as TextBox;
                        Utils.DestroyView(ref grpTtl);
                        ImageBox grpIcon = g?.GetChildAt(0) as ImageBox;
                        Utils.DestroyView(ref grpIcon);
                        Utils.DestroyView(ref g);
                    }
                    Utils.DestroyView(ref subView);
                }
            }
        }

        /// <summary>
        /// Applies orientation to the chosen divider. Horizontal shows it with a 7-unit wrapper and
        /// a 1-unit line; vertical hides it and zeroes both widths. Does nothing when no divider
        /// was chosen or the index is beyond the dividers built.
        /// </summary>
        private void SwitchKeyDivider()
        {
            if (toHideDivider != -1 && dividerLayouts.Count > toHideDivider)
            {
                Divider divider1 = dividerLayouts[toHideDivider].GetChildAt(0) as Divider;
                Log.Info("CameraLauncher", $"{Utils.orientation} {toHideDivider}");
                if (Utils.orientation == Utils.TvOrientation.Horizontal)
                {
                    if (divider1 != null)
                    {
                        divider1.UnitSizeWidth = 1;
                    }
                    dividerLayouts[toHideDivider].UnitSizeWidth = 7;
                    dividerLayouts[toHideDivider].Show();
                }
                else
                {
                    if (divider1 != null)
                    {
                        divider1.UnitSizeWidth = 0;
                    }
                    dividerLayouts[toHideDivider].UnitSizeWidth = 0;
                    dividerLayouts[toHideDivider].Hide();
                }
            }
        }

        /// <summary>
        /// Rebuilds all state from a new list of groups. The counts must be set before AddGroup
        /// runs, because its last-tile test reads groupNum and getItemNum.
        /// </summary>
        private void InitGroup(List<List<CameraService>> dataList)
        {
            appDataList?.Clear();
            appDataList = dataList;

            subComponents.Clear();
            dividerLayouts.Clear();
            toHideDivider = -1;

            // One count per group, including zero for an empty group.
            itemCountList = appDataList.ConvertAll(group => group.Count);
            List<int> tmpitemCountList = new List<int>(itemCountList);
            // Running totals: counts [2, 2, 3] become [2, 4, 7], the number of tiles up to and
            // including each group.
            for (int i = 1; i < tmpitemCountList.Count; i++)
            {
                tmpitemCountList[i] += tmpitemCountList[i - 1];
            }
            int tmp1, tmp2;
            // Chooses the divider after the first group whose running total is exactly 4, unless
            // that group is the last one; [2, 4, 7] gives index 1, the divider between group 1 and
            // group 2. Only a total of exactly 3 is tried next, so [1, 2, 3] (totals [1, 3, 6])
            // also gives 1, while [1, 1, 5] chooses none.
            if ((tmp1 = tmpitemCountList.IndexOf(ITEMS_PER_LINE)) != -1 && tmp1 + 1 < tmpitemCountList.Count)
            {
                toHideDivider = tmp1;
            }
            else if ((tmp2 = tmpitemCountList.IndexOf(ITEMS_PER_LINE - 1)) != -1 && tmp2 + 1 < tmpitemCountList.Count)
            {
                toHideDivider = tmp2;
            }

            for (int i = 0; i < dataList.Count; i++)
            {
                AddGroup(i, dataList[i]);
            }
            // Divider visibility is applied only after every group exists, because dividerLayouts
            // is filled inside AddGroup.
            SwitchKeyDivider();
            UpdateLayout();
        }

        /// <summary>
        /// Runs the private constructor's layout setup and resize subscription before building the
        /// groups.
        /// </summary>
        public ServiceTileLayout(List<List<CameraService>> dataList) : this()
        {
            Log.Info("CameraLauncher", "ServiceTileLayout constructor");
            InitGroup(dataList);
        }

        /// <summary>
        /// Maps a category to its localized group title; an unrecognized category yields an empty
        /// string.
        /// </summary>
        private string GetGroupTitleByLabel(string category)
        {
            string groupTitle = "";
            switch (category)
            {
                case "VideoCall":
                    groupTitle = CameraLauncherTextResource.res.Resources.TV_SID_CE_CCOCT_W7_VIDOE_CALL;
                    break;
                case "HomeWorkout":
                    groupTitle = CameraLauncherTextResource.res.Resources.TV_SID_CE_CCOCT_W7_WORKOUT;
                    break;
                case "HealthCare":
                    groupTitle = CameraLauncherTextResource.res.Resources.TV_SID_CE_CCOCT_W7_HEALTH_CARE;
                    break;
                case "Gesture":
                    groupTitle = CameraLauncherTextResource.res.Resources.TV_SID_GESTURE;
                    break;
            }
            Log.Info("CameraLauncher", groupTitle);
            return groupTitle;
        }

        /// <summary>
        /// Covers the same four categories as the title lookup, each mapped to a themed icon path;
        /// an unrecognized category gives an empty string.
        /// </summary>
        private string GetGroupIconByLabel(string category)
        {
            string groupIcon = "";
            switch (category)
            {
                case "VideoCall":
                    groupIcon = ResourceUtility.GetResourcePath(LocalPath.ThemeResourcePath, "cam_ic_category_01.svg");
                    break;
                case "HomeWorkout":
                    groupIcon = ResourceUtility.GetResourcePath(LocalPath.ThemeResourcePath, "cam_ic_category_02.svg");
                    break;
                case "HealthCare":
                    groupIcon = ResourceUtility.GetResourcePath(LocalPath.ThemeResourcePath, "cam_ic_category_03.svg");
                    break;
                case "Gesture":
                    groupIcon = ResourceUtility.GetResourcePath(LocalPath.ThemeResourcePath, "cam_ic_category_04.svg");
                    break;
            }
            Log.Info("CameraLauncher", groupIcon);
            return groupIcon;
        }

        /// <summary>
        /// Called at construction and on every resize, because both the orientation and this view's
        /// layout direction feed the flag.
        /// </summary>
        internal void ResolveShouldLayoutReverse()
        {
            if (Utils.orientation == Utils.TvOrientation.Horizontal && IsLayoutRTL())
            {
                shouldReverseLayout = true;
            }
            else
            {
                shouldReverseLayout = false;
            }
            Log.Info("CameraLauncher", $"shouldReverseLayout set to {shouldReverseLayout}");
        }

        /// <summary>
        /// Fills the tile's title, subtitle and image from the service's label name; the image is
        /// always built from the service's own IconName. A label not listed leaves the tile's texts
        /// and image as the preset made them, but the image layout is still updated.
        /// </summary>
        private void setTextAndIconByLabel(MImageTileBottom06 imageTile, CameraService cameraService)
        {
            switch (cameraService.LabelName)
            {
                case "Quavilor Video Call":
                    imageTile.mSubTitleText.Text = CameraLauncherTextResource.res.Resources.TV_SID_CE_CCOCT_EXPERIENCE_NEW_VIDEO_CALL_MSG;
                    imageTile.mTitleText.Text = CameraLauncherTextResource.res.Resources.TV_SID_VC_CCAUG_SERVICE_NAME;
                    imageTile.mMainImage.PlaneImageResourceURL = ResourceUtility.GetResourcePath(LocalPath.ThemeResourcePath, cameraService.IconName);
                    break;
                case "Google Meet":
                    imageTile.mSubTitleText.Text = CameraLauncherTextResource.res.Resources.TV_SID_CE_CCAUG_GOOGLE_MEET_IS_A_HIGH_QUALITY_VIDEO_CALLING_APP;
                    imageTile.mTitleText.Text = CameraLauncherTextResource.res.Resources.TV_SID_CE_CCAUG_GOOGLE_MEET;
                    imageTile.mMainImage.PlaneImageResourceURL = ResourceUtility.GetResourcePath(LocalPath.ThemeResourcePath, cameraService.IconName);
                    break;
                case "Multi View(Preset)":
                    imageTile.mTitleText.Text = CameraLauncherTextResource.res.Resources.TV_SID_CE_CCSEP_MULTI_VIEW_PRESET;
                    imageTile.mSubTitleText.Text = CameraLauncherTextResource.res.Resources.TV_SID_CE_CBNOV_CHECK_POSTURE_VIEWING_WORKOUT_CONTENT_KR_23;
                    imageTile.mMainImage.PlaneImageResourceURL = ResourceUtility.GetResourcePath(LocalPath.ThemeResourcePath, cameraService.IconName);
                    break;
                case "Quavilor Health":
                    imageTile.mSubTitleText.Text = CameraLauncherTextResource.res.Resources.TV_SID_CE_CCAUG_IMPROVE_WORKOUT_PERFORMANCE_FEEDBACK;
                    imageTile.mTitleText.Text = CameraLauncherTextResource.res.Resources.TV_SID_HEALTH_CAFEB_QUAVILOR_HEATH;
                    imageTile.mMainImage.PlaneImageResourceURL = ResourceUtility.GetResourcePath(LocalPath.ThemeResourcePath, cameraService.IconName);
                    break;
                case "Goodoc":
                    imageTile.mTitleText.Text = CameraLauncherTextResource.res.Resources.TV_SID_CE_CCAUG_GOODOC;
                    imageTile.mSubTitleText.Text = CameraLauncherTextResource.res.Resources.TV_SID_CE_CCAUG_MEET_YOUR_DOCTOR_ON_YOUR_TV;
                    imageTile.mMainImage.PlaneImageResourceURL = ResourceUtility.GetResourcePath(LocalPath.ThemeResourcePath, cameraService.IconName);
                    break;
                case "HealthTap":
                    imageTile.mTitleText.Text = CameraLauncherTextResource.res.Resources.TV_SID_CE_CCAUG_HEALTH_TAP;
                    imageTile.mSubTitleText.Text = CameraLauncherTextResource.res.Resources.TV_SID_CE_CCAUG_MEET_YOUR_DOCTOR_ON_YOUR_TV;
                    imageTile.mMainImage.PlaneImageResourceURL = ResourceUtility.GetResourcePath(LocalPath.ThemeResourcePath, cameraService.IconName);
                    break;
                case "Health Monitor":
                    imageTile.mTitleText.Text = CameraLauncherTextResource.res.Resources.TV_SID_SV_CCNOV_SCREENVITALS;
                    imageTile.mSubTitleText.Text = CameraLauncherTextResource.res.Resources.TV_SID_CE_CCAUG_CHECK_YOUR_VITAL_SIGNS;
                    imageTile.mMainImage.PlaneImageResourceURL = ResourceUtility.GetResourcePath(LocalPath.ThemeResourcePath, cameraService.IconName);
                    break;
                case "Learn Gesture Functions":
                    imageTile.mTitleText.Text = CameraLauncherTextResource.res.Resources.TV_SID_GESTURE;
                    imageTile.mSubTitleText.Text = CameraLauncherTextResource.res.Resources.TV_SID_CE_CCAUG_RUN_FAVORITE_FEATURES_BY_USING_SIMPLE_GESTURES;
                    imageTile.mMainImage.PlaneImageResourceURL = ResourceUtility.GetResourcePath(LocalPath.ThemeResourcePath, cameraService.IconName);
                    break;
            }
            imageTile.mMainImage.UpdateLayout();
        }

        /// <summary>
        /// Appends one group to this layout and its tiles to subComponents, wiring each tile's
        /// focus, key and execute handlers. subComponents.Count decides whether a divider is needed
        /// and also gives each tile its flat index.
        /// </summary>
        private void AddGroup(int groupIndex, List<CameraService> itemList)
        {
            /*
                * this method will create layouts as below:
                *  Divider -> separate line between all groups
                *  GroupLayout -> groupIcon + title  (header)
                *     appsLayout -> * AppItem (content)  
                */
            int groupHeaderWidth = 19;
            // Title width in units depends on the tile count: 20 for one tile, 48 for two,
            // otherwise 19.
            if (itemList.Count == 1)
            {
                groupHeaderWidth = 20;
            }
            else if (itemList.Count == 2)
            {
                groupHeaderWidth = 48;
            }


            Log.Info("CameraLauncher", $"AddGroup {groupIndex}, include apps number: {itemList.Count}");

            // An empty group adds no divider, header or tiles, but its zero count still stays in
            // itemCountList.
            if (itemList.Count < 1) return;

            /* Divider */
            if (subComponents.Count != 0)
            {
                // Reached only when at least one tile already exists, so no divider precedes the
                // first non-empty group.
                Layout sepLayout = new Layout()
                {
                    Focusable = false,
                    UnitSizeWidth = 7,
                    LayoutParam =
                    {
                        HeightResizePolicy = ResizePolicyTypes.FillToParent,
                        Align = Aligns.Center
                    }
                };
                Divider divider = new Divider("I_DividerV")
                {
                    Name = $"divider {groupIndex}",
                    UnitSizeWidth = 1,
                    UnitSizeHeight = 27,
                    CellVerticalAlignment = VerticalAlignmentType.Top,
                    UnitPositionY = 0
                };
                sepLayout.Add(divider);
                dividerLayouts.Add(sepLayout);
                Add(sepLayout);
            }
            /* Divider */

            /* GroupHeader */
            // groupIcon
            Layout groupLayout = new Layout(LayoutTypes.Vertical)
            {
                Name = $"GroupLayout {groupIndex}",
                Focusable = false,
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = ResizePolicyTypes.FillToParent,
                    ItemGap = 3
                }
            };
            // Header width is the title width plus 5 units for the icon and 1 unit of gap; a
            // two-tile group gives 48 + 5 + 1 = 54.
            Layout groupHeader = new Layout(LayoutTypes.Linear)
            {
                UnitSizeHeight = 5,
                UnitSizeWidth = groupHeaderWidth + 5 + 1,
                LayoutParam =
                {
                    HeightResizePolicy = ResizePolicyTypes.UseUnitSize,
                    WidthResizePolicy = ResizePolicyTypes.UseNaturalSize,
                    ItemGap = 1
                }
            };
            // The header icon and title are taken from the first item's category only.
            ImageBox groupIcon = new ImageBox()
            {
                UnitSize = new UnitSize(5, 5),
                Name = $"groupIcon {groupIndex}",
                ResourceUrl = GetGroupIconByLabel(itemList[0].Category),
                ScaleType = ImageBox.ScaleTypes.FitCenter
            };


            // group Title
            TextBox groupTitle = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "group title",
                UnitSize = new UnitSize(groupHeaderWidth, 5),
                Focusable = false,
                PointSize = Constant.T24,
                Text = GetGroupTitleByLabel(itemList[0].Category),
                ThemeTextColorChip = "CC_Basic190",
                TextWeight = "QuavilorOneUI_500",
                OverflowOption = TextBox.OverflowOptions.TextOverflowingOption,
                VerticalAlign = VerticalAlignment.Center,
                HorizontalAlign = HorizontalAlignment.Begin
            };
            groupHeader.Add(groupIcon);
            groupHeader.Add(groupTitle);
            groupLayout.Add(groupHeader);
            /* GroupHeader */

            /* GroupBody */
            Layout appsLayout = new Layout(LayoutTypes.Linear)
            {
                Name = $"appsLayout {groupIndex}",
                Focusable = false,
                UnitSizeHeight = 5 + 27 + 9,
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = ResizePolicyTypes.UseUnitSize,
                    ItemGap = 9
                }
            };
            appsLayout.LayoutParam.Rearrange = RearrangeRules.None;

            for (int i = 0; i < itemList.Count; i++)
            {
                // All closures created in a for loop share its loop variable in C#, so the
                // handlers below capture this per-iteration copy instead of i.
                int itemIndex = i;
                MImageTileBottom06 imageTile = new MImageTileBottom06("MImageTileBottom06Preset")
                {
                    Name = $"app imagetile {groupIndex} {itemIndex}",
                    UnitSize = new UnitSize(19, 19),
                };
                // Enables touch and tap input on the tile; pointer activation is handled by the
                // Execute handler below.
                imageTile.InputEnabler["Touch"] = true;
                imageTile.InputEnabler["Tap"] = true;
                imageTile.PointingBehavior = PointingBehaviorMode.Button;
                // Read before the tile is added, so it equals the tile's position in
                // subComponents, the same flat index that GetLoadedItemView computes.
                int realIndex = subComponents.Count;
                // Records the flat focus index, re-aligns the tile's text against the screen edge,
                // then raises FocusChangedEvent with the group and item indices captured when the
                // tile was created.
                imageTile.FocusGained += (object sender, EventArgs e) => {
                    Log.Info("CameraLauncher", "FocusGained CB for imageTile");
                    curFocusComponentIndex = realIndex;

                    FocusChangedEventArgs ev = new FocusChangedEventArgs();
                    ev.ItemView = imageTile;
                    ev.GroupIndex = groupIndex;
                    ev.ItemIndex = itemIndex;
                    ModifyItemAlignment(groupIndex, itemIndex, imageTile);
                    focusChangedEventHandlers(sender, ev);
                };
                // Raises ItemClickEvent on a Return key press and ignores key release. It always
                // returns false, so the key is not reported as consumed.
                imageTile.KeyEvent += (object sender, View.KeyEventArgs e) => {
                    if (e.Key.State == Key.StateType.Up)
                        return false;

                    if (e.Key.KeyPressedName == "Return")
                    {
                        ItemClickEventArgs ev = new ItemClickEventArgs();
                        ev.ItemView = imageTile;
                        ev.GroupIndex = groupIndex;
                        ev.ItemIndex = itemIndex;
                        clickEventHandlers(sender, ev);
                    }

                    return false;
                };
                // Pointer or touch activation raises the same ItemClickEvent as the Return key.
                imageTile.Execute += (object sender, Component.ExecuteEventArgs e) => {
                    Log.Info("CameraLauncher", "Mouse / Touch Excute CB for imageTile");
                    ItemClickEventArgs ev = new ItemClickEventArgs();
                    ev.ItemView = imageTile;
                    ev.GroupIndex = groupIndex;
                    ev.ItemIndex = itemIndex;
                    clickEventHandlers(sender, ev);
                };

                // Edge key names follow the system-wide UI direction: in right-to-left the first
                // tile's outward key is Right and the last tile's is Left.
                string orientationFirst = SystemProperty.Instance.UIDirection == UIDirection.Rtl ? "Right" : "Left";
                string orientationLast = SystemProperty.Instance.UIDirection == UIDirection.Rtl ? "Left" : "Right";
                // Only the first tile of group 0 and the last tile of the last group get an edge
                // handler. Because of the else, a single tile overall gets only the first-edge
                // handler.
                if (groupIndex == 0 && itemIndex == 0) //leftmost
                {
                    imageTile.KeyEvent += (object sender, View.KeyEventArgs e) => {
                        if (e.Key.State == Key.StateType.Up)
                            return false;

                        // On the outward key press, the bounce is skipped in vertical orientation
                        // when subComponents holds more than ITEMS_PER_LINE tiles, counted at key
                        // time across all groups.
                        if (e.Key.KeyPressedName == orientationFirst)
                        {
                            // this will meet need of TVs that is only 4 service tile in all with landscape orientation
                            if (Utils.orientation == Utils.TvOrientation.Vertical && subComponents.Count > ITEMS_PER_LINE) return false;
                            PlayBounceBackMotion(FocusDirection.Left);
                        }
                        return false;
                    };
                }
                else if (groupIndex == groupNum - 1 && itemIndex == getItemNum(groupIndex) - 1) // rightmost
                {
                    // groupNum and getItemNum already reflect the full data here because InitGroup
                    // fills the counts first. The same vertical-orientation rule applies before
                    // the bounce to the right.
                    imageTile.KeyEvent += (object sender, View.KeyEventArgs e) => {
                        if (e.Key.State == Key.StateType.Up)
                            return false;

                        if (e.Key.KeyPressedName == orientationLast)
                        {
                            // this will meet need of TVs that is only 4 service tile in all with landscape orientation
                            if (Utils.orientation == Utils.TvOrientation.Vertical && subComponents.Count > ITEMS_PER_LINE) return false;
                            PlayBounceBackMotion(FocusDirection.Right);
                        }
                        return false;
                    };
                }

                setTextAndIconByLabel(imageTile, itemList[i]);

                subComponents.Add(imageTile);
                appsLayout.Add(imageTile);
            }
            groupLayout.Add(appsLayout);
            Add(groupLayout);
            /* GroupBody */
        }

        /// <summary>
        /// Reads this view's own layout direction, unlike the tile key handlers and
        /// ModifyItemAlignment, which read the system-wide UI direction.
        /// </summary>
        public bool IsLayoutRTL()
        {
            return UIDirection == UIDirection.Rtl;
        }

        /// <summary>
        /// Schedules a move-out-and-back on PositionX for each tile from startIndex toward
        /// endIndex, with endIndex excluded, stepping by +1 or -1. Only indices whose remainder
        /// modulo columnCount equals bounceColumn are animated; every caller passes 1 and 0, so all
        /// tiles qualify. A bounceDirection of +1 moves tiles right, and -1 moves them left.
        /// </summary>
        internal void ConfigureBounceBack(int startIndex, int endIndex, int bounceColumn, int columnCount, int bounceDirection)
        {
            AlphaFunction alphaFunc = new AlphaFunction(Constant.CURVE_BASIC_V1, Constant.CURVE_BASIC_V2);
            int i = 0, incr = endIndex > startIndex ? 1 : -1;

            for (int index = startIndex; index != endIndex; index += incr)
            {
                Component subView = subComponents[index];
                if (subView != null)
                {
                    if (index % columnCount != bounceColumn) continue;
                    Log.Info("CameraLauncher", $"{Utils.orientation}");

                    float orgPosX = subView.PositionX;
                    // Each animated tile starts 33 later than the previous one. With i = 3 the
                    // tile moves out over 99–299 and back over 299–799; from i = 5 on, every tile
                    // uses 165–365 and 365–865.
                    int t0 = 33 * i;
                    int t1 = t0 + 200;
                    string attr = "PositionX";
                    // The offset is 3 units converted to pixels, times the direction. The second
                    // step returns the tile to the X read before animating.
                    bounceBackAni.AnimateTo(subView, attr, orgPosX + DisplayMetrics.Instance.UnitToPixel(3) * bounceDirection, t0, t1, alphaFunc);
                    t0 = t1;
                    t1 = t0 + 500;
                    bounceBackAni.AnimateTo(subView, attr, orgPosX, t0, t1, alphaFunc);
                    // Capping i at 5 bounds the largest start delay at 165, so long rows do not
                    // trail on.
                    if (i < 5) { i++; }
                }
            }
        }

        /// <summary>
        /// Runs only after a resize has set needRotate: recentres the layout, re-aligns the text of
        /// the tile that last had focus, then clears the flag.
        /// </summary>
        public void AdjustAfterRotating()
        {
            if (!needRotate) return;
            LayoutParam.Align = Aligns.Center;
            int groupIndex, itemIndex;
            GetFocusedItemIndex(out groupIndex, out itemIndex);
            ModifyItemAlignment(groupIndex, itemIndex);
            needRotate = false;
        }

        /// <summary>
        /// Turns the flat focus index into group and item by subtracting whole group counts while
        /// the remainder is at least the current group's count; counts [2, 3] with index 3 give
        /// group 1, item 1. An empty group's count of 0 is subtracted and skipped, and the -1 that
        /// getItemNum returns past the last group ends the loop.
        /// </summary>
        private void GetFocusedItemIndex(out int groupIndex, out int itemIndex)
        {
            groupIndex = 0;
            int tmp = curFocusComponentIndex;
            while (getItemNum(groupIndex) >= 0 && tmp >= getItemNum(groupIndex))
            {
                tmp -= getItemNum(groupIndex);
                groupIndex++;
            }
            itemIndex = tmp;
        }

        /// <summary>
        /// Created on the first bounce and reused afterwards; it is cleared and refilled before
        /// each play.
        /// </summary>
        private FluxAnimation bounceBackAni;

        /// <summary>
        /// A bounce request while one is still playing is ignored. For Left, the wave starts at
        /// subComponents[0] and pushes tiles right; for Right, it starts at the last tile and
        /// pushes them left. shouldReverseLayout swaps the starting end, since the first tile then
        /// sits on the right.
        /// </summary>
        void PlayBounceBackMotion(View.FocusDirection direction)
        {
            Log.Fatal("CameraLauncher", $"direction:{direction}");
            if (bounceBackAni == null) bounceBackAni = new FluxAnimation();
            else if (bounceBackAni.State == Tizen.NUI.Animation.States.Playing) return;

            bounceBackAni.Clear();

            if (direction == View.FocusDirection.Left)
            {
                if (shouldReverseLayout)
                {
                    ConfigureBounceBack(subComponents.Count - 1, -1, 0, 1, 1);
                }
                else
                {
                    ConfigureBounceBack(0, subComponents.Count, 0, 1, 1);
                }
            }
            else if (direction == View.FocusDirection.Right)
            {
                if (shouldReverseLayout)
                {
                    ConfigureBounceBack(0, subComponents.Count, 0, 1, -1);
                }
                else
                {
                    ConfigureBounceBack(subComponents.Count - 1, -1, 0, 1, -1);
                }
            }

            bounceBackAni.Play();
        }

        /// <summary>
        /// Stops, clears and disposes the animation, then nulls the caller's reference; a null
        /// reference is left as it is.
        /// </summary>
        private void DestroyFluxAnimation<T>(ref T ani) where T: Tizen.TV.FLUX.FluxAnimation
        {
            if (ani != null)
            {
                ani.Stop();
                ani.Clear();
                ani.Dispose();
                ani = null;
            }
        }


        /// <summary>
        /// Tears down the current views, logging any exception instead of propagating it, and
        /// rebuilds from the new groups either way. The window resize subscription stays in place,
        /// since only DestroyView removes it.
        /// </summary>
        public void ResetData(List<List<CameraService>> cameraServiceList)
        {
            Log.Info("CameraLauncher", "reset data called");
            try
            {
                Log.Info("CameraLauncher", $"group index {ChildCount}");
                Destroy();
            }
            catch (Exception e)
            {
                Log.Info("CameraLauncher", e.ToString());
            }
            Log.Info("CameraLauncher", "destory end");
            InitGroup(cameraServiceList);
        }

        /// <summary>
        /// Returns false without moving focus when GetLoadedItemView finds no tile; otherwise it
        /// hands the tile to the focus manager and returns true.
        /// </summary>
        public bool SetFocusTo(int groupIndex, int itemIndex)
        {
            Log.Info("CameraLauncher", $"SetFocusTo {groupIndex} {itemIndex} ");
            Component ItemComponent = GetLoadedItemView(groupIndex, itemIndex);
            if (ItemComponent == null) return false;
            FocusManager.Instance.SetCurrentFocusView(ItemComponent);
            return true;
        }

        /// <summary>
        /// Returns the tile's left and top screen coordinates from its screen extents, or (0, 0)
        /// when no tile is found.
        /// </summary>
        private Vector2 GetItemScreenPosition(int groupIndex, int itemIndex)
        {
            Component ItemComponent = GetLoadedItemView(groupIndex, itemIndex);
            if (ItemComponent != null)
            {
                Vector4 screenPos = TransformationUtil.GetScreenExtents(ItemComponent);
                Log.Info("CameraLauncher", $"{screenPos.X} {screenPos.Y} {screenPos.W} {screenPos.Z}");
                return new Vector2(screenPos.X, screenPos.Y);
            }
            return new Vector2(0f, 0f);
        }

        /// <summary>
        /// Places the tile's text block below the tile. It adds 54 units in pixels to the tile's
        /// left screen X and compares the sum with the window width. In left-to-right UI the text
        /// hangs from the tile's bottom-left, 6 units to the left and start-aligned, and flips to
        /// the bottom-right, 6 units right and end-aligned, when the sum exceeds the width. In
        /// right-to-left UI the text is set to hang from the bottom-right at +6 units.
        /// </summary>
        private void ModifyItemAlignment(int groupIndex, int itemIndex, MImageTileBottom06 toFocusedItem = null)
        {
            Vector2 groupHeaderPos = GetItemScreenPosition(groupIndex, itemIndex);
            int supposeX = DisplayMetrics.Instance.UnitToPixel(54) + (int)groupHeaderPos?.X;
            Log.Info("CameraLauncher", " supposeX: "+supposeX);
            Log.Info("CameraLauncher", " Window.Instance.WindowSize.Width:"+Tizen.NUI.Window.Instance.WindowSize.Width);
            if (this == null) return;
            // A caller without the tile, such as AdjustAfterRotating, has it looked up from the
            // indices here.
            if (toFocusedItem == null) toFocusedItem = GetLoadedItemView(groupIndex, itemIndex) as MImageTileBottom06;

            string deviceLanguage = Utils.GetLanguageCode();
            if (SystemProperty.Instance.UIDirection == UIDirection.Rtl)
            {
                if (toFocusedItem != null)
                {
                    toFocusedItem.mTextLayout.ParentOrigin = ParentOrigin.BottomRight;
                    toFocusedItem.mTextLayout.PivotPoint = PivotPoint.TopRight;
                    toFocusedItem.mSubTitleText.HorizontalAlign = HorizontalAlignment.Begin;
                    toFocusedItem.mTitleText.HorizontalAlign = HorizontalAlignment.Begin;
                    toFocusedItem.mTextLayout.UnitPositionX = 6;
                    if (groupHeaderPos?.X - DisplayMetrics.Instance.UnitToPixel(35) <= 0
                        && toFocusedItem.mTextLayout.PivotPoint != PivotPoint.TopRight)
                    {
                        toFocusedItem.mTextLayout.ParentOrigin = ParentOrigin.BottomLeft;
                        toFocusedItem.mTextLayout.PivotPoint = PivotPoint.TopLeft;
                        toFocusedItem.mSubTitleText.HorizontalAlign = HorizontalAlignment.End;
                        toFocusedItem.mTitleText.HorizontalAlign = HorizontalAlignment.End;
                        toFocusedItem.mTextLayout.UnitPositionX = -6;
                    }
                }
            }
            else
            {
                if (toFocusedItem != null)
                {
                    toFocusedItem.mTextLayout.ParentOrigin = ParentOrigin.BottomLeft;
                    toFocusedItem.mTextLayout.PivotPoint = PivotPoint.TopLeft;
                    toFocusedItem.mSubTitleText.HorizontalAlign = HorizontalAlignment.Begin;
                    toFocusedItem.mTitleText.HorizontalAlign = HorizontalAlignment.Begin;
                    toFocusedItem.mTextLayout.UnitPositionX = -6;
                    if (supposeX > Tizen.NUI.Window.Instance.WindowSize.Width && toFocusedItem.mTextLayout.PivotPoint != PivotPoint.TopRight)
                    {
                        toFocusedItem.mTextLayout.ParentOrigin = ParentOrigin.BottomRight;
                        toFocusedItem.mTextLayout.PivotPoint = PivotPoint.TopRight;
                        toFocusedItem.mSubTitleText.HorizontalAlign = HorizontalAlignment.End;
                        toFocusedItem.mTitleText.HorizontalAlign = HorizontalAlignment.End;
                        toFocusedItem.mTextLayout.UnitPositionX = 6;
                    }
                }
            }
        }

        /// <summary>
        /// -1 before any data is loaded; otherwise the number of groups, empty ones included.
        /// </summary>
        public int groupNum { get => appDataList?.Count ?? -1; }
        /// <summary>
        /// Returns the count for one group, or -1 for any index outside itemCountList;
        /// GetFocusedItemIndex relies on that -1 to stop.
        /// </summary>
        public int getItemNum(int groupIndex)
        {
            if (groupIndex >= 0 && itemCountList.Count > groupIndex)
                return itemCountList[groupIndex];
            else return -1;
        }
    }
}
