/*
 * Builds one multiview screen layout from a parsed layout style. The constructor first maps each
 * screen position to a screen view supplied by the screen-view data manager. It marks each view as
 * assigned or reserved depending on whether the style uses that position, and writes the mapping
 * back to the manager. It then recursively builds nested child Layouts from the style's layout
 * tree. Each child that names a screen gets the mapped screen view attached. Child layouts are
 * tracked in a flat list so Dispose can detach and release them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MSView.Common;
using MSView.Controls.Layout;
using MSView.Models.MVLayout;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;

namespace MSView.Views.MVLayout
{
    internal class MVLayoutView : Layout
    {
        /// <summary>
        /// Source style for the layout; its ScreenInfo keys decide which screen positions are in
        /// use.
        /// </summary>
        private MVLayoutStyleJson model;
        /// <summary>
        /// Every nested Layout created by AddLayout, at any depth, kept flat for Dispose.
        /// </summary>
        private List<Layout>      ChildLayout;

        private ScreenType        screenType = ScreenType.Invalid;
        private LayoutSizeType    layoutType = LayoutSizeType.DEFAULT;

        /// <summary>
        /// Screen position to the view shown at that position in this layout; filled by
        /// AssignScreenView.
        /// </summary>
        private Dictionary<ScreenInfo, MVScreenView> currentScreenView;

        /// <summary>
        /// AssignScreenView must run before CreateLayout, because AddScreen reads currentScreenView
        /// while the tree is built.
        /// </summary>
        public MVLayoutView(MVLayoutStyleJson layoutModel, List<ScreenInfo> order, bool needToLayoutChange = false) : base(layoutModel.Layout.LayoutTypes)
        {
            model = layoutModel;

            screenType = layoutModel.ScreenCount;
            layoutType = layoutModel.LayoutSizeType;

            ChildLayout = new List<Layout>();

            Name = layoutModel.LayoutID;

            LayoutParam.ExpandWidthToUIArea = true;
            LayoutParam.EnableRTL = false;

            AssignScreenView(order);

            CreateLayout(model.Layout, needToLayoutChange);
            UpdateLayout();
        }

        /// <summary>
        /// With a non-null order, position i takes the view the manager currently holds for order[i
        /// - 1]. For example, order [ScreenInfo2, ScreenInfo1, …] makes position 1 show the view
        /// previously at 2 and vice versa, and the loop at the end stores that swap back in the
        /// manager. The order list needs an entry for every position up to CommonConfig.NumOfViews,
        /// otherwise indexing throws.
        /// </summary>
        private void AssignScreenView(List<ScreenInfo> order)
        {
            SetStateSyncUpdateAPI();
            // Runs before currentScreenView is rebuilt, so it raises a view from the manager's
            // existing mapping.
            SetFocusToMVScreen(order);
            currentScreenView = new Dictionary<ScreenInfo, MVScreenView>();
            if (order != null)
            {
                for (ScreenInfo i = ScreenInfo.ScreenInfo1; (int)i <= CommonConfig.NumOfViews; i++)
                {
                    FSLogger.Error(String.Format("Assign MVScreen Ordered {0} : {1}", i, order[(int)(i - 1)]));
                    currentScreenView.Add(i, MVLayoutUIFactory.ScreenViewDataManager.GetMVScreenView(order[(int)(i - 1)]));
                }

            }
            else
            {
                FSLogger.Error("Assign MVScreen Default Order");
                for (ScreenInfo i = ScreenInfo.ScreenInfo1; (int)i <= CommonConfig.NumOfViews; i++)
                {
                    currentScreenView.Add(i, MVLayoutUIFactory.ScreenViewDataManager.GetMVScreenView(i));
                }
            }

            FSLogger.Error(String.Format("currentScreenView count : [{0}]", currentScreenView.Count));

            // Every view is first unregistered and hidden, then only positions present in the
            // style are re-registered and assigned. Without this, a view could keep handlers
            // registered from a previous layout.
            foreach (KeyValuePair<ScreenInfo, MVScreenView> kv in currentScreenView)
            {
                kv.Value.UnRegisterHandler();
                kv.Value.HideSubViews();
                if (model.ScreenInfo.ContainsKey(kv.Key))
                {
                    FSLogger.Error(String.Format("[{0}][{1}] is used in this Layout", kv.Key, kv.Value.Name));
                    kv.Value.RegisterHandler();
                    kv.Value.SetToAssigned(kv.Key, model);
                }
                else
                {
                    FSLogger.Error(String.Format("[{0}][{1}] is is not used. set reserved", kv.Key, kv.Value.Name));
                    kv.Value.SetToReserved(kv.Key);
                }
            }

            // Writes the possibly reordered mapping back, so later GetMVScreenView(position) calls
            // return the view shown there.
            for (ScreenInfo i = ScreenInfo.ScreenInfo1; (int)i <= CommonConfig.NumOfViews; i++)
            {
                MVLayoutUIFactory.ScreenViewDataManager.SetMVScreenView(i, currentScreenView[i]);
            }
        }

        /// <summary>
        /// Raises one screen's virtual-screen component to the top. In Control mode it raises the
        /// first screen listed in the style; First() throws if the style lists none. In PIP mode it
        /// picks the first of screen 1 or screen 2 that is in the style and not full-screen size.
        /// It then maps that slot through order[0] or order[1] when the list is long enough.
        /// </summary>
        private void SetFocusToMVScreen(List<ScreenInfo> order)
        {
            FSLogger.Error(String.Format("SetFocusToMVScreen LayoutMode:[{0}]", model.LayoutMode));

            MVScreenInfoJson vm;

            if (model.LayoutMode == LayoutMode.Control)
            {
                MVScreenView v = MVLayoutUIFactory.ScreenViewDataManager.GetMVScreenView(model.ScreenInfo.First().Key);
                v.SetVSComponentRaiseToTop();
            }
            else if (model.LayoutMode == LayoutMode.PIP)
            {
                if (model.ScreenInfo.TryGetValue(ScreenInfo.ScreenInfo1, out vm) && !ResolutionUtil.IsFullScreenSize(vm))
                {
                    ScreenInfo screenId = ScreenInfo.ScreenInfo1;

                    if (order != null && order.Count > 0)
                    {
                        screenId = order[0];
                    }

                    FSLogger.Error(String.Format("SetFocusToMVScreen:[{0}]", screenId));
                    MVScreenView v = MVLayoutUIFactory.ScreenViewDataManager.GetMVScreenView(screenId);
                    v.SetVSComponentRaiseToTop();
                }
                else if (model.ScreenInfo.TryGetValue(ScreenInfo.ScreenInfo2, out vm) && !ResolutionUtil.IsFullScreenSize(vm))
                {
                    ScreenInfo screenId = ScreenInfo.ScreenInfo2;

                    if (order != null && order.Count > 1)
                    {
                        screenId = order[1];
                    }

                    FSLogger.Error(String.Format("SetFocusToMVScreen:[{0}]", screenId));
                    MVScreenView v = MVLayoutUIFactory.ScreenViewDataManager.GetMVScreenView(screenId);
                    v.SetVSComponentRaiseToTop();
                }
            }
            else
            {
                FSLogger.Error("Don't need to set focus because current mode is not PIP mode.");
            }
        }

        private static void SetStateSyncUpdateAPI()
        {
            FSLogger.Error("SetStateSyncUpdateAPI START");
            VirtualScreenComponentManager.Instance.UpdateSyncState(MVLayoutConfig.VSComponentStateName, true);
            FSLogger.Error("SetStateSyncUpdateAPI END");
        }

        /// <summary>
        /// Each child is detached from its parent before disposal, then the list is cleared so a
        /// repeated Dispose does not touch them again.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            FSLogger.Error(String.Format("Dispose {0} {1}", Name, type));

            foreach (Layout l in ChildLayout)
            {
                FSLogger.Error("Dispose Child " + l.Name);
                l.Unparent();
                l.Dispose();
            }

            ChildLayout.Clear();
            base.Dispose(type);
        }

        /// <summary>
        /// Sets this layout's own size, background and params, then adds the top-level children.
        /// When needToLayoutChange is true they are added last to first, e.g. children [A, B] are
        /// added as B then A, which reverses their placement order.
        /// </summary>
        private void CreateLayout(MVLayoutJson model, bool needToLayoutChange = false)
        {
            UnitSize = new UnitSize(model.Width, model.Height);

            // An empty or null color chip means a transparent background rather than a themed one.
            if (!String.IsNullOrEmpty(model.ThemeBackgroundColorChip))
            {
                ThemeBackgroundColorChip = model.ThemeBackgroundColorChip;
            }
            else
            {
                BackgroundColor = Tizen.NUI.Color.Transparent;
            }

            LayoutParam.Align = model.LayoutParam.Align;
            LayoutParam.ItemGap = model.LayoutParam.ItemGap;

            if (model.Layout.Count > 0)
            {
                if (needToLayoutChange == true)
                {
                    for (int j = model.Layout.Count - 1; j >= 0; j--)
                    {
                        AddLayout(this, model.Layout[j]);
                    }
                }
                else
                {
                    foreach (MVLayoutJson m in model.Layout)
                    {
                        AddLayout(this, m);
                    }
                }
            }
        }
        /// <summary>
        /// Depth-first: the node is created, added to its parent and to ChildLayout, its screen is
        /// attached, and then its own children are built under it. The name set in the initializer
        /// is replaced by the JSON name on the next statement.
        /// </summary>
        private void AddLayout(Layout parent, MVLayoutJson layout)
        {
            Layout tempLayout = new Layout(layout.LayoutTypes)
            {
                Name = string.Format("[Layout.{0}.{1}]", layout.Width, layout.Height),
                UnitSize = new UnitSize(layout.Width, layout.Height)
            };

            tempLayout.Name = layout.Name;
            tempLayout.LayoutParam.Align = layout.LayoutParam.Align;
            tempLayout.LayoutParam.WidthResizePolicy = layout.LayoutParam.WidthResizePolicy;
            tempLayout.LayoutParam.ItemGap = layout.LayoutParam.ItemGap;
            tempLayout.LayoutParam.Padding.Top = layout.LayoutParam.Padding.Top;
            tempLayout.LayoutParam.Padding.Bottom = layout.LayoutParam.Padding.Bottom;
            tempLayout.LayoutParam.Padding.Left = layout.LayoutParam.Padding.Left;
            tempLayout.LayoutParam.Padding.Right = layout.LayoutParam.Padding.Right;
            tempLayout.LayoutParam.EnableRTL = false;

            if (!String.IsNullOrEmpty(layout.ThemeBackgroundColorChip))
            {
                tempLayout.ThemeBackgroundColorChip = layout.ThemeBackgroundColorChip;
            }
            else
            {
                tempLayout.BackgroundColor = Tizen.NUI.Color.Transparent;
            }

            tempLayout.UpdateLayout();

            parent.Add(tempLayout);
            ChildLayout.Add(tempLayout);

            FSLogger.Error(String.Format("AddLayout parent:{0} {1}, Total Child:{2}, Padding:[{3}]", parent.Name, tempLayout.Name, ChildLayout.Count, layout.LayoutParam.Padding.Top));

            // The Screen string must parse as a ScreenInfo value; if it is empty or does not
            // parse, the node stays an empty container.
            if (!String.IsNullOrEmpty(layout.Screen) && Enum.TryParse(layout.Screen, out ScreenInfo screenId))
            {
                AddScreen(tempLayout, screenId);
            }

            if (layout.Layout != null && layout.Layout.Count > 0)
            {
                foreach (MVLayoutJson m in layout.Layout)
                {
                    AddLayout(tempLayout, m);
                }
            }
        }
        /// <summary>
        /// Positions missing from currentScreenView or mapped to null are skipped silently.
        /// Otherwise the parent cell takes the screen view's own unit size, so the view rather than
        /// the JSON decides the cell size.
        /// </summary>
        private void AddScreen(Layout parent, ScreenInfo screenId)
        {
            MVScreenView child;

            if (currentScreenView.ContainsKey(screenId) && ((child = currentScreenView[screenId]) != null))
            {
                FSLogger.Error(String.Format("p{0}x{1} s{2}x{3}", parent.UnitSizeWidth, parent.UnitSizeHeight, child.UnitSizeWidth, child.UnitSizeHeight));

                parent.UnitSize = child.UnitSize;
                child.ParentLayout = parent;

                child.Show();
                child.UpdateLayout();

                FSLogger.Error(String.Format("AddScreen {0} parent:{1} {2}", screenId, parent.Name, child.Name));
                parent.Add(child);
                parent.UpdateLayout();
            }
        }

        /// <summary>
        /// Logs position and size for positions ScreenInfo1 through ScreenInfo5; the indexer throws
        /// for any of these missing from currentScreenView.
        /// </summary>
        public void PrintScreenInfo()
        {
            FSLogger.Error("===== PrintScreenInfo() =====");
            ScreenInfo id = ScreenInfo.ScreenInfo1;

            while (id <= ScreenInfo.ScreenInfo5)
            {
                View v = currentScreenView[id];
                FSLogger.Error(String.Format("View Position[{0}] : [{1},{2}] Size : [{3},{4}]", v.Name, v.ScreenPosition.X, v.ScreenPosition.Y, v.SizeWidth, v.SizeHeight));
                id = id + 1;
            }
        }

        internal void HideAllScreenViews()
        {
            FSLogger.Error("HideAllScreenViews");

            foreach (KeyValuePair<ScreenInfo, MVScreenView> w in currentScreenView)
            {
                w.Value.HideSubViews();
            }
        }
    }
}
