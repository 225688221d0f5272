/*
 * Shows a full-screen loading indicator whose size and text depend on the requested loading type,
 * on a background chosen by the caller. Construction validates the view info (storing the
 * LoadingInfo), builds the root layout, then Initialize nests a loading layout under it, adds a
 * thumbnail preview for ambient downloading, adds the indicator and starts a repeating spoken
 * announcement if TTS is on. Show hands focus to the root layout and arms the optional timeout.
 * When the timeout fires the view asks to be destroyed. Key presses can be swallowed while the
 * view is up.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// Caller-supplied settings, passed to the view through ViewInfo.UserData and checked in
    /// ThrowIfViewInfoIsInvalid.
    /// </summary>
    public class LoadingInfo
    {
        public LoadingTypes LoadingType { get; set; }

        public LoadingBackgroundTypes BackgroundType { get; set; }

        /// <summary>
        /// When true, every key-down except the app's exit key is consumed by the root layout's key
        /// handler.
        /// </summary>
        public bool BlockKey { get; set; }

        /// <summary>
        /// Seconds before the view closes itself; Show multiplies by 1000, so 5 becomes 5000 ms.
        /// The default -1, and any value of 0 or less, arms no timeout.
        /// </summary>
        public int Timeout { get; set; } = -1;
    }

    internal class LoadingView : ViewBase
    {
        private Layout loadingLayout;
        private Loading loading;
        private ImageBox previewBg;
        private ImageBox preview;
        private TextBox bootText;

        /// <summary>
        /// Set only when the view info carries a Content; it supplies the preview thumbnail and is
        /// passed on when choosing the wallpaper for text colour.
        /// </summary>
        private Content content;
        private string previewThumbnail;

        /// <summary>
        /// Assigned only in ThrowIfViewInfoIsInvalid; read by Initialize, Show and the key handler.
        /// </summary>
        private LoadingInfo loadingInfo;
        /// <summary>
        /// Repeats the spoken loading text every 10 seconds while TTS is on.
        /// </summary>
        private Timer ttsTimer;

        /// <summary>
        /// Texts are resolved once per view instance, when the field is initialised. Loading and
        /// Booting share the same template, and only AmbientDownloading uses the small size and a
        /// second line. A type missing from this map gets no indicator at all.
        /// </summary>
        private readonly Dictionary<LoadingTypes, LoadingTemplate> loadingTypeToTemplateMap = new Dictionary<LoadingTypes, LoadingTemplate>()
        {
            { LoadingTypes.Loading,
                    new LoadingTemplate(LoadingSizeTypes.Large, TextResourceHelper.GetText(TextTypes.Loading), string.Empty) },
            { LoadingTypes.Booting,
                    new LoadingTemplate(LoadingSizeTypes.Large, TextResourceHelper.GetText(TextTypes.Loading), string.Empty) },
            { LoadingTypes.Downloading,
                    new LoadingTemplate(LoadingSizeTypes.Large, TextResourceHelper.GetText(TextTypes.DownloadingContent), string.Empty) },
            { LoadingTypes.ApplyingCoupon,
                    new LoadingTemplate(LoadingSizeTypes.Large, TextResourceHelper.GetText(TextTypes.Applying), string.Empty) },
            { LoadingTypes.AmbientDownloading,
                    new LoadingTemplate(LoadingSizeTypes.Small, TextResourceHelper.GetText(TextTypes.DownloadingContent), TextResourceHelper.GetText(TextTypes.TakeWhileDependingContent)) },
            { LoadingTypes.Migration,
                    new LoadingTemplate(LoadingSizeTypes.Large, TextResourceHelper.GetText(TextTypes.Migration), string.Empty) }
        };

        public LoadingView(LoadingViewInfo info, Window uiWindow) : base(info, uiWindow)
        {
            if (info.ContentInfo is Content content)
            {
                this.content = content;
                this.previewThumbnail = content.SmallThumbnailPath;
            }

            // Passes the field, not a local, so the validation step must already have stored the
            // LoadingInfo, and CreateRootLayout must already have built rootLayout, before this
            // line runs.
            Initialize(loadingInfo);
        }

        public override void Show()
        {
            base.Show();
            FocusControl.Instance.SetCurrentFocusView(rootLayout);

            if (loadingInfo.Timeout > 0)
            {
                // For example, Timeout 3 becomes a 3000 ms timer. The value is cast to uint only
                // after the positive check, so a negative value never wraps.
                SetTimeout((uint)(loadingInfo.Timeout * 1000));
            }
        }

        public override void Hide()
        {
            rootLayout.Hide();
            base.Hide();
        }

        public override void Dispose()
        {
            // A second Dispose call logs and returns instead of disposing children again.
            if (Disposed)
            {
                ArtLog.E("Already disposed");
                return;
            }

            if (ttsTimer != null)
            {
                // The tick handler is detached before the timer is disposed so a pending tick
                // cannot reach a half-disposed view.
                ttsTimer.Tick -= OnTimerTTS;
            }

            UIUtil.DisposeAndEraseTimer(ref ttsTimer);

            // The preview is detached from its frame before either is disposed. Both are null when
            // the thumbnail file was missing.
            if (previewBg != null && preview != null)
            {
                previewBg.Detach(preview);
            }

            // Children are released before the layouts that hold them, and the base class is
            // disposed last.
            UIUtil.DisposeAndErase(ref bootText);
            UIUtil.DisposeAndErase(ref preview);
            UIUtil.DisposeAndErase(ref previewBg);
            UIUtil.DisposeAndErase(ref loading);
            UIUtil.DisposeAndErase(ref loadingLayout);

            base.Dispose();
        }

        protected override void CreateRootLayout(Window window)
        {
            // Must be focusable because Show gives it focus, and its key handler is what enforces
            // BlockKey.
            rootLayout = new RootLayout(window.GetDefaultLayer(), LayoutTypes.Layout)
            {
                Name = "LoadingRootLayout",
                Focusable = true
            };

            rootLayout.LayoutParam.Align = Aligns.Center;
            rootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
            rootLayout.LayoutParam.MarginAreaPolicy = MarginAreaPolicy.Dependent;
            ((View)rootLayout).KeyEvent += RootLayoutKeyEventHandler;
        }

        protected override void DisposeRootLayout()
        {
            // The key handler is unhooked before disposal so no event reaches this view afterward.
            if (rootLayout != null)
            {
                ((View)rootLayout).KeyEvent -= RootLayoutKeyEventHandler;
            }

            UIUtil.DisposeAndErase(ref rootLayout);
        }

        protected override void ThrowIfViewInfoIsInvalid(ViewInfo viewInfo)
        {
            base.ThrowIfViewInfoIsInvalid(viewInfo);
            if (viewInfo.UserData is LoadingInfo loadingInfo)
            {
                this.loadingInfo = loadingInfo;
                ArtLog.E($"type = {loadingInfo.LoadingType} timeout = {loadingInfo.Timeout} bg = {loadingInfo.BackgroundType} block key = {loadingInfo.BlockKey}");
            }
            else
            {
                throw new ArgumentException("UserData is not LoadingInfo");
            }
        }

        protected override bool TryGetUIStatusToSetWhenViewAppear(out AppUIStatus appUIStatus)
        {
            // The out value must be assigned, but returning false means it is not used.
            appUIStatus = AppUIStatus.Hidden;

            return false;
        }

        private void Initialize(LoadingInfo info)
        {
            SetRootLayoutBackgroundColor(info.BackgroundType);

            // The loading layout is added to the root first. The preview, when there is one, is
            // added before the indicator, so it comes first in the layout's item order.
            CreateLoadingLayout(ref rootLayout);
            if (info.LoadingType == LoadingTypes.AmbientDownloading)
            {
                CreatePreview(ref loadingLayout);
            }
            CreateLoadingView(info, ref loadingLayout);

            // The timer is always created, so Dispose always has one to release. It only runs if
            // TTS was on when the view was built: one announcement plays at once and the timer
            // repeats it every 10 seconds.
            CreateTTSTimer();
            if (VconfKeyUtil.IsTTSOn())
            {
                PlayLoadingTTS();
                ttsTimer?.Start();
            }

            rootLayout.UpdateLayout();
        }

        private void SetRootLayoutBackgroundColor(LoadingBackgroundTypes backgroundType)
        {
            ArtLog.E($"Background Type : {backgroundType}");
            switch (backgroundType)
            {
                case LoadingBackgroundTypes.LifestyleBG:
                    rootLayout.ThemeBackgroundColorChip = "CC_Lifestyle_BG_1";
                    break;

                case LoadingBackgroundTypes.Transparent:
                    rootLayout.BackgroundColor = Color.Transparent;
                    break;

                // Any type other than LifestyleBG or Transparent falls back to the dim theme chip.
                default:
                    rootLayout.ThemeBackgroundColorChip = "CC_Dim50";
                    break;
            }
        }

        private void CreateLoadingLayout<T>(ref T parent) where T : Layout
        {
            loadingLayout = new Layout(LayoutTypes.Layout)
            {
                Name = "LoadingLayout"
            };
            loadingLayout.LayoutParam.Align = Aligns.Center;
            loadingLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            loadingLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
            // Adds a gap of 3 between the stacked children (preview and indicator).
            loadingLayout.LayoutParam.ItemGap = 3;

            parent.Add(loadingLayout);
        }

        private void CreatePreview<T>(ref T parent) where T : Layout
        {
            // A null or missing path makes File.Exists false, so no preview is built and previewBg
            // and preview stay null.
            if (!File.Exists(previewThumbnail))
            {
                ArtLog.E($"[{previewThumbnail}] file doesn't exist.");
                return;
            }

            // The frame is one unit larger than the thumbnail in each dimension, and the thumbnail
            // is centred inside it.
            previewBg = new ImageBox()
            {
                UnitSize = new UnitSize(49, 28),
                ResourceUrl = UIUtil.GetResourcePath("lifestyle_app_loading_thumb_bg.svg"),
            };

            preview = new ImageBox()
            {
                UnitSize = new UnitSize(48, 27),
                ResourceUrl = previewThumbnail,
                ThemeBackgroundColorChip = "CC_BG120",

                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center
            };
            previewBg.Attach(preview);

            parent.Add(previewBg);
        }

        private void CreateLoadingView<T>(LoadingInfo info, ref T parent) where T : Layout
        {
            if (loadingTypeToTemplateMap.TryGetValue(info.LoadingType, out var template))
            {
                // Large templates get height 33 and the huge indicator; small ones get height 27
                // and the small indicator. Width is 120 with a minimum of 119 in both cases.
                int height = (template.LoadingSizeType == LoadingSizeTypes.Large) ? 33 : 27;

                loading = new Loading("C_Loading_01")
                {
                    UnitSize = new UnitSize(120, height),
                    MinimumUnitSize = new UnitSize(119, height),
                    IndicatorSize = (template.LoadingSizeType == LoadingSizeTypes.Large) ?
                                                Loading.IndicatorSizeType.Huge : Loading.IndicatorSizeType.Small,
                };

                // An empty template text is skipped, so the second line stays unset for every type
                // except AmbientDownloading.
                if (!string.IsNullOrEmpty(template.MainText))
                {
                    loading.Text1 = template.MainText;
                }

                if (!string.IsNullOrEmpty(template.SubText))
                {
                    loading.Text2 = template.SubText;
                }

                // The text elements are made to fill the indicator's width when the component
                // exposes them by these names.
                if (loading.GetElement("MainText") is TextBox mainText)
                {
                    mainText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
                }

                if (loading.GetElement("SubText") is TextBox subText)
                {
                    subText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
                }

                // With a see-through background the text sits on the wallpaper, so its colour
                // follows the wallpaper. A light font colour switches both lines to the
                // CC_Basic2100 chip; otherwise the component's default colours remain.
                if (info.BackgroundType == LoadingBackgroundTypes.Transparent)
                {
                    string bgPath = BGControl.Instance.GetProperWallpaperPath(content, out var _, out var _);
                    var fontColor = FontUtil.GetFontColor(bgPath);
                    ArtLog.E($"bg path : {bgPath} , font color : {fontColor}");
                    if (fontColor == FontColorTypes.Light)
                    {
                        loading.MainTextThemeTextColorChip = "CC_Basic2100";
                        loading.SubTextThemeTextColorChip = "CC_Basic2100";
                    }
                }

                parent.Add(loading);
            }
        }

        private void CreateTTSTimer()
        {
            // The interval is in milliseconds: 10000 is 10 seconds.
            ttsTimer = new Timer(10000);
            ttsTimer.Tick += OnTimerTTS;
        }

        private bool OnTimerTTS(object source, Timer.TickEventArgs e)
        {
            ArtLog.I("OnTimerTTS");
            PlayLoadingTTS();

            // Returning true keeps the NUI timer repeating.
            return true;
        }

        private void PlayLoadingTTS()
        {
            // Null when the loading type had no template, so there is nothing to read.
            if (loading == null)
            {
                ArtLog.E("loadingView is null");

                return;
            }

            // With both texts empty the phrase is a single space, which the whitespace check below
            // rejects. Speech is also skipped while the window is not resumed.
            string readPhrase = loading.Text1 + " " + loading.Text2;
            ArtLog.E("Loading TTS : " + readPhrase);
            if (!string.IsNullOrWhiteSpace(readPhrase) && WindowControl.Instance.IsResumed)
            {
                TTSControl.Instance.Play(readPhrase, false);
            }
        }

        private bool RootLayoutKeyEventHandler(object source, View.KeyEventArgs e)
        {
            // Only key-down events are filtered; every other key state passes through untouched.
            if (e.Key.State != Key.StateType.Down)
            {
                return false;
            }

            ArtLog.E($"Key State : {e.Key.State}, Name : {e.Key.KeyPressedName}");
            // Returning true consumes the key, so with BlockKey set only the exit key reaches
            // other handlers.
            if (!KeyUtil.IsArtExitKey(e.Key.KeyPressedName) && loadingInfo.BlockKey)
            {
                ArtLog.E("Block key");

                return true;
            }

            return false;
        }

        protected override bool OnTimeoutTimerTicked(object source, Timer.TickEventArgs e)
        {
            // Asks for the view to be destroyed and focus to move to the top remaining view before
            // the base handler supplies the return value.
            RequestDestroyView(false);
            FocusControl.Instance.SetFocusToTopView();

            return base.OnTimeoutTimerTicked(source, e);
        }

        /// <summary>
        /// Immutable set of indicator size, first line and optional second line for one loading
        /// type.
        /// </summary>
        private class LoadingTemplate
        {
            public LoadingSizeTypes LoadingSizeType { get; }

            public string MainText { get; }

            public string SubText { get; }

            public LoadingTemplate(LoadingSizeTypes loadingSizeType, string mainText, string subText)
            {
                this.LoadingSizeType = loadingSizeType;
                this.MainText = mainText;
                this.SubText = subText;
            }
        }

        private enum LoadingSizeTypes
        {
            Large,
            Small
        }
    }
}
