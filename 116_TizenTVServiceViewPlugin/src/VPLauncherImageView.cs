/*
 * Shows a launcher content tile that can overlay a circular progress indicator and a lock icon on
 * the inherited round card, driven by the "extension" object in the entity's UI JSON. Create and
 * Update each run the base step first and then UpdateView, which parses that JSON and creates or
 * removes the progress circle. It then shows or hides the lock tray and relayouts roundCard. The
 * circle and the tray are built lazily, reused across updates and resized to the inherited
 * viewSize on each pass. Destroy releases both before the base class tears down.
 */
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json.Linq;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// 런처 이미지 컨텐츠 뷰 뷰플러그인 클래스.
    /// </summary>
    internal class VPLauncherImageView : VPLauncherContentView
    {
        /// <summary>
        /// 런처 컨텐츠 클래스 ID 문자열.
        /// </summary>
        public static readonly string CLASS_ID = "WebAppLauncher";

        /// <summary>
        /// 프로그래스 원 컴포넌트.
        /// </summary>
        private ProgressCircle progress = null;

        /// <summary>
        /// 인포트레이 레이아웃.
        /// </summary>
        private Layout infoTrayLayout = null;

        /// <summary>
        /// 인포트레이 컴포넌트.
        /// </summary>
        private InfoTray infoTray = null;

        /// <summary>
        /// 클래스 도큐먼트.
        /// </summary>
        public static readonly string DOXYGEN = "This ViewPlugin is used to display WebAppLauncher in EdneView. WebAppLauncher is a subclass of VPAcceleratorIndicatorView.\n@Required Item : focused_icon. Unfosuced_icon\n@Extension : isLock, dim ";

        /// <summary>
        /// VPLauncherImageView의 생성자.
        /// </summary>
        /// <param name="parent">parent ViewPlugin.</param>
        /// <param name="classId">class id.</param>
        /// <param name="instanceId">instance id.</param>
        public VPLauncherImageView(ViewPluginBase parent, string classId, string instanceId)
            : base(parent, classId, instanceId)
        {
            FSLogger.Debug("");
        }

        /// <summary>
        /// [구현] 뷰가 생성된 직후에 호출.
        /// </summary>
        /// <param name="myView">자신의 뷰 객체.</param>
        /// <param name="entity">자신의 엔티티.</param>
        public override void Create(FluxView myView, Entity entity)
        {
            // The base class finishes its own creation before the overlays are built from the same
            // entity.
            base.Create(myView, entity);
            UpdateView(entity);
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
            // Factory entry point, so instances made here always carry CLASS_ID as their class id.
            return new VPLauncherImageView(parent, CLASS_ID, instanceId);
        }

        /// <summary>
        /// 화면 데이터를 갱신합니다.
        /// 인자로 주어지는 entity와 자신의 엔티티를 비교하여 갱신 여부를 판단하고 갱신합니다.
        /// </summary>
        /// <param name="entity">엔티티.</param>
        public override void Update(Entity entity)
        {
            base.Update(entity);
            UpdateView(entity);
        }

        /// <summary>
        /// 프로그래스 컴포넌트를 생성.
        /// </summary>
        private void CreateProgress()
        {
            // The circle is built only once, and later calls reuse it and just resize it.
            if(progress == null)
            {
                progress = new ProgressCircle("C_ProgressCircle_01")
                {
                    PositionUsesPivotPoint = true,
                    ParentOrigin = Tizen.NUI.ParentOrigin.Center,
                    PivotPoint = Tizen.NUI.PivotPoint.Center,
                };
                roundCard.Add(progress);
                // Touch and tap handling is switched off on the circle.
                progress.InputEnabler["Touch"] = false;
                progress.InputEnabler["Tap"] = false;
            }
            // Recomputed on every call so a changed viewSize is picked up, two units smaller each
            // way; for example, a 20x20 view gives an 18x18 circle.
            progress.UnitSize = new UnitSize(viewSize.Width - 2, viewSize.Height - 2);
        }
        
        /// <summary>
        /// 프로그래스 컴포넌트 소멸.
        /// </summary>
        private void DestroyProgress()
        {
            // Disposes the circle and clears the field, so the next CreateProgress builds a fresh
            // one.
            EraseUtil.DisposeAndErase(ref progress);
        }

        /// <summary>
        /// 뷰플러그인 객체가 해제될 때, 호출.
        /// </summary>
        public override void Destroy()
        {
            // Both overlays are released before base.Destroy runs.
            DestroyProgress();
            DisposeInfoTray();
            base.Destroy();
        }

        /// <summary>
        /// 프로그레스 컨트롤을 설정
        /// </summary>
        /// <param name="percent">퍼센트</param>
        private void SetPercent(string percent)
        {
            // Null or empty input only logs and leaves the circle as it was.
            if (string.IsNullOrEmpty(percent))
            {
                FSLogger.Debug("percent is null or empty");
            }
            else
            {
                // Exactly "0" shows an empty label with value 0; any other string is shown
                // verbatim and parsed with the invariant culture, so "45" gives label "45" and
                // value 45.
                if(percent != "0")
                {
                    progress.CurrentValueText = percent;
		            progress.CurrentValue = int.Parse(percent, NumberStyles.Any, CultureInfo.InvariantCulture);
                }
                else
                {
                    progress.CurrentValueText = "";
                    progress.CurrentValue = 0;
                }

                TextBox currentValueTextbox = progress.GetElement("CurrentValue") as TextBox;
                if (currentValueTextbox != null)
                {
                    // Label size follows orientation: T20 in portrait, T28 otherwise.
                    currentValueTextbox.PointSize = PortraitMode ? Constant.T20 : Constant.T28;
                }

                // After the values change, the circle is relaid out, raised above its siblings in
                // roundCard and made visible.
                progress.UpdateLayout();
                progress.RaiseToTop();
                progress.Show();
                FSLogger.Debug(progress.CurrentValueText + " <- " + percent);
            }
        }

        /// <summary>
        /// Shows the lock tray only when extension.is_lock is true; a null extension or false hides
        /// an existing tray without disposing it.
        /// </summary>
        private void UpdateInfoTray(HomeExtension extension)
        {
            if (extension?.is_lock == true)
            {
                FSLogger.Debug("Show LockIcon");
                // CreateInfoTray can be called repeatedly: it builds the tray once and otherwise
                // only resizes it.
                this.CreateInfoTray();
                this.infoTray.UpdateLayout();
                this.infoTrayLayout.UpdateLayout();
                this.infoTrayLayout.Show();
            }
            else
            {
                FSLogger.Debug("Hide LockIcon");
                this.infoTrayLayout?.Hide();
            }
        }

        private void CreateInfoTray()
        {
            if(infoTrayLayout == null)
            {
                FSLogger.Debug("Create");
                // A flex layout sized to viewSize and aligned END_BOTTOM holds the tray.
                infoTrayLayout = new Layout(LayoutTypes.FLEX_LAYOUT)
                {
                    UnitSize = viewSize
                };
                infoTrayLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseNaturalSize;
                infoTrayLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;
                infoTrayLayout.LayoutParam.Align = Aligns.END_BOTTOM;
                roundCard.Add(infoTrayLayout);

                // The tray shows a single image, the content-tile lock resource.
                List<string> resourceList = new List<string> { VPGUIDef.CONTENT_TILE_LOCK };

                infoTray = new InfoTray("C_InfoTray_01")
                {
                    UnitSize = new UnitSize(4, 4),
                    ResourceUrlList = resourceList
                };
                infoTray.InputEnabler["Touch"] = false;
                infoTray.InputEnabler["Tap"] = false;
                infoTrayLayout.Add(infoTray);
                // Raised above the other roundCard children only when first created.
                infoTrayLayout.RaiseToTop();
            }
            // Resized on every call so it follows the current viewSize.
            infoTrayLayout.UnitSize = viewSize;
        }

        private void DisposeInfoTray()
        {
            // The tray component is disposed before the layout that contains it.
            EraseUtil.DisposeAndEraseComponent(ref infoTray);
            EraseUtil.DisposeAndEraseLayout(ref infoTrayLayout);
        }

        /// <summary>
        /// 화면을 다시 그립니다.
        /// </summary>
        /// <param name="entity">Entity.</param>
        private void UpdateView(Entity entity)
        {
            // When the UI JSON has no "extension" key, extension is null, so the progress circle
            // is destroyed and the lock tray is hidden.
            JObject uiJson = JObject.Parse(entity?.CurrentElement?.UIJson);
            HomeExtension extension = uiJson["extension"]?.ToObject<HomeExtension>();
            // All three are required: dim true, a non-empty progress_image and a non-empty
            // percent; progress_image is checked here but not otherwise used.
            if (extension?.dim == true && !string.IsNullOrEmpty(extension?.progress_image) && !string.IsNullOrEmpty(extension?.percent))
            {
                CreateProgress();
                SetPercent(extension?.percent);
            }
            else
            {
                this.DestroyProgress();
            }
            // The lock tray is handled independently of the progress branch taken above.
            UpdateInfoTray(extension);
            // roundCard is relaid out once after both overlays have changed.
            roundCard.UpdateLayout();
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
