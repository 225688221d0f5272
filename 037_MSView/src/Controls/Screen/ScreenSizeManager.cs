/*
 * Keeps the content size reported for each multi-view zone (positions 1 to 5, each starting at
 * 1920x1080) and the position and size of the last launched app. It turns a layout style's zone
 * size into a size that fits the reported content's aspect ratio. Callers record sizes through
 * SetReceiveZoneSize or UpdateReceiveZoneSizes and reorder or shift them as screens move or are
 * removed. GetZoneSize later picks one of four paths: keep the layout size, apply the fixed-width
 * PIP rule, match the ratio against the layout box, or run the two-screen auto-fit built on the
 * private VBox helpers. Reordering moves the inner per-zone dictionaries by reference, while
 * GetReceiveZoneSizeList hands out copies.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.Service.CoBA.Common;
using MSView.Common;
using MSView.Models.MVLayout;
using MSView.Models.Layout;

namespace MSView.Controls.Screen
{
    internal class ScreenSizeManager : Singleton<ScreenSizeManager>
    {
        private const int MAX_SCREEN_HEIGHT = 135;
        private const int MAX_SCREEN_WIDTH = 240;
        private const int MAX_VERTICAL_HEIGHT = 118;
        /// <summary>
        /// Target width for a vertical PIP window, in the same units as the layout sizes;
        /// MAX_PIP_VERTICAL_HEIGHT caps its height.
        /// </summary>
        private const int MAX_PIP_DEFALUT_WIDTH = 45;
        private const int MAX_PIP_VERTICAL_HEIGHT = 80;
        private const int MAX_PIM_BOTTOM_GAB = 7;
        private const int DEFAULT_WINDOW_WIDTH_SIZE = 1920;
        private const int DEFAULT_WINDOW_HEIGHT_SIZE = 1080;
        private const int DEFAULT_RECEIVE_WIDTH_SIZE = 1920;
        private const int DEFAULT_RECEIVE_HEIGHT_SIZE = 1080;
        /// <summary>
        /// Overwritten with the live window size by GetWindowRatioValue whenever the window reports
        /// a size.
        /// </summary>
        private int currentWindowWidthSize = DEFAULT_WINDOW_WIDTH_SIZE;
        private int currentWindowHeightSize = DEFAULT_WINDOW_HEIGHT_SIZE;
        /// <summary>
        /// Set once from Init and stays 1.0 when the window size is unavailable, the width is
        /// already 1920, or the window is not landscape.
        /// </summary>
        private double windowRatioValue = 1.0;
        /// <summary>
        /// Position of the last launched app.
        /// PIP : Only Main
        /// Vertical Dual : Zone1 or Zone2
        /// Dualview : Only Main
        /// </summary>
        public MVScreenPosition LaunchSizeState { get; private set; } = 0;

        /// <summary>
        /// The width of the last launched app.
        /// </summary>
        public int LaunchSizeWidth { get; private set; } = 0;

        /// <summary>
        /// The height of the last launched app.
        /// </summary>
        public int LaunchSizeHeight { get; private set; } = 0;

        /// <summary>
        /// Key : ScreenPosition, Value : ScreenSize(Key:width, height)
        /// </summary>
        private Dictionary<MVScreenPosition, Dictionary<string, int>> receivedScreenSize =
            new Dictionary<MVScreenPosition, Dictionary<string, int>>()
        {
            {MVScreenPosition.MV_SCREEN_POSITION_1,new Dictionary<string, int>(){{"width", DEFAULT_RECEIVE_WIDTH_SIZE},{"height",DEFAULT_RECEIVE_HEIGHT_SIZE}} },
            {MVScreenPosition.MV_SCREEN_POSITION_2,new Dictionary<string, int>(){{"width", DEFAULT_RECEIVE_WIDTH_SIZE},{"height",DEFAULT_RECEIVE_HEIGHT_SIZE}} },
            {MVScreenPosition.MV_SCREEN_POSITION_3,new Dictionary<string, int>(){{"width", DEFAULT_RECEIVE_WIDTH_SIZE},{"height",DEFAULT_RECEIVE_HEIGHT_SIZE}} },
            {MVScreenPosition.MV_SCREEN_POSITION_4,new Dictionary<string, int>(){{"width", DEFAULT_RECEIVE_WIDTH_SIZE},{"height",DEFAULT_RECEIVE_HEIGHT_SIZE}} },
            {MVScreenPosition.MV_SCREEN_POSITION_5,new Dictionary<string, int>(){{"width", DEFAULT_RECEIVE_WIDTH_SIZE},{"height",DEFAULT_RECEIVE_HEIGHT_SIZE}} },
        };

        /// <summary>
        /// Private, so the instance comes through the Singleton base. Because the window size is
        /// read only here, later window resizes do not change windowRatioValue.
        /// </summary>
        private ScreenSizeManager()
        {
            Init();
        }

        /// <summary>
        /// Resets every stored zone to 1920x1080 and clears the launch state, so it can be called
        /// again to return to the start state without rebuilding the singleton.
        /// </summary>
        public void Initialize()
        {
            InitReceiveZoneSize();
            InitLaunchAppSize();
        }

        internal void InitLaunchAppSize()
        {
            FSLogger.Error();
            LaunchSizeState = MVScreenPosition.MV_SCREEN_POSITION_NONE;
            LaunchSizeWidth = LaunchSizeHeight = 0;
        }

        /// <summary>
        /// Stores the values as given, with no range check; a 0x0 size or NONE position matches the
        /// cleared state.
        /// </summary>
        internal void SetLaunchAppSize(MVScreenPosition screenPosition, int width, int height)
        {
            FSLogger.Error();
            LaunchSizeState = screenPosition;
            LaunchSizeWidth = width;
            LaunchSizeHeight = height;
        }

        /// <summary>
        /// Writes into the existing inner dictionaries rather than replacing them, so every
        /// position currently present is reset, including any that share one dictionary after a
        /// reorder.
        /// </summary>
        public void InitReceiveZoneSize()
        {
            FSLogger.Error();
            foreach (var position in receivedScreenSize)
            {
                position.Value["width"] = DEFAULT_RECEIVE_WIDTH_SIZE;
                position.Value["height"] = DEFAULT_RECEIVE_HEIGHT_SIZE;
            }
        }

        /// <summary>
        /// Set received screen size adapted (from zone manager)
        /// </summary>
        /// <param name="zonePosition">zone position</param>
        /// <param name="width">adapted width</param>
        /// <param name="height">adapted height</param>
        public void SetReceiveZoneSize(MVScreenPosition zonePosition, int width = DEFAULT_RECEIVE_WIDTH_SIZE, int height = DEFAULT_RECEIVE_HEIGHT_SIZE)
        {
            FSLogger.Error($"SetReceiveZoneSize zonePosition : {zonePosition}, width : {width}, height : {height}");
            // NONE is ignored. Calling with only a position resets that zone to the 1920x1080
            // default, which is how the remove path clears a freed zone. A position absent from
            // the dictionary throws KeyNotFoundException.
            if (zonePosition != MVScreenPosition.MV_SCREEN_POSITION_NONE)
            {
                var screen = receivedScreenSize[zonePosition];
                screen["width"] = width;
                screen["height"] = height;
            }
        }

        public void UpdateReceiveZoneSizes(MVState state)
        {
            FSLogger.Error("UpdateReceiveZoneSizes " + state.GetLayoutData().LayoutID);
            // Walks from position 1 up to the position whose value equals the screen count,
            // comparing enum and count numerically.
            for (MVScreenPosition zone = MVScreenPosition.MV_SCREEN_POSITION_1; zone <= (MVScreenPosition)state.GetScreenCount(); zone++)
            {
                // The maximized screen keeps its recorded size while maximization is on.
                if (state.IsMaximizationMode() && state.IsMaximizationScreen(zone))
                {
                    continue;
                }

                // Only a zone that the state calls vertical but whose recorded size is landscape
                // or square is forced to a portrait 1080x1920. A portrait size already reported is
                // kept, so a real ratio such as 720x1280 is not overwritten.
                if (state.IsVerticalScreen((ScreenInfo)zone) && !IsVerticalZone(zone)) {
                    var screen = receivedScreenSize[zone];
                    screen["width"] = 1080;
                    screen["height"] = 1920;
                }
            }
        }

        public bool IsVerticalZone(MVScreenPosition zonePosition)
        {
            var screen = receivedScreenSize[zonePosition];
            // A square size (ratio exactly 1) counts as horizontal. For example, 1080x1920 gives
            // 0.5625 and is vertical, while 1920x1080 gives 1.78 and is not.
            if (screen["width"] / (double) screen["height"] >= 1) return false;
            else return true;
        }

        /// <summary>
        /// Get received screen size adapted (from zone manager)
        /// </summary>
        /// <param name="zonePosition">ScreenInfo.ScreenInfo</param>
        /// <param name="width">received adapted WxH</param>
        /// <param name="height">received adapted WxH</param>
        public void GetReceiveZoneSize(MVScreenPosition zonePosition, out int width, out int height)
        {
            var screen = receivedScreenSize[zonePosition];
            width = screen["width"];
            height = screen["height"];
            FSLogger.Error($"GetReceiveZoneSize MVScreenPosition : {zonePosition} width : {width}, height : {height}");
        }

        /// <summary>
        /// Uses the same ratio test as IsVerticalZone, so a square zone reports Landscape.
        /// </summary>
        public ScreenRotationType GetReceiveScreenRotationType(MVScreenPosition zonePosition)
        {
            var screen = receivedScreenSize[zonePosition];
            FSLogger.Error($"GetReceiveZoneSize MVScreenPosition : {zonePosition} {screen["width"] / (double)screen["height"]}");
            if (screen["width"] / (double)screen["height"] < 1) return ScreenRotationType.Portrait;
            else return ScreenRotationType.Landscape;
        }

        public Dictionary<MVScreenPosition, Dictionary<string, int>> GetReceiveZoneSizeList()
        {
            // Each inner dictionary is copied, so callers can edit the result without touching the
            // stored sizes.
            Dictionary<MVScreenPosition, Dictionary<string, int>> zoneList = new Dictionary<MVScreenPosition, Dictionary<string, int>>();

            foreach (KeyValuePair<MVScreenPosition, Dictionary<string, int>> item in receivedScreenSize)
            {
                zoneList.Add(item.Key, new Dictionary<string, int>(item.Value));
            }
            return zoneList;
        }

        /// <summary>
        /// Rearrange receive zone size by updated screen position (from zone manager)
        /// Ex) before : Screen1(route screen position1), Screen2(route screen position2)
        /// Screen3 is selected, after : Screen1(route screen position1), Screen2(app size is maximized by Screen3's size), Screen3(route screen position2)
        /// </summary>
        /// <param name="order">position of updated screen(this screenInfo list(ScreenInfo), Index : Zone Position)</param>
        public void UpdateReceiveZoneSize(List<ScreenInfo> order)
        {
            // Position N of the result takes the size stored under the Nth listed screen. For
            // example, the order [3,1,2] moves zone 3's size to position 1, zone 1's to position
            // 2, and zone 2's to position 3. Because the inner dictionaries are moved by
            // reference, a screen listed twice makes two positions share one size entry. A listed
            // screen with no stored size throws KeyNotFoundException before the field is replaced.
            FSLogger.Error();
            MVScreenPosition zone = MVScreenPosition.MV_SCREEN_POSITION_1;
            var newReceivedScreenSize = new Dictionary<MVScreenPosition, Dictionary<string, int>>();
            foreach (ScreenInfo screen in order)
            {
                newReceivedScreenSize.Add(zone, receivedScreenSize[(MVScreenPosition) screen]);
                zone++;
            }

            receivedScreenSize = newReceivedScreenSize;
        }

        /// <summary>
        /// Works the same way as the ScreenInfo overload, but takes positions directly instead of
        /// casting.
        /// </summary>
        public void UpdateReceiveZoneSize(List<MVScreenPosition> order)
        {
            FSLogger.Error();
            MVScreenPosition zone = MVScreenPosition.MV_SCREEN_POSITION_1;
            var newReceivedScreenSize = new Dictionary<MVScreenPosition, Dictionary<string, int>>();
            foreach (MVScreenPosition screen in order)
            {
                newReceivedScreenSize.Add(zone, receivedScreenSize[screen]);
                zone++;
            }

            receivedScreenSize = newReceivedScreenSize;
        }

        public void RemoveReceiveScreenSize(MVScreenPosition removeScreen, MVScreenPosition maxScreen)
        {
            FSLogger.Error($"RemoveReceiveScreenSize removeScreen : {removeScreen}, maxScreen : {maxScreen}");
            // Removing the highest occupied screen only needs that slot reset to the default.
            if (maxScreen == removeScreen)
            {
                SetReceiveZoneSize(removeScreen);
            }
            else
            {
                bool needToUpdateScreen = false;
                // Starting at removeScreen, each slot below maxScreen copies the values of the
                // slot above it. The walk must go upward so that each source is read before it is
                // overwritten. For example, with remove=1 and max=3, 1 gets 2's size, 2 gets 3's,
                // and then 3 is reset. If removeScreen is above maxScreen, nothing shifts and only
                // maxScreen is reset.
                for (MVScreenPosition destinationScreen = MVScreenPosition.MV_SCREEN_POSITION_1; destinationScreen < maxScreen; destinationScreen++)
                {
                    if (destinationScreen == removeScreen)
                        needToUpdateScreen = true;
                    if (needToUpdateScreen)
                        UpdateReceiveScreenSizeRemoveCase(destinationScreen);
                }

                SetReceiveZoneSize(maxScreen);
            }
        }

        /// <summary>
        /// Copies the two int values into the destination's own dictionary rather than sharing the
        /// source dictionary. If either slot is missing, it does nothing.
        /// </summary>
        private void UpdateReceiveScreenSizeRemoveCase(MVScreenPosition destinationScreen)
        {
            MVScreenPosition sourceScreen = destinationScreen + 1;
            FSLogger.Error($"UpdateReceiveScreenSizeRemoveCase destinationScreen : {destinationScreen}, sourceScreen : {sourceScreen}");
            if (receivedScreenSize.TryGetValue(destinationScreen, out var destSize) && receivedScreenSize.TryGetValue(sourceScreen, out var srcSize))
            {
                FSLogger.Error($"destSize width : {destSize["width"]}, height : {destSize["height"]}");
                FSLogger.Error($"srcSize width : {srcSize["width"]}, height : {srcSize["height"]}");
                destSize["width"] = srcSize["width"];
                destSize["height"] = srcSize["height"];
            }
        }

        /// <summary>
        /// Covert unit value to pixel
        /// </summary>
        public int GetUnitToPixel(int unit)
        {
            return DisplayMetrics.Instance.UnitToPixel(unit);
        }

        /// <summary>
        /// Covert pixel value to unit
        /// </summary>
        public int GetPixelToUnit(int pixel)
        {
            return DisplayMetrics.Instance.PixelToUnit(pixel);
        }

        private void Init()
        {
            windowRatioValue = GetWindowRatioValue();
        }

        /// <summary>
        /// Get the current windows ratio value
        /// </summary>
        private double GetWindowRatioValue()
        {
            // When the window reports no size, the fields keep their previous values and the ratio
            // falls back to 1.
            if (Window.Instance.Size == null)
            {
                FSLogger.Error("Fail to get window size");
                return 1;
            }

            currentWindowWidthSize = Window.Instance.Size.Width;
            currentWindowHeightSize = Window.Instance.Size.Height;

            // Only a landscape window whose width differs from 1920 scales. For example, 3840x2160
            // gives 2.0 and 1280x720 gives about 0.667, while a portrait 1080x1920 window returns
            // 1.
            if (currentWindowWidthSize != DEFAULT_WINDOW_WIDTH_SIZE)
            {
                double tempRatioValue = currentWindowWidthSize / (double)currentWindowHeightSize;
                if (tempRatioValue > 1) return currentWindowWidthSize / (double)DEFAULT_WINDOW_WIDTH_SIZE;
            }
            return 1;
        }

        public void GetZoneSize(ScreenInfo screenInfo, MVLayoutStyleJson model, out MVScreenInfoSizeJson convertSize)
        {
            FSLogger.Error($"GetZoneSize zonePosition : {screenInfo}, width : {model.ScreenInfo[screenInfo].size.Width}, height : {model.ScreenInfo[screenInfo].size.Height}");

            convertSize = new MVScreenInfoSizeJson();
            // The two-screen auto-fit path, when it applies, replaces every other rule below.
            if (SupportAutoFit(model)) {
                GetZoneSizeAutoFit(screenInfo, model, out convertSize);
                return;
            }

            // The layout size is returned unchanged in four cases: a PIP zone that spans the full
            // unit area in landscape, the same PIP case with axes swapped in portrait, Control
            // mode on a non-portrait device, or a zone whose layout marks it Landscape.
            if ((model.LayoutMode == LayoutMode.PIP && model.RotationType == DeviceRotationType.Landscape &&
                 model.ScreenInfo[screenInfo].size.Width == ResolutionConfig.MaximumUnitWidth &&
                 model.ScreenInfo[screenInfo].size.Height == ResolutionConfig.MaximumUnitHeight)
                || (model.LayoutMode == LayoutMode.PIP && model.RotationType == DeviceRotationType.Portrait &&
                    model.ScreenInfo[screenInfo].size.Width == ResolutionConfig.MaximumUnitHeight &&
                    model.ScreenInfo[screenInfo].size.Height == ResolutionConfig.MaximumUnitWidth)
                || (model.LayoutMode == LayoutMode.Control && model.RotationType != DeviceRotationType.Portrait) 
                || (model.ScreenInfo[screenInfo].ScreenRotationType == ScreenRotationType.Landscape))
            {
                FSLogger.Error("It does not resize because it is a PIP full screen. or Horizontal Control Mode");
                convertSize.Width = model.ScreenInfo[screenInfo].size.Width;
                convertSize.Height = model.ScreenInfo[screenInfo].size.Height;
                return;
            }

            var recievedScreenSize = receivedScreenSize[(MVScreenPosition) screenInfo];
            float receivedWidth = recievedScreenSize["width"];
            float recievedHeight = recievedScreenSize["height"];

            float maxJsonWidth = model.ScreenInfo[screenInfo].size.Width;
            float maxJsonHeight = model.ScreenInfo[screenInfo].size.Height;

            FSLogger.Error($"RecieveZoneSize width: {receivedWidth}, Height : {recievedHeight}");

            // Landscape or square content falls through and keeps the layout size; only portrait
            // content is reshaped.
            if (receivedWidth / recievedHeight < 1) // Vertical App
            {
                // A PIP zone whose width matches neither maximum unit dimension gets a width of 45
                // and a height taken from the content ratio, capped at 80. For 1080x1920 content,
                // the height is 1920*45/1080=80, so the result is 45x80. For 720x1920 content, 120
                // exceeds 80, so the result becomes 30x80.
                if (model.LayoutMode == LayoutMode.PIP && (model.ScreenInfo[screenInfo].size.Width != ResolutionConfig.MaximumUnitWidth && model.ScreenInfo[screenInfo].size.Width != ResolutionConfig.MaximumUnitHeight)) // PIP
                {
                    maxJsonHeight = recievedHeight * MAX_PIP_DEFALUT_WIDTH / receivedWidth;
                    if (maxJsonHeight > MAX_PIP_VERTICAL_HEIGHT)
                    {
                        maxJsonHeight = MAX_PIP_VERTICAL_HEIGHT;
                        maxJsonWidth = receivedWidth * maxJsonHeight / recievedHeight;
                    }
                    else
                    {
                        maxJsonWidth = MAX_PIP_DEFALUT_WIDTH;
                        maxJsonHeight = recievedHeight * maxJsonWidth / receivedWidth;
                    }

                    FSLogger.Error($"[{model.LayoutID}] change Value {maxJsonWidth} {maxJsonHeight}");
                }
                else
                {
                    // The ratios are compared as exact float equality, so only identical
                    // height/width ratios skip the reshaping.
                    if (maxJsonHeight / maxJsonWidth == recievedHeight / receivedWidth)
                    {
                        FSLogger.Error("ratio same with UX");
                    }
                    else if (maxJsonHeight / maxJsonWidth > recievedHeight / receivedWidth && ResolutionConfig.PanelResolutionRatioType != ResolutionRatioType.Ratio_32_9)
                    {
                        FSLogger.Error("horizontal ratio long with UX");
                        maxJsonHeight = recievedHeight * maxJsonWidth / receivedWidth;
                    }
                    else
                    {
                        // When the box is relatively wider, the height is kept and the width
                        // shrinks. For example, a 100x120 box with 1080x1920 content gives a width
                        // of 1080*120/1920=67.5.
                        FSLogger.Error("vertical ratio long with UX");
                        maxJsonWidth = receivedWidth * maxJsonHeight / recievedHeight;
                    }

                    FSLogger.Error($"[{model.LayoutID}] UX MAX {model.ScreenInfo[screenInfo].size.Width} {model.ScreenInfo[screenInfo].size.Height}");
                    FSLogger.Error($"[{model.LayoutID}] change Value {maxJsonWidth} {maxJsonHeight}");
                }
            }

            convertSize.Width = maxJsonWidth;
            convertSize.Height = maxJsonHeight;
        }

        /// <summary>
        /// Auto-fit applies only to two-screen landscape DualView layouts on a 16:9 panel, when the
        /// layout ID contains neither "FullScreen" nor "Maximization" and zone 1 or zone 2 holds
        /// portrait content. The IsVerticalZone calls throw if either position is missing from the
        /// stored sizes.
        /// </summary>
        public bool SupportAutoFit(MVLayoutStyleJson model) {
            if (model.ScreenCount == ScreenType.Screen2
                && model.RotationType == DeviceRotationType.Landscape
                && model.LayoutMode == LayoutMode.DualView
                && !model.LayoutID.Contains("FullScreen")
                && !model.LayoutID.Contains("Maximization")
                && ResolutionConfig.PanelResolutionRatioType == ResolutionRatioType.Ratio_16_9
                && (IsVerticalZone(MVScreenPosition.MV_SCREEN_POSITION_1) || IsVerticalZone(MVScreenPosition.MV_SCREEN_POSITION_2))) {
                return true;
            }
            else return false;
        }

        private void GetZoneSizeAutoFit(ScreenInfo screenInfo, MVLayoutStyleJson model, out MVScreenInfoSizeJson convertSize) {
            convertSize = new MVScreenInfoSizeJson();

            FSLogger.Error("auto fit");
            float w1 = receivedScreenSize[MVScreenPosition.MV_SCREEN_POSITION_1]["width"];
            float h1 = receivedScreenSize[MVScreenPosition.MV_SCREEN_POSITION_1]["height"];
            float w2 = receivedScreenSize[MVScreenPosition.MV_SCREEN_POSITION_2]["width"];
            float h2 = receivedScreenSize[MVScreenPosition.MV_SCREEN_POSITION_2]["height"];
            float jsonW1 = model.ScreenInfo[ScreenInfo.ScreenInfo1].size.Width;
            float jsonH1 = model.ScreenInfo[ScreenInfo.ScreenInfo1].size.Height;
            float jsonW2 = model.ScreenInfo[ScreenInfo.ScreenInfo2].size.Width;
            float jsonH2 = model.ScreenInfo[ScreenInfo.ScreenInfo2].size.Height;
            FSLogger.Error($"received size 1:{w1}x{h1} 2:{w2}x{h2}");
            FSLogger.Error($"json size 1:{jsonW1}x{jsonH1} 2:{jsonW2}x{jsonH2}");

            // An empty screen still holding the 1920x1080 default, in a layout box that is
            // portrait or square, uses the box size instead, so the placeholder default does not
            // pull the fit toward landscape.
            if (Singleton<ScreenListManager>.GetInstance().IsScreenEmpty(MVScreenPosition.MV_SCREEN_POSITION_1)
                && w1 == 1920.0f && h1 == 1080.0f && jsonW1 <= jsonH1) {
                FSLogger.Error("ignore received size on Screen1");
                w1 = jsonW1;
                h1 = jsonH1;
            }
            if (Singleton<ScreenListManager>.GetInstance().IsScreenEmpty(MVScreenPosition.MV_SCREEN_POSITION_2)
                && w2 == 1920.0f && h2 == 1080.0f && jsonW2 <= jsonH2) {
                FSLogger.Error("ignore received size on Screen2");
                w2 = jsonW2;
                h2 = jsonH2;
            }

            VBox B1 = new VBox(){ w = w1, h = h1 };
            VBox B2 = new VBox(){ w = w2, h = h2 };
            // The whole window area in layout units; both boxes must fit inside it.
            VBox W = new VBox(){ w = 240.0f, h = 135.0f };

            // DEFAULT puts both boxes at one shared height and fits their combined width into the
            // window. For example, with 1080x1920 and 1920x1080 content, B2 at height 1920 becomes
            // 3413.3 wide, so T is 4493.3x1920. Fitting T by width gives a height of 102.55, so B1
            // is 57.7x102.55 and B2 is 182.3x102.55, a total width of 240.
            if (model.LayoutSizeType == LayoutSizeType.DEFAULT) {
                B2 = ResizeWithFixedHeight(B2, B1.h);
                VBox T = new VBox(){ w = B2.w + B1.w, h = B1.h };
                FSLogger.Error($"whole : {T.w}x{T.h}");
                FSLogger.Error($"window {W.w}x{W.h}");
                T = CalcFitSize(W, T);
                B1 = ResizeWithFixedHeight(B1, T.h);
                B2 = ResizeWithFixedHeight(B2, T.h);
            } else if (model.LayoutSizeType == LayoutSizeType.LS) {
                float maxW2 = B2.whRatio < 1.0f ? 200 : 160;
                B1 = ResizeWithFixedHeight(B1, W.h);
                if (B1.w > maxW2) {
                    FSLogger.Error($"adjust {B1.w}->{maxW2}");
                    B1 = ResizeWithFixedWidth(B1, maxW2);
                }
                VBox remain = new VBox(){ w = W.w - B1.w, h = W.h };
                B2 = CalcFitSize(remain, B2);
            } else if (model.LayoutSizeType == LayoutSizeType.SL) {
                float maxW1 = B1.whRatio < 1.0f ? 200 : 160;
                B2 = ResizeWithFixedHeight(B2, W.h);
                if (B2.w > maxW1) {
                    FSLogger.Error($"adjust {B2.w}->{maxW1}");
                    B2 = ResizeWithFixedWidth(B2, maxW1);
                }
                VBox remain = new VBox(){ w = W.w - B2.w, h = W.h };
                B1 = CalcFitSize(remain, B1);
            } else {
                // An unhandled size type leaves convertSize as the freshly constructed default
                // rather than a computed size.
                FSLogger.Exception(new Exception($"not support type : {model.LayoutSizeType}"));
                return;
            }

            FSLogger.Error($"left : {B1.w}x{B1.h}");
            FSLogger.Error($"right : {B2.w}x{B2.h}");

            // Any screen other than ScreenInfo1 receives the second box.
            if (screenInfo == ScreenInfo.ScreenInfo1) {
                convertSize.Width = B1.w;
                convertSize.Height = B1.h;
            } else {
                convertSize.Width = B2.w;
                convertSize.Height = B2.h;
            }
        }

        /// <summary>
        /// Scales the inner box to the largest size with its own aspect ratio that fits inside the
        /// outer box. A relatively wider outer box matches the heights, and otherwise the widths.
        /// For example, 1080x1920 in 240x135 matches the height and gives 75.9x135.
        /// </summary>
        private VBox CalcFitSize(VBox outsideB, VBox insideB) {
            VBox ret = new VBox();
            if (outsideB.whRatio > insideB.whRatio) {
                ret = ResizeWithFixedHeight(insideB, outsideB.h);
            } else {
                ret = ResizeWithFixedWidth(insideB, outsideB.w);
            }
            FSLogger.Error($"{ret.w}x{ret.h}");
            return ret;
        }

        /// <summary>
        /// Keeps the aspect ratio; a zero source height produces infinity or NaN rather than an
        /// error.
        /// </summary>
        private VBox ResizeWithFixedHeight(VBox tar, float height) {
            FSLogger.Error($"{height} {tar.w}x{tar.h}");
            VBox ret = new VBox();
            ret.h = height;
            ret.w = tar.w * height / tar.h;
            return ret;
        }

        /// <summary>
        /// Keeps the aspect ratio with the width pinned; a zero source width likewise yields a
        /// non-finite height.
        /// </summary>
        private VBox ResizeWithFixedWidth(VBox tar, float width) {
            FSLogger.Error($"{width} {tar.w}x{tar.h}");
            VBox ret = new VBox();
            ret.w = width;
            ret.h = tar.h * width / tar.w;
            return ret;
        }

        /// <summary>
        /// The ratio is computed on every read, so it always reflects the current w and h.
        /// </summary>
        private class VBox {
            public float w;
            public float h;
            public float whRatio {
                get{
                    return w / h;
                }
            }
        }
    }
}
