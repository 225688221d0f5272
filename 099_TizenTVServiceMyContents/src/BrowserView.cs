/*
 * Builds and runs the main browsing screen. It stacks a head title area, a folder-path area, a
 * content area and a foot area under the root parent, then fills them with a head view and,
 * depending on the launch device type, either a smart-view panel or a folder-path panel.
 * RenderView must run first with a non-null ViewInfo: it calls InitializeComponents, which creates
 * the layouts that every later show, hide, loading and update call works on. Visibility is also
 * driven by the "ShowMain" and "HideMain" events, and a loading spinner can be raised over the
 * content area. Update switches between the smart-view and folder-path panels when the device type
 * changes.
 */
using System;
using Tizen.TV.Service.Flux.SAF;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Network.TVConnection;
using Tizen.TV.Service.Settings;
using Tizen.TV.System;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;

namespace Tizen.TV.Service.MyContents
{
    public class BrowserView : FluxView, IBaseView
    {
        /// <summary>
        /// Root of the whole screen. It is attached to the root parent, and showing or hiding the
        /// screen is done through this layout.
        /// </summary>
        private Layout bgLayout = null;
        private Layout headTitleLayout = null;
        private Layout folderPathLayout = null;
        private Layout contentBgLayout = null;
        private Layout footLayout = null;
        private Layout loadingParentLayout = null;
        /// <summary>
        /// Null whenever no spinner exists. showLoading creates it on demand, and hideLoading
        /// disposes it and sets it back to null.
        /// </summary>
        private Loading loading = null;
        /// <summary>
        /// Guard that makes repeated showLoading calls return early until hideLoading resets it.
        /// </summary>
        private bool loadingIsShown = false;
        private float[] color = new float[4];
        /// <summary>
        /// Exists only for smart-view devices. It occupies folderPathLayout in place of
        /// folderPathView, and Update creates or destroys it as the device type changes.
        /// </summary>
        private MCSmartView smartView = null;
        // View
        private MCContentViewBase contentView = null;
        private MCEditModeView editModeView = null;
        // HeadView
        private MCHeadView headView = null;
        // MC FolderPathView
        private MCFolderPathView folderPathView = null;
        // Foot View
        private MCFootView footView = null;

        /// <summary>
        /// The event handlers are registered before any layout exists, so both of them null-check
        /// bgLayout and do nothing until InitializeComponents has run.
        /// </summary>
        public BrowserView()
        {
            EventMediator.On("HideMain", onHideMainView);
            EventMediator.On("ShowMain", onShowMainView);
        }

        /// <summary>
        /// Builds the UI only when viewInfo is non-null, so a call with the default argument builds
        /// nothing. It also registers this object as the global main-view instance that other code
        /// reaches.
        /// </summary>
        public void RenderView(ViewInfo viewInfo = null)
        {
            StreamLineLog.Start(11u, Interop.Streamline.AnnotateColor.Red, "MainView.RenderView");
            if (null != viewInfo)
            {
                MCGlobal.GetInstance().MainViewInstance = this;
                MCLogger.E("Render MainView!");
                InitializeComponents();
                StreamLineLog.End(11u);
            }
            else
            {
                MCLogger.E("viewInfo is null");
            }
        }

        public void ShowView(ViewInfo viewInfo = null)
        {
            MCLogger.E(" Show Browser View!");

            // For a search launch, neither bgLayout nor the content view is shown here, but the
            // root layout is still refreshed below.
            if (MCLaunchParamters.GetInstance().ParamLaunchType != MCCommonDefine.LaunchType.LAUNCH_TYPE_SEARCH)
            {
                if (bgLayout != null)
                {
                    bgLayout.Show();
                }
                MCCommonDefine.DeviceType deviceType = MCLaunchParamters.GetInstance().DeviceType;
                if (MCCommonFunction.IsSmartViewDevice(deviceType))
                {
                    // contentBgLayout is non-null only after InitializeComponents, so this skips
                    // the content view when the screen was never built.
                    if (contentBgLayout != null)
                    {
                        contentView?.ShowView();
                    }
                }
            }

            MCCommonFunction.UpdateLayout(MCLayoutControl.GetRootParent());
            MCLogger.E("Show Browser View end!");
        }

        private void onShowMainView(object o)
        {
            ShowView();
        }

        private void onHideMainView(object o)
        {
            StreamLineLog.Start(110u, Interop.Streamline.AnnotateColor.Red, "MainView.onHideMainView");
            MCLogger.E("Hide main View!");
            if (bgLayout != null)
            {
                bgLayout.Hide();
            }
            StreamLineLog.End(110u);
        }

        public void HideView(ViewInfo viewInfo = null)
        {
        }

        /// <summary>
        /// Must follow a successful RenderView, because bgLayout is dereferenced here without a
        /// null check.
        /// </summary>
        public void DestroyView(ViewInfo viewInfo = null)
        {
            MCLogger.E("DestroyView!");
            EventMediator.Remove("HideMain", onHideMainView);

            MCLayoutControl.GetRootParent()?.Remove(bgLayout);
            bgLayout.Dispose();
        }

        public void ResumeView(ViewInfo viewInfo = null)
        {
            MCLogger.E("ResumeView!");
            // Focus is restored only when viewInfo, its currentViewInfo and the saved FocusWidget
            // are all non-null; otherwise focus is left unchanged.
            if (viewInfo != null && (null != viewInfo.currentViewInfo))
            {
                MCLogger.E("ResumeView! focusid: [" + viewInfo.currentViewInfo.focusWidgetID + "]");
                //add set mainview focus
                FluxView focusView = viewInfo.currentViewInfo.FocusWidget;
                if (focusView != null)
                {
                    SAFFocusMgr.GetInstance().SetFocus(focusView);
                }
            }
        }

        public void PauseView(ViewInfo viewInfo = null)
        {
            MCLogger.E("PauseView!");
        }

        /// <summary>
        /// createBgLayout has to run first, because the head view, the folder-path or smart view
        /// and the loading parent are placed into the layouts it creates. The foot view is not
        /// built here; createFootView fills footLayout separately.
        /// </summary>
        public void InitializeComponents()
        {
            MCLogger.E("InitializeComponents!");
            createBgLayout();

            createHeadView();
            // The smart view and the folder-path view share folderPathLayout, so exactly one of
            // the two is created here.
            if (MCCommonFunction.IsSmartViewDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                createSmartView();
            }
            else
            {
                CreateFolderPathView();
            }

            renderLoading();
            MCLogger.E("InitializeComponents end");
        }

        /// <summary>
        /// Children are rearranged by added order, so the screen reads head (height 16 units),
        /// folder path (10), content (90), then foot (20). Content and foot also carry weights of
        /// 90 and 20 under a weight-adjusted height policy.
        /// </summary>
        private void createBgLayout()
        {
            bgLayout = new Layout(LayoutTypes.LAYOUT_LINEAR_LAYOUT)
            {
                Name = "MycontentLayout"
            };
            bgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.LAYOUT_RESIZE_POLICY_FILL_TO_PARENT;
            bgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.LAYOUT_RESIZE_POLICY_FILL_TO_PARENT;
            bgLayout.LayoutParam.ExpandWidthToUIArea = true;
            bgLayout.LayoutParam.ItemGap = 0;
            bgLayout.LayoutParam.Rearrange = RearrangeRules.LINEAR_LAYOUT_REARRANGE_BY_ADDED_ORDER;
            // If the root parent is null, the stack is built but never attached, and nothing on it
            // appears.
            MCLayoutControl.GetRootParent()?.Add(bgLayout);

            headTitleLayout = new Layout(LayoutTypes.LAYOUT_LINEAR_LAYOUT);
            headTitleLayout.UnitSizeHeight = 16;
            headTitleLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.LAYOUT_RESIZE_POLICY_FILL_TO_PARENT;
            bgLayout.Add(headTitleLayout);

            folderPathLayout = new Layout(LayoutTypes.LAYOUT_LINEAR_LAYOUT);
            folderPathLayout.Name = "folderPathLayout";
            folderPathLayout.UnitSizeHeight = 10;
            folderPathLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.LAYOUT_RESIZE_POLICY_FILL_TO_PARENT;
            bgLayout.Add(folderPathLayout);

            contentBgLayout = new Layout(LayoutTypes.LAYOUT_LINEAR_LAYOUT_STRETCHED);
            contentBgLayout.Name = "contentBgLayout";
            contentBgLayout.UnitSizeHeight = 90;
            contentBgLayout.LayoutParam.Weight = 90;
            contentBgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.LAYOUT_RESIZE_POLICY_WEIGHT_ADJUSTMENT_USING_HEIGHT;
            contentBgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.LAYOUT_RESIZE_POLICY_FILL_TO_PARENT;
            bgLayout.Add(contentBgLayout);

            //foot layout
            footLayout = new Layout(LayoutTypes.LAYOUT_LINEAR_LAYOUT_LEFT_RIGHT);
            footLayout.Name = "footLayout";
            footLayout.UnitSizeHeight = 20;
            footLayout.LayoutParam.Weight = 20;
            footLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.LAYOUT_RESIZE_POLICY_WEIGHT_ADJUSTMENT_USING_HEIGHT;
            footLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.LAYOUT_RESIZE_POLICY_FILL_TO_PARENT;
            footLayout.LayoutParam.Padding.Right = 10;
            footLayout.LayoutParam.Padding.Left = 10;
            footLayout.LayoutParam.Padding.Bottom = 7;
            bgLayout.Add(footLayout);

        }

        /// <summary>
        /// Needs loadingParentLayout from renderLoading; otherwise the Add call throws, and
        /// showLoading catches and logs that.
        /// </summary>
        private void createLoading()
        {
            MCLogger.E("createLoading");
            loading = new Loading("C_Loading_01")
            {
                UnitSize = new UnitSize(12, 12)
            };
            loadingParentLayout.Add(loading);
        }

        /// <summary>
        /// Creates the spinner's parent only once. It fills the content area and centres its child
        /// horizontally.
        /// </summary>
        private void renderLoading()
        {
            if (loadingParentLayout == null)
            {
                loadingParentLayout = new Layout(LayoutTypes.LAYOUT_LINEAR_LAYOUT);
                loadingParentLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.LAYOUT_RESIZE_POLICY_FILL_TO_PARENT;
                loadingParentLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.LAYOUT_RESIZE_POLICY_FILL_TO_PARENT;
                loadingParentLayout.LayoutParam.Align = Aligns.ALIGN_CENTER_HORIZONTAL;
                contentBgLayout.Add(loadingParentLayout);
            }
        }

        /// <summary>
        /// When clearFocus is true, focus is dropped first so key input no longer goes to a widget
        /// under the spinner.
        /// </summary>
        public void showLoading(bool clearFocus = false)
        {
            StreamLineLog.Start(205u, Interop.Streamline.AnnotateColor.Red, "MainView.showLoading");
            if (loadingIsShown)
            {
                MCLogger.E("loading is already being shown, return");
                return;
            }

            MCLogger.E(string.Format(" clearFocus = [{0}]", clearFocus));
            try
            {
                if (clearFocus)
                {
                    MCLogger.E("clear focus when show loading");
                    SAFFocusMgr.GetInstance().ClearFocus();
                }
                if (null == loading)
                {
                    createLoading();
                }
                loading.Show();
                // The parent is raised before the spinner so that both end up above the other
                // children of the content area.
                loadingParentLayout.RaiseToTop();
                loading.RaiseToTop();
                MCCommonFunction.UpdateLayout(contentBgLayout);
                // The flag is set only after every step succeeds. If any step throws, the error is
                // logged, the flag stays false, and the next call tries again.
                loadingIsShown = true;
            }
            catch (Exception e)
            {
                MCLogger.E(" error: [" + e.Message + "]");
            }
            StreamLineLog.End(205u);
            MCLogger.E("showLoading end");
        }

        /// <summary>
        /// The spinner is disposed rather than merely hidden. If loading is already null, nothing
        /// changes, including loadingIsShown.
        /// </summary>
        public void hideLoading()
        {
            MCLogger.E("hideLoading !!");
            try
            {
                // The reference to the disposed spinner is cleared here, so the next
                // showLoading creates a new one.
                if (null != loading)
                {
                    MCUtility.GetInstance().ComponentDispose(loading);
                    loading = null;
                    loadingIsShown = false;
                }
            }
            catch (Exception e)
            {
                MCLogger.E("hideLoading error: [" + e.Message + "]");
            }
        }

        /// <summary>
        /// The head view renders into headTitleLayout.
        /// </summary>
        private void createHeadView()
        {
            MCLogger.E("To create headView");
            StreamLineLog.Start(14u, Interop.Streamline.AnnotateColor.Red, "MainView.CreateHeadView");
            headView = new MCHeadView(headTitleLayout);
            headView.RenderView();
            StreamLineLog.End(14u);
        }

        private void CreateFolderPathView()
        {
            MCLogger.E("To create folderPath view");
            folderPathView = new MCFolderPathView(folderPathLayout);
            folderPathView.RenderView();
        }

        /// <summary>
        /// Public and not called from InitializeComponents. It renders the foot buttons for the
        /// current launch device type into footLayout.
        /// </summary>
        public void createFootView()
        {
            MCLogger.E("To create foot view");
            footView = new MCFootView(footLayout);
            footView.RenderView(MCLaunchParamters.GetInstance().DeviceType);
        }

        // SmartView
        private void createSmartView()
        {
            smartView = new MCSmartView(folderPathLayout);
            smartView.RenderView();
        }

        /// <summary>
        /// Re-reads the device type on every call. For example, if a non-smart device replaces a
        /// smart-view one, the smart view is destroyed and nulled. Then, because
        /// InitializeComponents skipped it, the folder-path view is created in folderPathLayout and
        /// shown, and the foot buttons are refreshed unless this is the first launch.
        /// </summary>
        public void Update()
        {
            MCLogger.E("MainView Update");
            MCCommonDefine.DeviceType dType = MCCommonDefine.DeviceType.DEVICE_TYPE_NONE;
            dType = MCLaunchParamters.GetInstance().DeviceType;
            // The head's memory information is refreshed on every update, whatever the device
            // type.
            headView?.UpdateDeviceMemoryInfor();
            if (MCCommonFunction.IsSmartViewDevice(dType))
            {
                // Clears the stored path before hiding, so the path does not reappear if the
                // device type switches back later.
                folderPathView?.clearAllPath();
                folderPathView?.HideView();
                if (null == smartView)
                {
                    createSmartView();
                }
            }
            else
            {
                if (null != smartView)
                {
                    smartView.DestroyView();
                    smartView = null;
                }
                // folderPathLayout is null before InitializeComponents, so no folder-path view is
                // created on an unbuilt screen.
                if (null == folderPathView && null != folderPathLayout)
                {
                    CreateFolderPathView();
                }
                folderPathView?.ShowView();
                // Foot buttons are left alone during the first launch and are updated only on
                // later calls.
                if (!MCGlobal.GetInstance().IsFirstLaunch)
                {
                    footView.UpdateButton(dType, true);
                }
            }
            MCLogger.E("Update end");
        }

        public void UpdateHeadText()
        {
            MCLogger.E("MainView Update head text");
            headView?.UpdateHeaderText();
        }

        /// <summary>
        /// Returns null until InitializeComponents has run. Other code places its content into this
        /// layout, alongside the loading parent.
        /// </summary>
        public Layout GetContentBgView()
        {
            return contentBgLayout;
        }

        public MCHeadView GetHeadView()
        {
            return headView;
        }

        public MCFolderPathView GetFolderPathView()
        {
            return folderPathView;
        }

        public MCFootView GetFootView()
        {
            return footView;
        }

        public MCSmartView GetSmartView()
        {
            return smartView;
        }

        public MCContentViewBase GetContentView()
        {
            return contentView;
        }

        public void SetContentView(MCContentViewBase view)
        {
            contentView = view;
        }

        /// <summary>
        /// Stores the edit-mode view that is created elsewhere; the setter only logs the change and
        /// keeps the reference.
        /// </summary>
        public MCEditModeView EditModeView
        {
            get
            {
                return editModeView;
            }
            set
            {
                MCLogger.E("EditModeView MainView");
                editModeView = value;
            }
        }

        public Layout GetFootLayout()
        {
            return footLayout;
        }

        public Layout GetFolderPathLayout()
        {
            return folderPathLayout;
        }
    }
}
