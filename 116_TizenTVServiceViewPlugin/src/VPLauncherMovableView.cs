/*
 * Builds an edit-mode launcher icon: a centered flex layout holding an image tile above a
 * single-line title. Create builds these children once, and UpdateView refills them from the
 * entity's UI JSON on creation and on every Update. UpdateView resolves icon paths through
 * ResourceManager, sizes the icon from extension.icon_downscale and records whether an unfocused
 * icon is missing. OnFocused reads that flag to tint the icon. The plugin's own size follows the
 * layout width and the parent height, and UnfocusedUnitSize reports that same size. UpdateView
 * dereferences the children, so Create must have run before it.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// 편집 모드에서 이동 가능한 런처 아이콘 뷰플러그인 클래스.
    /// </summary>
    /// <!--For viewplugin type scanning-->
    internal class VPLauncherMovableView : ViewPluginBase
    {
        /// <summary>
        /// LauncherMovableItem 클래스 ID 문자열.
        /// </summary>
        public static readonly string CLASS_ID = "SourceLauncherMovable";

        /// <summary>
        /// 클래스 도큐멘트.
        /// </summary>
        public static readonly string DOXYGEN = "This ViewPlugin is used to display movable launcher Icon in Edit Mode.";

        /// <summary>
        /// Children are created in Create and disposed in Destroy; they are null before Create.
        /// </summary>
        private ImageTileBasic imageTile = null;
        private Layout bgLayout = null;
        private TextBox title = null;

        /// <summary>
        /// Shared ResourceManager instance, used to turn icon URLs into local paths.
        /// </summary>
        private ResourceManager rmInstance = null;
        /// <summary>
        /// Set by UpdateView when unfocused_icon is missing or empty; read by OnFocused and used
        /// for the image's UseOverlayColor.
        /// </summary>
        private bool noUnfocusedImage = false;

        /// <summary>
        /// 확장정보.
        /// </summary>
        internal class LauncherMovalbeExtension
        {
            /// <summary>
            /// When true, the main image shrinks to 4x4 in portrait or 8x8 in landscape instead of
            /// 7x7 or 12x12.
            /// </summary>
            public bool icon_downscale { get; set; }
        }

        /// <summary>
        /// 생성자.
        /// </summary>
        /// <param name="parent">parentview.</param>
        /// <param name="classId">class ID.</param>
        /// <param name="instanceId">instance ID.</param>
        public VPLauncherMovableView(ViewPluginBase parent, string classId, string instanceId)
            : base(parent, classId, instanceId)
        {
            FSLogger.Debug("");
            // Fetched once per instance in the constructor.
            rmInstance = ResourceManager.GetInstance();
        }

        /// <summary>
        /// 인스턴스를 생성하는 정적 함수.
        /// </summary>
        /// <param name="parent">부모 뷰플러그인.</param>
        /// <param name="instanceId">instance id.</param>
        /// <returns>뷰플러그인 인터페이스.</returns>
        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.Debug("Alloc : " + instanceId + " " + CLASS_ID);
            return new VPLauncherMovableView(parent, CLASS_ID, instanceId);
        }

        /// <summary>
        /// [implements] 뷰가 생성된 직후에 호출.
        /// </summary>
        /// <param name="myView">자신의 뷰 객체.</param>
        /// <param name="entity">자신의 엔티티.</param>
        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.Debug("Create: " + ClassID + " - " + InstanceID);

            // Must call base class method!
            base.Create(myView, entity);

            // The whole build runs inside a CheckTime scope that is disposed when the block ends.
            using (CheckTime checkTime = new CheckTime("Create LauncherMovableView"))
            {
                // The plugin itself takes focus; the tile inside it is set not focusable.
                Focusable = true;

                // Size follows orientation: 15x13 in portrait, 22x19 in landscape, centered on the
                // parent through the pivot.
                bgLayout = new Layout(LayoutTypes.FLEX_LAYOUT)
                {
                    Name = "textFlexV",
                    UnitSize = PortraitMode ? new UnitSize(15, 13) : new UnitSize(22, 19),
                    ParentOrigin = Tizen.NUI.ParentOrigin.Center,
                    PivotPoint = Tizen.NUI.PivotPoint.Center,
                    PositionUsesPivotPoint = true,
                };
                // A one-unit gap separates the image from the title, both centered.
                bgLayout.LayoutParam.ItemGap = 1;
                bgLayout.LayoutParam.Align = Aligns.CENTER;

                myView.Add(bgLayout);

                imageTile = new ImageTileBasic("C_ImageTileBasic_03")
                {
                    Name = "MoveablTile",
                    Focusable = false,
                    UnitSize = PortraitMode ? new UnitSize(8, 8) : new UnitSize(13, 13)
                };
                // The focused-state Scale is set to 1,1,1, keeping the tile at its normal size
                // when focused.
                imageTile.UpdateStateProperty(StateUtility.Focused, "Scale", new Tizen.NUI.Vector3(1.0f, 1.0f, 1.0f));
                imageTile.InputEnabler["Touch"] = false;
                imageTile.InputEnabler["Tap"] = false;

                bgLayout.Add(imageTile);

                // The main image is centered in the tile at 7x7 or 12x12; UpdateView reapplies a
                // size on every update.
                ImageBox mainImage = imageTile.GetElement("MainImage") as ImageBox;
                if (mainImage != null)
                {
                    mainImage.UnitSize = PortraitMode ? new UnitSize(7, 7) : new UnitSize(12, 12);
                    mainImage.PivotPoint = Tizen.NUI.PivotPoint.Center;
                    mainImage.ParentOrigin = Tizen.NUI.ParentOrigin.Center;
                    mainImage.PositionUsesPivotPoint = true;
                }

                // The title width matches the layout width, 15 in portrait or 22 in landscape.
                title = new TextBox("C_TextBoxSingleLine_01")
                {
                    Name = "title",
                    UnitSize = PortraitMode ? new UnitSize(15, 4) : new UnitSize(22, 5),
                    ThemeTextColorChip = "CC_Basic190",
                    PointSize = PortraitMode ? Constant.T16 : Constant.T24,
                    TextWeight = "QuavilorOneUI_600",
                    HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center,
                    VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
                    OverflowOption = 2
                };

                title.InputEnabler["Touch"] = false;
                title.InputEnabler["Tap"] = false;

                bgLayout.Add(title);

                // The first data fill happens only after every child exists, since UpdateView uses
                // all of them.
                UpdateView(entity);
            }
        }

        /// <summary>
        /// [implements] 뷰플러그인 객체가 해제될 때, 호출.
        /// </summary>
        public override void Destroy()
        {
            FSLogger.Debug("Destroy " + ClassID + " - " + InstanceID);

            // Children are disposed in reverse order of creation, then the base class is torn
            // down.
            EraseUtil.DisposeAndErase(ref title);
            EraseUtil.DisposeAndErase(ref imageTile);
            EraseUtil.DisposeAndErase(ref bgLayout);
            base.Destroy();
        }

        /// <summary>
        /// [Override] 뷰 포커스가 있을 때 불리는 메서드.
        /// </summary>
        /// <param name="notifyEvent">event chaining을 위한 notify flag</param>
        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.Debug("OnFocused " + ClassID + " - " + InstanceID);
            base.OnFocused(notifyEvent);

            // With no unfocused icon, an overlay color chip is applied to the main image on focus;
            // UpdateView already enabled UseOverlayColor for this case.
            if (noUnfocusedImage) // ODP NO IMAGE
            {
                ImageBox image = imageTile.GetElement("MainImage") as ImageBox;
                if (image != null)
                {
                    FSLogger.Debug("OverlayColor");
                    image.ThemeOverlayColorChip = "CC_Basic2100";
                }
            }

            // Focus is passed on to both the tile and the title.
            imageTile.SetFocus();
            title.SetFocus();
        }

        /// <summary>
        /// Requires Create to have run, because it uses bgLayout, imageTile and title directly.
        /// </summary>
        public void UpdateView(Entity entity)
        {
            using (CheckTime checkTime = new CheckTime("BindData LauncherMovableView"))
            {
                // extension parsing
                JObject uiJson = JObject.Parse(entity?.CurrentElement?.UIJson);
                LauncherMovalbeExtension extension = uiJson["extension"]?.ToObject<LauncherMovalbeExtension>();

                // set current view's sizes
                MyFluxView.UnitSize = new UnitSize(bgLayout.UnitSizeWidth, ParentHeight);

                // A missing key and an empty string both count as having no unfocused image.
                noUnfocusedImage = string.IsNullOrEmpty(uiJson["unfocused_icon"]?.ToString());

                // image setting.
                string localPathFocused;
                string localPathUnfocused;

                // Both local paths are resolved, but only the focused path is applied below.
                rmInstance.GetLocalPath(entity,
                                        uiJson["focused_icon"]?.ToString(),
                                        uiJson["unfocused_icon"]?.ToString(),
                                        out localPathFocused,
                                        out localPathUnfocused);

                // The image is reassigned only when the path is non-empty and differs from the
                // current one; an empty path keeps the previous image.
                if (!string.IsNullOrEmpty(localPathFocused) && imageTile.MainImageResourceURL != localPathFocused)
                {
                    imageTile.MainImageResourceURL = localPathFocused;
                }

                // text setting.
                title.Text = uiJson["title"]?.ToString() ?? string.Empty;

                ImageBox mainImage = imageTile.GetElement("MainImage") as ImageBox;
                if (mainImage != null)
                {
                    FSLogger.Debug("UseOverlayColor - " + (noUnfocusedImage ? "T" : "F"));
                    mainImage.UseOverlayColor = noUnfocusedImage;
                    // A null extension or a false flag gives the normal icon size.
                    if (extension?.icon_downscale == true)
                    {
                        mainImage.UnitSize = PortraitMode ? new UnitSize(4, 4) : new UnitSize(8, 8);
                    }
                    else
                    {
                        mainImage.UnitSize = PortraitMode ? new UnitSize(7, 7) : new UnitSize(12, 12);
                    }
                }

                bgLayout.UpdateLayout();
                // The focus line is switched off again after every update.
                FocusLineVisible = false;
            }
        }

        /// <summary>
        /// [implements] 화면 데이터를 갱신합니다.
        /// 인자로 주어지는 entity와 자신의 엔티티를 비교하여 갱신 여부를 판단하고 갱신합니다.
        /// </summary>
        /// <param name="entity">엔티티.</param>
        public override void Update(Entity entity)
        {
            FSLogger.Debug("Update " + ClassID + " - " + InstanceID);
            base.Update(entity);
            UpdateView(entity);
        }

        /// <summary>
        /// Returns the size that UpdateView last assigned to the plugin's view.
        /// </summary>
        public override UnitSize UnfocusedUnitSize()
        {
            return MyFluxView.UnitSize;
        }

        /// <summary>
        /// Doxygen getter 함수.
        /// </summary>
        /// <returns>doxygen comments.</returns>
        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }
}
