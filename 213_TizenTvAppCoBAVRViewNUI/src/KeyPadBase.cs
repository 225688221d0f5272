using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.Tv.App.CoBA.VRView.NUI
{
    /// <summary>
    /// Base of the virtual remote's pads (the setting pad, the button pads): created once,
    /// started when shown, ended when hidden, destroyed with the app. It holds the pads' shared
    /// views (one root over the window's bottom: the pad area, its board, the setting list's
    /// place, the down arrow to the next pad, the colour pad's toggle and the entry icons) and
    /// the pads' one animation, which a pad fills, plays and is told the end of.
    /// </summary>
    internal abstract class KeyPadBase
    {
        private const int WindowUnitHeight = 135;
        private static Layout baseLayout = null;
        private static Layout fakeView = null;
        private static Layout viewLayout = null;
        private static Layout mainBoardLayout = null;
        private static Layout toggleHint = null;
        private Animation ani = null;
        private int aniEnd = 0;

        public bool Created { get; private set; }

        /// <summary>The pads' root: the whole window.</summary>
        protected static Layout BaseLayout
        {
            get
            {
                if (baseLayout == null)
                {
                    baseLayout = new Layout { Name = "baseLayout", UnitSize = new UnitSize(DisplayMetrics.WindowUnitWidth, WindowUnitHeight) };
                    Window.Instance.GetDefaultLayer().Add(baseLayout);
                }
                return baseLayout;
            }
        }

        /// <summary>Creates the pad on the first start, else updates it, then shows it.</summary>
        public virtual void OnStart()
        {
            if (!Created)
            {
                OnCreate();
                Created = true;
            }
            else
            {
                OnUpdate();
            }
        }

        public virtual void OnEnd()
        {
        }

        public virtual void OnDestory()
        {
            Created = false;
        }

        protected virtual void OnCreate()
        {
        }

        protected virtual void OnUpdate()
        {
        }

        /// <summary>Takes the pads' views off the window (the setting list kept by its pad is put on the next root).</summary>
        public static void OnRemoveRootBase()
        {
            OnDestoryFakeView();
            if (baseLayout != null)
            {
                baseLayout.Unparent();
                baseLayout = null;
            }
        }

        /// <summary>The pad's area over the window's bottom, unitHeight high.</summary>
        protected Layout OnCreateFakeView(Layout parent, int unitHeight)
        {
            OnDestoryFakeView();
            fakeView = new Layout { Name = "fakeView", UnitSize = new UnitSize(DisplayMetrics.WindowUnitWidth, unitHeight), UnitPosition = new UnitPosition(0, WindowUnitHeight - unitHeight) };
            parent.Add(fakeView);
            return fakeView;
        }

        public static void OnDestoryFakeView()
        {
            if (fakeView != null)
            {
                fakeView.Unparent();
                fakeView = null;
            }
        }

        /// <summary>The part of the area the pad is drawn in: its bottom unitHeight.</summary>
        protected Layout OnCreateViewLayout(int unitHeight, Layout parent)
        {
            viewLayout = new Layout { Name = "blurViewParent", UnitSize = new UnitSize(DisplayMetrics.WindowUnitWidth, unitHeight), UnitPosition = new UnitPosition(0, parent.UnitSizeHeight - unitHeight) };
            parent.Add(viewLayout);
            return viewLayout;
        }

        /// <summary>The pad's board, over the whole view layout.</summary>
        protected Layout OnCreateMainBoard()
        {
            mainBoardLayout = new Layout { Name = "mainBoard", UnitSize = new UnitSize(viewLayout.UnitSizeWidth, viewLayout.UnitSizeHeight) };
            viewLayout.Add(mainBoardLayout);
            return mainBoardLayout;
        }

        /// <summary>The setting list's place on the board: its top unitHeight.</summary>
        protected Layout OnCreateSettingLayout(int unitHeight)
        {
            var layout = new Layout(LayoutTypes.Vertical) { Name = "settingLayout", UnitSize = new UnitSize(mainBoardLayout.UnitSizeWidth, unitHeight) };
            mainBoardLayout.Add(layout);
            return layout;
        }

        /// <summary>The arrow under the pad that leads to the next pad, at the parent's bottom.</summary>
        protected Layout OnCreateDownArrowLayout(Layout parent, int unitHeight, bool center)
        {
            var layout = new Layout(LayoutTypes.Frame) { Name = "downIcon", UnitSize = new UnitSize(center ? parent.UnitSizeWidth : unitHeight, unitHeight), UnitPosition = new UnitPosition(0, parent.UnitSizeHeight - unitHeight) };
            layout.LayoutParam.Align = Aligns.Center;
            layout.Add(new ImageBox { Name = "downArrow", ResourceUrl = Globals.SHARED_LIB_PATH + "images/down_arrow.png", UnitSize = new UnitSize(unitHeight, unitHeight) });
            parent.Add(layout);
            return layout;
        }

        /// <summary>The colour pad's toggle over the pad, with the hint of how to reach it while showHint.</summary>
        protected Layout CreateToggleLayout(Layout parent, int unitWidth, bool showHint = false)
        {
            var layout = new Layout(LayoutTypes.Horizontal) { Name = "toggleLayout", UnitSize = new UnitSize(unitWidth, 6) };
            layout.Add(new ImageBox { Name = "toggleIcon", ResourceUrl = Globals.SHARED_LIB_PATH + "images/toggle_icon.png", UnitSize = new UnitSize(6, 6) });
            toggleHint = null;
            if (showHint)
            {
                string hint = Text("COM_SID_CONTROLUI_MIX_CCOCT_CHANGE_TO_CLOR_PAD_PRESS_BUTTON").Replace("{0}", Text("COM_SID_CONTROLUI_CCOCT_SETTING_NUMBER_COLOR"));
                toggleHint = new Layout { Name = "toggleHint" };
                toggleHint.Add(new TextLabel { Name = "toggleHintText", Text = hint });
                layout.Add(toggleHint);
            }
            parent.Add(layout);
            return layout;
        }

        /// <summary>A key was used on the pad: the toggle's hint has served and goes.</summary>
        protected void UpdateToggleLayout(Layout parent)
        {
            if (toggleHint != null)
            {
                toggleHint.Unparent();
                toggleHint.Dispose();
                toggleHint = null;
                parent.UpdateLayout();
            }
        }

        /// <summary>The round backdrop the entry icons open from.</summary>
        protected Layout CreateEntryBg(Layout parent, int unitSize)
        {
            var layout = new Layout { Name = "entryBg", UnitSize = new UnitSize(unitSize, unitSize), BackgroundColor = Color.Black };
            parent.Add(layout);
            return layout;
        }

        private static ImageBox CreateIcon(Layout parent, string name, string image)
        {
            var icon = new ImageBox { Name = name, ResourceUrl = Globals.SHARED_LIB_PATH + "images/" + image, UnitSize = new UnitSize(8, 8) };
            parent.Add(icon);
            return icon;
        }

        protected ImageBox CreateSettingButton(Layout parent) => CreateIcon(parent, "settingIcon", "setting_icon.png");

        protected ImageBox CreateNumberButton(Layout parent) => CreateIcon(parent, "numberIcon", "number_icon.png");

        protected ImageBox CreateOptionButton(Layout parent) => CreateIcon(parent, "optionIcon", "option_icon.png");

        /// <summary>Only the pad's area takes touches; the app below gets the rest.</summary>
        protected void SetInputRegion()
        {
            if (fakeView == null)
            {
                return;
            }
            var metrics = DisplayMetrics.Instance;
            Window.Instance.InputRegions.Clear();
            Window.Instance.IncludeInputRegion(new Rectangle(0, metrics.UnitToPixel(fakeView.UnitPositionY), metrics.UnitToPixel(fakeView.UnitSizeWidth), metrics.UnitToPixel(fakeView.UnitSizeHeight)));
        }

        protected void OnUpdateLayout()
        {
            baseLayout?.UpdateLayout();
        }

        protected void ClearAni()
        {
            if (ani != null)
            {
                ani.Stop();
                ani.Clear();
            }
            ani = new Animation();
            aniEnd = 0;
        }

        private void Animate(View view, string property, object value, int start, int end, AlphaFunction alpha)
        {
            if (view == null)
            {
                return;
            }
            if (ani == null)
            {
                ClearAni();
            }
            aniEnd = Math.Max(aniEnd, end);
            if (alpha != null)
            {
                ani.AnimateTo(view, property, value, start, end, alpha);
            }
            else
            {
                ani.AnimateTo(view, property, value, start, end);
            }
        }

        protected void AddOpacityAni(View view, float opacity, int start, int end, AlphaFunction alpha = null) => Animate(view, "Opacity", opacity, start, end, alpha);

        protected void AddMoveAni(View view, float positionY, int start, int end, AlphaFunction alpha = null) => Animate(view, "PositionY", positionY, start, end, alpha);

        /// <summary>Grows the view to its size, or shrinks it away.</summary>
        protected void AddScaleAni(View view, bool grow, int start, int end, AlphaFunction alpha = null) => Animate(view, "Scale", grow ? new Vector3(1, 1, 1) : new Vector3(0, 0, 1), start, end, alpha);

        protected void AddAniFinishFunction(EventHandler handler)
        {
            if (ani == null)
            {
                ClearAni();
            }
            ani.Finished += handler;
        }

        protected void RemoveAniFinishFunction(EventHandler handler)
        {
            if (ani != null)
            {
                ani.Finished -= handler;
            }
        }

        protected void PlayAni()
        {
            if (ani != null)
            {
                ani.Duration = aniEnd;
                ani.Play();
            }
        }

        /// <summary>Fades the view to opacity (the pad's exit), then calls finished.</summary>
        protected void OnShowOpcAnimation(View view, float opacity, EventHandler finished)
        {
            ClearAni();
            AddOpacityAni(view, opacity, 0, 333);
            AddAniFinishFunction(finished);
            PlayAni();
        }

        /// <summary>The pad's exit has played: the app hides.</summary>
        protected void ProgressFinished(object sender, EventArgs e)
        {
            RemoveAniFinishFunction(ProgressFinished);
            EventMgr.Instance.OnExitEvent(true, false);
        }

        protected static string Text(string id) => VirtualRemoteTextResources.Resources.ResourceManager.GetString(id, VirtualRemoteTextResources.Resources.Culture) ?? id;
    }
}
