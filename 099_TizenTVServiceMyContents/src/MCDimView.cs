/*
 * Keeps one shared, full-screen transparent root layer and draws a dim overlay on it in one of two
 * shapes. The first shape is a single dimmed sheet for loading and popups. The second is a frame
 * of dimmed strips around a clear hole over one footer item, whose position and height come from
 * JSON params. Init must run first to create the root; RenderDim then records the type and params,
 * dispatches to a builder, and relayouts and raises the root. Each builder tears down any existing
 * overlay first, so at most one overlay lives at a time, and both attach the same reused pan
 * detector to it.
 */
using System.Globalization;
using LitJson;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Constants;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.MyContents;

//dim 组件
namespace Tizen.TV.Service.MyContents
{
    public class MCDimView
    {
        /// <summary>
        /// Every caller shares this object, so the root, the current overlay and its params are
        /// global state; the public constructor can still make other instances, which have no root
        /// until their own Init runs.
        /// </summary>
        private static MCDimView instance = new MCDimView();  // 保证instance在所有方法调用之前首先被初始化
        public static MCDimView Instance
        {
            get
            {
                return instance;
            }
        }
        /// <summary>
        /// Created once by Init and never disposed in this class; DestroyDim only lowers it, so it
        /// can be reused by later overlays.
        /// </summary>
        private RootLayout dimRoot = null;
        /// <summary>
        /// The overlay currently shown; non-null means an overlay exists and must be torn down
        /// before another is built.
        /// </summary>
        private Layout dimView = null;
        private Component dimComp = null;
        private MCCommonDefine.DimType dimType = MCCommonDefine.DimType.eDimTypeNone;
        /// <summary>
        /// Replaced on every RenderDim call and may become null; the footer builder reads its X, Y
        /// and H keys.
        /// </summary>
        private JsonData dimParams = new JsonData();

        //四个方向的dim wgt
        private Layout topDim = null;
        private Layout midDim = null;
        private Layout bottomDim = null;
        private Component topComp = null;
        private Component bottomComp = null;
        private Component leftComp = null;
        private Component rightComp = null;
        private Layout leftDim = null;
        private Layout rightDim = null;
        private Layout transparentLayout = null;
        /// <summary>
        /// Created lazily on first use and then reused; each attach adds one Detected handler and
        /// each DestroyDim with an overlay removes one.
        /// </summary>
        public PanGestureDetector panGestureDetector = null;
        public MCDimView()
        {
        }

        public void Init()
        {
            // 渲染dim root
            RenderDimRoot();
        }

        private void RenderDimRoot()
        {
            // Guarded so repeated Init calls keep the same root instead of stacking new ones.
            if (dimRoot == null)
            {
                dimRoot = new RootLayout(Window.Instance.GetDefaultLayer(), LayoutTypes.LayoutAbsolute)
                {
                    BackgroundColor = Color.Transparent,
                    Name = "dimRoot"
                };
                dimRoot.RaiseToTop();
                dimRoot.Focusable = true;
            }
        }

        /// <summary>
        /// Returns without drawing while Init has not run. Types outside the switch build nothing
        /// and leave any current overlay as it is.
        /// </summary>
        public void RenderDim(MCCommonDefine.DimType dimType, View parentView = null, JsonData param = null)
        {
            if (dimRoot == null)
            {
                MCLogger.Log("dimRoot is null");
                return;
            }
            this.dimType = dimType;
            dimParams = param;
            switch (this.dimType)
            {
                case MCCommonDefine.DimType.eDimLoading:
                case MCCommonDefine.DimType.eDimPopup:
                case MCCommonDefine.DimType.eDimLongPressPopup:
                    RenderPopupDimView(MCOSDDefines.Multi_SCREEN_W, MCOSDDefines.Multi_SCREEN_H);
                    break;
                case MCCommonDefine.DimType.eDimFootpress:
                    RenderFootPressDimView();
                    break;
                default:
                    break;
            }
            // Relayout and raise only when an overlay exists. For example, eDimFootpress with null
            // params builds nothing, so a previous overlay, if any, is just relayouted and raised
            // again.
            if (dimView != null)
            {
                MCCommonFunction.UpdateLayout(dimRoot);
                dimRoot.RaiseToTop();
            }
        }

        /// <summary>
        /// With no overlay this only lowers the root. Otherwise the order matters: gesture detached
        /// first, then the sheet, then the footer strips, and the container last.
        /// </summary>
        public void DestroyDim()
        {
            MCLogger.Log($"dimView: [{dimView}]");
            // Lowered even when empty so the transparent root stops sitting above other views.
            dimRoot?.LowerToBottom();
            if (dimView != null)
            {
                //解除gesture
                if (panGestureDetector != null)
                {
                    // The detector object is kept for the next overlay; removing the handler here
                    // pairs with the += in addPanGestureDetector so handlers don't pile up across
                    // overlays.
                    panGestureDetector.Detach(dimView);
                    panGestureDetector.Detected -= PanGestureDetector_Detected;
                }
                if (dimComp != null)
                {
                    dimComp.Unparent();
                    MCUtility.GetInstance().ComponentDispose(dimComp);
                    dimComp = null;
                }

                //destroy 4方向 dim wgt
                Destroy4DimWgt();

                MCUtility.GetInstance().ComponentDispose(dimView);
                dimView = null;
            }
        }

        /// <summary>
        /// Builds one full-screen absolute layout holding a single dimmed component; tap and touch
        /// input are turned on for that component itself.
        /// </summary>
        private void RenderPopupDimView(int x, int y, View parentView = null)
        {
            if (dimView != null)
            {
                DestroyDim();
            }

            //整个dim 大布局
            dimView = new Layout(LayoutTypes.LayoutAbsolute);
            dimView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            dimView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            dimView.LayoutParam.ExpandWidthToUIArea = true;

            //touch 死灰色
            dimComp = new Component();
            dimComp.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            dimComp.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            dimComp.ThemeBackgroundColorChip = "CC_Dim50";
            MCLogger.Log("enable dim component touch event");
            dimComp.InputEnabler["Tap"] = true;
            dimComp.InputEnabler["Touch"] = true;
            dimView.Add(dimComp);

            // 需要响应 多点触控,保证popup面板不会被移动
            addPanGestureDetector();


            // RenderDim calls this without a parent, so from there the overlay always goes onto
            // dimRoot.
            if (parentView != null)
            {
                parentView.Add(dimView);
            }
            else
            {
                dimRoot?.Add(dimView);
            }
            MCLogger.Log("end");
        }

        /// <summary>
        /// Registers both horizontal and vertical pan directions on the current dimView; must run
        /// after dimView is assigned.
        /// </summary>
        private void addPanGestureDetector()
        {
            MCLogger.Log("");
            //gesture
            if (null == panGestureDetector)
            {
                panGestureDetector = new PanGestureDetector();
            }
            if (panGestureDetector != null)
            {
                panGestureDetector.Attach(dimView);

                panGestureDetector.AddDirection(PanGestureDetector.DirectionHorizontal);
                panGestureDetector.AddDirection(PanGestureDetector.DirectionVertical);
                panGestureDetector.Detected += PanGestureDetector_Detected;
            }
        }

        /// <summary>
        /// Only logs; the handler exists so the subscription can be paired and removed in
        /// DestroyDim.
        /// </summary>
        private void PanGestureDetector_Detected(object source, PanGestureDetector.DetectedEventArgs e)
        {
            MCLogger.Log("");
        }

        private void RenderFootPressDimView()
        {
            MCLogger.Log("");
            // Returns before any teardown, so missing params leave a previous overlay in place.
            if (dimParams == null)
                return;
            if (dimView != null)
            {
                DestroyDim();
            }

            //整个dim 大布局
            dimView = new Layout(LayoutTypes.Vertical);
            dimView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            dimView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            dimView.LayoutParam.ExpandWidthToUIArea = true;//当遮罩层上面的部分超出安全区域时，我们需要渲染至UI安全区域
            dimView.BackgroundColor = Color.Transparent;
            // Vertical stacking with zero gap puts the top, middle and bottom strips edge to edge
            // with no seams.
            dimView.LayoutParam.ItemGap = 0;

            // dimRoot is non-null here because RenderDim already checked it.
            dimRoot.Add(dimView);


            addPanGestureDetector();

            //render 4 dim wgt
            Render4DimWgt();
        }

        private void Render4DimWgt()
        {
            MCLogger.Log("");
            // Width of the clear hole: button width scaled, minus one; with a width of 200 and a
            // ratio of 2 this is 399.
            float downloadListW = MCOSDDefines.FOOT_BUTTON_WIDTH * MCOSDDefines.SCALE_RATIO - 1;
            MCLogger.Log("downloadListW = " + downloadListW.ToString());

            // Parsed with the invariant culture so a decimal point reads the same on any device
            // locale; non-numeric text throws FormatException. X and Y are not scaled, only
            // padded.
            float itemPositionX = float.Parse(dimParams["X"].ToString(), CultureInfo.InvariantCulture) + MCOSDDefines.DIM_PADDING_X;

            float itemPositionY = float.Parse(dimParams["Y"].ToString(), CultureInfo.InvariantCulture) - MCOSDDefines.DIM_PADDING_Y;
            // H must be an integer string ("12.5" throws) and, unlike X and Y, is multiplied by
            // the scale ratio; e.g. H 80 with ratio 2 gives a 160-high middle row.
            int itemHeight = int.Parse(dimParams["H"].ToString(), CultureInfo.InvariantCulture) * MCOSDDefines.SCALE_RATIO;
            MCLogger.Log("itemPositionX: " + itemPositionX.ToString() + ",itemPositionY : " + itemPositionY.ToString());

            #region 上部大区域
            topDim = new Layout(LayoutTypes.LayoutFlow);
            topDim.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            topDim.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FixedWithOriginSize;
            // Top strip ends DIM_PADDING_Y above the item's Y, so the hole starts slightly above
            // it.
            topDim.SizeHeight = itemPositionY;

            topComp = new Component();
            topComp.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            topComp.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            topComp.ThemeBackgroundColorChip = "CC_Dim50";

            topDim.Add(topComp);
            dimView.Add(topDim);
            #endregion

            #region 中间区域
            midDim = new Layout(LayoutTypes.LayoutFlow);
            midDim.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            midDim.LayoutParam.Rearrange = RearrangeRules.RearrangeHorizontal;
            midDim.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FixedWithOriginSize;
            midDim.SizeHeight = itemHeight;
            midDim.BackgroundColor = Color.Transparent;
            midDim.LayoutParam.ItemGap = 0;
            midDim.Name = "midDim";

            dimView.Add(midDim);
            #endregion

            #region 底部区域
            bottomDim = new Layout(LayoutTypes.LayoutFlow);
            bottomDim.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            // Bottom strip takes whatever height the top strip and middle row leave.
            bottomDim.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillRemainingSpace;

            bottomComp = new Component();
            bottomComp.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            bottomComp.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            bottomComp.ThemeBackgroundColorChip = "CC_Dim50";

            bottomDim.Add(bottomComp);
            dimView.Add(bottomDim);
            #endregion

            // Relayout before filling the middle row so midDim has computed sizes, which the next
            // line logs.
            MCCommonFunction.UpdateLayout(dimRoot);
            MCLogger.E("midDim.UnitSizeWidth :" + midDim.UnitSizeWidth.ToString() + ",midDim.UnitSizeHeight:" + midDim.UnitSizeHeight.ToString());

            #region 中间左部灰色
            leftDim = new Layout(LayoutTypes.LayoutFlow);
            leftDim.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FixedWithOriginSize;
            leftDim.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;

            // When IsReversed is set the first strip's width is measured from the far edge: scaled
            // screen width minus X minus hole width; e.g. 1920 − 300 − 399 = 1221.
            if (MCGlobal.GetInstance().IsReversed)
            {
                leftDim.SizeWidth = MCOSDDefines.Multi_SCREEN_W * MCOSDDefines.SCALE_RATIO - itemPositionX - downloadListW;
            }
            else
            {
                leftDim.SizeWidth = itemPositionX;
            }

            leftDim.SizeHeight = itemHeight;

            leftComp = new Component();
            leftComp.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            leftComp.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            leftComp.ThemeBackgroundColorChip = "CC_Dim50";

            leftDim.Add(leftComp);
            midDim.Add(leftDim);
            #endregion

            #region 中间透明小方块
            transparentLayout = new Layout(LayoutTypes.LayoutFlow);
            // Hole width is truncated to an int by the cast, so 399.6 becomes 399.
            transparentLayout.Size2D = new Size2D((int)downloadListW, itemHeight);
            transparentLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FixedWithOriginSize;
            transparentLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            transparentLayout.BackgroundColor = Color.Transparent;
            midDim.Add(transparentLayout);
            #endregion

            #region 中间右部灰色
            rightDim = new Layout(LayoutTypes.LayoutFlow);
            // Right strip fills the remaining row width, so left strip, hole and right strip
            // always add up to the full row.
            rightDim.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillRemainingSpace;
            rightDim.SizeHeight = itemHeight;

            rightComp = new Component();
            rightComp.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            rightComp.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            rightComp.ThemeBackgroundColorChip = "CC_Dim50";

            rightDim.Add(rightComp);
            midDim.Add(rightDim);
            #endregion

            // Only the middle row is relayouted here, since just its children were added after the
            // earlier pass.
            MCCommonFunction.UpdateLayout(midDim);
        }



        /// <summary>
        /// Runs from DestroyDim for both overlay kinds, so after a popup overlay these fields are
        /// still null when passed to ComponentDispose. Children are disposed before their
        /// containers, and every field is nulled so the next footer overlay starts fresh.
        /// </summary>
        private void Destroy4DimWgt()
        {
            MCUtility.GetInstance().ComponentDispose(topComp);
            topComp = null;
            MCUtility.GetInstance().ComponentDispose(bottomComp);
            bottomComp = null;
            MCUtility.GetInstance().ComponentDispose(rightComp);
            rightComp = null;
            MCUtility.GetInstance().ComponentDispose(leftComp);
            leftComp = null;

            MCUtility.GetInstance().ComponentDispose(topDim);
            topDim = null;
            MCUtility.GetInstance().ComponentDispose(transparentLayout);
            transparentLayout = null;
            MCUtility.GetInstance().ComponentDispose(leftDim);
            leftDim = null;
            MCUtility.GetInstance().ComponentDispose(rightDim);
            rightDim = null;
            MCUtility.GetInstance().ComponentDispose(midDim);
            midDim = null;
            MCUtility.GetInstance().ComponentDispose(bottomDim);
            bottomDim = null;
        }
    }
}
