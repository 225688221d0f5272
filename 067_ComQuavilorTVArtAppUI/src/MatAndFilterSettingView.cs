/*
 * Previews an artwork with a chosen mat type, mat color and AI photo filter, and writes any change
 * back to the content when the view exits. InitializeData reads the content's current matte and
 * filter, decodes the image into a raw buffer capped at 960 pixels per side, and, for my-photo
 * content, runs style transfer to fill a per-filter array of image buffers, partly on a background
 * task. Update takes each selected setting item, re-sizes and re-layers the preview, and for a
 * filter either swaps in its buffer at once or polls a 100 ms timer until the buffer appears. The
 * buffer array is shared between that background task and the UI thread, and the filter branch of
 * Update needs the timer that InitializeData creates. Exit compares the initial and current values
 * and, if any differ, stores matte strings for both orientations plus the filter name, then shows
 * a loading view and asks ContentControl to relaunch the content.
 */
namespace Com.Quavilor.TV.ArtApp.UI
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Threading.Tasks;
    using Aifw = Tizen.TV.Multimedia.Aifw.Core;
    using DM = Com.Quavilor.TV.ArtApp.DataManagement;
    using FC = Tizen.TV.FLUX.Component;
    using FU = Tizen.TV.FLUX;
    using NU = Tizen.NUI;

    /// <summary>
    /// This class represents a view that is capable of setting attributes about a mat
    /// and a photo filter.
    /// </summary>
    internal class MatAndFilterSettingView : SettingView
    {
        /// <summary>
        /// Slots are indexed by the integer value of StyleTransferTargetStyle; the array length is
        /// seven, the same as NumOfPhotoFilter. The NONE slot holds the decoded original, other
        /// slots are filled by InitPhotoFilterBuffer, and a null slot means that filter is not
        /// ready yet.
        /// </summary>
        private FU.Component.ImageBuffer[] buffers = new FU.Component.ImageBuffer[7];
        private FU.Component.Layout layout_1_2_1;
        private FU.Component.Layout layout_1_2_2;
        private FU.Component.Layout layout_1_2_1_1;
        private FU.Component.Layout layout_1_2_1_1_Bevel;
        private FU.Component.Layout layout_1_2_1_1_NinePatch;
        private FU.Component.Layout layout_1_2_1_1_Thumbnail;
        private FU.Component.ImageBox bevel;
        private FU.Component.ImageBox ninePatch;
        private FU.Component.ImageBox thumbnail;
        /// <summary>
        /// Set only when viewInfo.ContentInfo is a DM.Content; image decoding, preview sizing and
        /// Exit all read from it.
        /// </summary>
        private DM.Content content;
        /// <summary>
        /// The init* fields keep the values read at start and the cur* fields follow the user's
        /// picks; Exit relaunches only if some pair differs.
        /// </summary>
        private DM.MatteType initMatType;
        private DM.MatteType curMatType;
        private DM.MatteColor initMatColor;
        private DM.MatteColor curMatColor;
        private Aifw.StyleTransferTargetStyle initPhotoFilter;
        private Aifw.StyleTransferTargetStyle curPhotoFilter;
        /// <summary>
        /// Created in InitializeData; it polls until the selected filter's buffer exists, because
        /// generation can still be running in the background.
        /// </summary>
        private NU.Timer photoFilterUpdateTimer;

        private const int NumOfPhotoFilter = 7;
        /// <summary>
        /// Passed as both the maximum width and the maximum height when decoding, so the thumbnail
        /// source is at most 960 by 960 pixels.
        /// </summary>
        private readonly int maxThumbnailSize = 960;

        /// <summary>
        /// Thumbnail size in units per mat type in landscape. Original and PopArt are absent
        /// because GetLandscapeThumbnailSize computes them from the image's aspect ratio; any other
        /// missing type yields null and UpdatePreviewArea stops early.
        /// </summary>
        private readonly Dictionary<DM.MatteType, FU.UnitSize> matTypeToLandscapeThumbnailUnitsize = new Dictionary<DM.MatteType, FU.UnitSize>
        {
            { DM.MatteType.None, new FU.UnitSize(119, 67) },
            { DM.MatteType.Mat12Grey, new FU.UnitSize(107, 55) },
            { DM.MatteType.Mat30Grey, new FU.UnitSize(99, 47) },
            { DM.MatteType.Mat40Grey, new FU.UnitSize(90, 38) },
            { DM.MatteType.Frame2White, new FU.UnitSize(119, 67) },
            { DM.MatteType.Frame3Brown, new FU.UnitSize(119, 67) },
            { DM.MatteType.Frame4M, new FU.UnitSize(119, 67) },
            { DM.MatteType.Frame5K, new FU.UnitSize(119, 67) },
        };

        /// <summary>
        /// Portrait counterpart of the landscape table, used by GetPortraitThumbnailSize with the
        /// same fallback to null for unlisted types.
        /// </summary>
        private readonly Dictionary<DM.MatteType, FU.UnitSize> matTypeToPortraitThumbnailUnitsize = new Dictionary<DM.MatteType, FU.UnitSize>
        {
            { DM.MatteType.None, new FU.UnitSize(38, 67) },
            { DM.MatteType.Mat12Grey, new FU.UnitSize(32, 61) },
            { DM.MatteType.Mat30Grey, new FU.UnitSize(27, 56) },
            { DM.MatteType.Mat40Grey, new FU.UnitSize(22, 51) },
            { DM.MatteType.Frame2White, new FU.UnitSize(38, 21) },
            { DM.MatteType.Frame3Brown, new FU.UnitSize(38, 21) },
            { DM.MatteType.Frame4M, new FU.UnitSize(38, 21) },
            { DM.MatteType.Frame5K, new FU.UnitSize(38, 21) },
        };

        /// <summary>
        /// Initializes a new instance of the <see cref="MatAndFilterSettingView"/> class.
        /// </summary>
        /// <param name="info">SettingViewInfo</param>
        /// <param name="uiWindow">uiWindow</param>
        public MatAndFilterSettingView(SettingViewInfo info, NU.Window uiWindow)
                                                       : base(info, uiWindow)
        {
        }

        /// <inheritdoc/>
        public override void Dispose()
        {
            // The tick handler is detached before the timer is disposed, so a late tick cannot
            // reach the thumbnail after it has been released.
            if (photoFilterUpdateTimer != null)
            {
                photoFilterUpdateTimer.Tick -= OnPhotoFilterUpdateTimerTicked;
                UIUtil.DisposeAndEraseTimer(ref photoFilterUpdateTimer);
            }

            // Image boxes are released before the layouts that hold them, inner layouts before
            // outer ones, and base.Dispose runs last.
            UIUtil.DisposeAndErase(ref thumbnail);
            UIUtil.DisposeAndErase(ref ninePatch);
            UIUtil.DisposeAndErase(ref bevel);

            UIUtil.DisposeAndErase(ref layout_1_2_1_1_Thumbnail);
            UIUtil.DisposeAndErase(ref layout_1_2_1_1_NinePatch);
            UIUtil.DisposeAndErase(ref layout_1_2_1_1_Bevel);
            UIUtil.DisposeAndErase(ref layout_1_2_1_1);
            UIUtil.DisposeAndErase(ref layout_1_2_2);
            UIUtil.DisposeAndErase(ref layout_1_2_1);
            UIUtil.DisposeAndErase(ref layout_1_2);

            base.Dispose();
        }

        /// <inheritdoc/>
        public override void Update(object data)
        {
            // The base class handles the item first; the branches below only record the picked
            // value and refresh the preview.
            base.Update(data);

            // Each branch checks both the item type and the type of its Value; an item whose Value
            // has another type falls through and changes nothing.
            if (data is SettingMatItem && (data as SettingMatItem).Value is DM.MatteType)
            {
                curMatType = (DM.MatteType)((SettingMatItem)data).Value;
                ArtLog.I($"Mat type : {curMatType}");

                UpdatePreviewArea();
            }
            else if (data is SettingMatColorItem && (data as SettingMatColorItem).Value is DM.MatteColor)
            {
                curMatColor = (DM.MatteColor)((SettingMatColorItem)data).Value;
                ArtLog.I($"Mat color : {curMatColor}");

                UpdatePreviewArea();
            }
            else if (data is SettingPhotoFilterItem && (data as SettingPhotoFilterItem).Value is Aifw.StyleTransferTargetStyle)
            {
                curPhotoFilter = (Aifw.StyleTransferTargetStyle)((SettingPhotoFilterItem)data).Value;
                ArtLog.I($"Photo filter : {curPhotoFilter}");

                // Set timer to wait for generating photo filter image
                photoFilterUpdateTimer.Stop();
                // When the buffer is ready the thumbnail switches immediately and the timer stays
                // stopped; otherwise the timer retries every 100 ms until
                // OnPhotoFilterUpdateTimerTicked finds it.
                if (!UpdateThumbnailBuffer())
                {
                    photoFilterUpdateTimer.Start();
                }

                // Re-run so the preview layers stay consistent with the current mat after the
                // filter change.
                UpdatePreviewArea();
            }
        }

        /// <inheritdoc/>
        protected override void InitializeData()
        {
            base.InitializeData();

            // If ContentInfo is not a DM.Content, the mat and filter fields keep their defaults
            // and InitImageBuffer fails inside its own try block, which only logs.
            DM.Content content = viewInfo.ContentInfo as DM.Content;
            if (content != null)
            {
                this.content = content;
                // The content stores separate matte strings per orientation; the one for the
                // panel's current orientation is resolved into a type and color.
                DM.DataAPI.GetMatteInfo(DM.PanelInfo.IsPortraitMode() ? content.PortraitMatteType : content.MatteType, out DM.MatteInfo matteInfo);

                initMatType = matteInfo.MatteType;
                curMatType = initMatType;

                initMatColor = matteInfo.MatteColor;
                curMatColor = initMatColor;

                // If the stored filter name does not parse, initPhotoFilter keeps the enum's
                // default value.
                Enum.TryParse(content.PhotoFilter, out initPhotoFilter);
                curPhotoFilter = initPhotoFilter;

                MatAndFilterData.Instance.Initialize(viewInfo.CategoryInfo as DM.Category, content, matteInfo);
            }

            // Decoding and filter generation start before the timer exists, so nothing here
            // depends on it.
            InitImageBuffer();

            // Interval in milliseconds between retries for a filter buffer that is still being
            // generated.
            photoFilterUpdateTimer = new NU.Timer(100);
            photoFilterUpdateTimer.Tick += OnPhotoFilterUpdateTimerTicked;
        }

        /// <inheritdoc/>
        protected override bool IsScreenRotated(object data)
        {
            // Any RotationState payload counts as a rotation, whatever the new state is; other
            // data is ignored.
            if (data is DM.PanelInfo.RotationState)
            {
                DM.PanelInfo.RotationState rotationState = (DM.PanelInfo.RotationState)data;
                ArtLog.E($"Rotation state changed to [{rotationState}]");

                return true;
            }
            return false;
        }

        /// <inheritdoc/>
        protected override void CreateLayout_1_2_Element<T>(ref T parent)
        {
            // Outer vertical container for the preview and the strip below it; LowerToBottom puts
            // it beneath its siblings in the parent.
            layout_1_2 = new FC.Layout(FC.LayoutTypes.Linear) { Name = "1-2", ThemeBackgroundColorChip = "CC_Lifestyle_BG_1" };
            layout_1_2.LayoutParam.Align = FC.Aligns.HorizontalCenter;
            layout_1_2.LayoutParam.WidthResizePolicy = FC.ResizePolicyTypes.FillToParent;
            layout_1_2.LayoutParam.HeightResizePolicy = FC.ResizePolicyTypes.FillToParent;
            layout_1_2.LayoutParam.ItemGap = 0;
            layout_1_2.LayoutParam.Padding.Top = 17;
            layout_1_2.LayoutParam.ExpandWidthToUIArea = true;
            parent.Add(layout_1_2);
            layout_1_2.LowerToBottom();

            // Weight 1 lets the preview row take the space left after the fixed 37-unit strip
            // added below.
            layout_1_2_1 = new FC.Layout(FC.LayoutTypes.Linear) { Name = "1-2-1" };
            layout_1_2_1.LayoutParam.Align = FC.Aligns.Center;
            layout_1_2_1.LayoutParam.WidthResizePolicy = FC.ResizePolicyTypes.FillToParent;
            layout_1_2_1.LayoutParam.HeightResizePolicy = FC.ResizePolicyTypes.Fit;
            layout_1_2_1.LayoutParam.Weight = 1;
            layout_1_2.Add(layout_1_2_1);

            CreatePreviewArea(ref layout_1_2_1);

            layout_1_2_2 = new FC.Layout(FC.LayoutTypes.Linear) { Name = "1-2-2", UnitSizeHeight = 37 };
            layout_1_2_2.LayoutParam.WidthResizePolicy = FC.ResizePolicyTypes.FillToParent;
            layout_1_2_2.LayoutParam.HeightResizePolicy = FC.ResizePolicyTypes.FillToBound;
            layout_1_2.Add(layout_1_2_2);

            // Both calls need the image boxes built by CreatePreviewArea, so they come after it.
            // The thumbnail gets its first buffer here if it is already ready, and the boolean
            // result is not acted on.
            UpdatePreviewArea();
            UpdateThumbnailBuffer();
        }

        /// <inheritdoc/>
        protected override void Exit()
        {
            RequestDestroyView(false);

            // Any difference in mat type, mat color or filter triggers a relaunch; with no change
            // the view just closes.
            bool isChanged = initMatType != curMatType || initMatColor != curMatColor || initPhotoFilter != curPhotoFilter;
            ArtLog.E($"Mat [{initMatType}]->[{curMatType}] , Mat color [{initMatColor}]->[{curMatColor}] , Photo filter [{initPhotoFilter}]->[{curPhotoFilter}] ---> Re-launch content ? {isChanged}");

            // relaunch full screen
            if (isChanged)
            {
                ArtLog.I($"[old][{content.ContentID}](L:{content.MatteType}), (P:{content.PortraitMatteType}), {content.PhotoFilter}");
                // Resolves the new matte string for the current orientation from the picked type
                // and color.
                DM.DataAPI.GetMatteInfo(curMatType, curMatColor, out DM.MatteInfo changedMatteInfo);
                if (DM.PanelInfo.IsPortraitMode())
                {
                    // In portrait the picked type and color go to the portrait matte, and the
                    // landscape matte keeps its own type but takes the new color. For example,
                    // picking a new color in portrait changes the color of both strings but the
                    // type of only the portrait one.
                    content.PortraitMatteType = changedMatteInfo.MatteStr;
                    DM.DataAPI.GetMatteInfo(content.MatteType, out DM.MatteInfo landscapeMatteInfo);
                    DM.DataAPI.GetMatteInfo(landscapeMatteInfo.MatteType, curMatColor, out DM.MatteInfo changedLandscapeMatteInfo);
                    content.MatteType = changedLandscapeMatteInfo.MatteStr;
                }
                else
                {
                    // Mirror of the portrait branch: the landscape matte gets the picked type and
                    // color, and the portrait matte keeps its type with the new color.
                    content.MatteType = changedMatteInfo.MatteStr;
                    DM.DataAPI.GetMatteInfo(content.PortraitMatteType, out DM.MatteInfo portraitMatteInfo);
                    DM.DataAPI.GetMatteInfo(portraitMatteInfo.MatteType, curMatColor, out DM.MatteInfo changedPortraitMatteInfo);
                    content.PortraitMatteType = changedPortraitMatteInfo.MatteStr;
                }
                // Stored as the enum name, which InitializeData reads back with Enum.TryParse.
                content.PhotoFilter = curPhotoFilter.ToString();
                ArtLog.I($"[new][{content.ContentID}](L:{content.MatteType}), (P:{content.PortraitMatteType}), {content.PhotoFilter}");

                // A loading view is shown first, then a full-screen request of type ArtChanged for
                // the edited content goes to ContentControl through the event manager.
                RequestCreateView(new LoadingViewInfo(ViewTypes.Loading, null, null, new LoadingInfo { LoadingType = LoadingTypes.Loading }));
                DM.RequestFullScreen data = new DM.RequestFullScreen(viewInfo.CategoryInfo as DM.Category, content, DM.FullScreenRequester.CategoryView, DM.RequestFullScreenType.ArtChanged, content.ImagePath, null, -1);
                UIEventManager.Instance.SendEvent(new LaunchContentEventArgs(UIEventType.LaunchContent, data), typeof(ContentControl), false);
            }
        }

        /// <inheritdoc/>
        protected override bool RootLayoutTouchEventHandler(object source, NU.BaseComponents.View.TouchEventArgs e)
        {
            // Only a press of the secondary button on the first touch point exits; the handler
            // returns true for every touch, so the event counts as handled.
            if (e.Touch.GetState(0) == NU.PointStateType.Down && e.Touch.GetMouseButton(0) == NU.MouseButton.Secondary) // remote return key
            {
                Exit();
            }

            return true;
        }

        /// <inheritdoc/>
        protected override bool TryGetUIStatusToSetWhenViewAppear(out DM.AppUIStatus appUIStatus)
        {
            // Every appearance of this view sets the title-only status and reports that a status
            // should be set.
            appUIStatus = DM.AppUIStatus.ShowTitle;
            return true;
        }

        /// <summary>
        /// Create layout 1-2-1-1
        /// </summary>
        /// <param name="parent">parent component</param>
        /// <typeparam name="T">Layout 1-2-1</typeparam>
        private void CreatePreviewArea<T>(ref T parent) where T : FC.Layout
        {
            // A frame layout stacks its three child layers in the same spot; UpdatePreviewArea
            // later decides with RaiseToTop whether the nine-patch or the thumbnail layer is drawn
            // on top.
            layout_1_2_1_1 = new FC.Layout(FC.LayoutTypes.Frame) { Name = "1-2-1-1", UnitSize = GetPreviewSize() };
            layout_1_2_1_1.LayoutParam.Align = FC.Aligns.Center;
            parent.Add(layout_1_2_1_1);

            layout_1_2_1_1_Bevel = new FC.Layout(FC.LayoutTypes.Linear) { Name = "1-2-1-1-Bevel" };
            layout_1_2_1_1_Bevel.LayoutParam.Align = FC.Aligns.Center;
            layout_1_2_1_1_Bevel.LayoutParam.WidthResizePolicy = FC.ResizePolicyTypes.FillToParent;
            layout_1_2_1_1_Bevel.LayoutParam.HeightResizePolicy = FC.ResizePolicyTypes.FillToParent;
            layout_1_2_1_1.Add(layout_1_2_1_1_Bevel);

            // Bevel fills the whole preview frame and shows the mat's colored background image.
            bevel = new FC.ImageBox
            {
                Name = "Bevel",
                SynchronousLoading = true,
            };
            bevel.LayoutParam.WidthResizePolicy = FC.ResizePolicyTypes.FillToParent;
            bevel.LayoutParam.HeightResizePolicy = FC.ResizePolicyTypes.FillToParent;
            layout_1_2_1_1_Bevel.Add(bevel);

            layout_1_2_1_1_NinePatch = new FC.Layout(FC.LayoutTypes.Linear) { Name = "1-2-1-1-NinePatch" };
            layout_1_2_1_1_NinePatch.LayoutParam.Align = FC.Aligns.Center;
            layout_1_2_1_1_NinePatch.LayoutParam.WidthResizePolicy = FC.ResizePolicyTypes.FillToParent;
            layout_1_2_1_1_NinePatch.LayoutParam.HeightResizePolicy = FC.ResizePolicyTypes.FillToParent;
            layout_1_2_1_1.Add(layout_1_2_1_1_NinePatch);

            // No resize policy is set; UpdatePreviewArea gives the nine-patch an explicit unit
            // size derived from the thumbnail size.
            ninePatch = new FC.ImageBox
            {
                Name = "NinePatch",
                SynchronousLoading = true,
            };
            layout_1_2_1_1_NinePatch.Add(ninePatch);

            layout_1_2_1_1_Thumbnail = new FC.Layout(FC.LayoutTypes.Linear) { Name = "1-2-1-1-Thumbnail" };
            layout_1_2_1_1_Thumbnail.LayoutParam.Align = FC.Aligns.Center;
            layout_1_2_1_1_Thumbnail.LayoutParam.WidthResizePolicy = FC.ResizePolicyTypes.FillToParent;
            layout_1_2_1_1_Thumbnail.LayoutParam.HeightResizePolicy = FC.ResizePolicyTypes.FillToParent;
            layout_1_2_1_1.Add(layout_1_2_1_1_Thumbnail);

            // The thumbnail's size is also set in UpdatePreviewArea; the image is scaled to fill
            // that box and cropped where the aspect ratio differs.
            thumbnail = new FC.ImageBox
            {
                Name = "Thumbnail",
                ScaleType = FC.ImageBox.ScaleTypes.FitToBoxWithCropping,
                SynchronousLoading = true,
            };
            layout_1_2_1_1_Thumbnail.Add(thumbnail);
        }

        /// <summary>
        /// Get size of a thumbnail and a mat.
        /// </summary>
        /// <returns>UnitSize</returns>
        private FU.UnitSize GetPreviewSize()
        {
            // 1. rotation state is portrait or portrait reverse
            if (DM.PanelInfo.IsPortraitMode())
            {
                // These sizes match the None entries of the portrait and landscape thumbnail
                // tables, so with no mat the thumbnail fills the whole preview.
                return new FU.UnitSize(38, 67);
            }

            // 2. rotation state is landscape or landscape reverse [default]
            return new FU.UnitSize(119, 67);
        }

        /// <summary>
        /// Initialize image buffer.
        /// </summary>
        private void InitImageBuffer()
        {
            try
            {
                ArtLog.E($"init buff");
                // FileInfo.Extension includes the leading dot, so ".png" is the form it returns;
                // the comparison is case-sensitive.
                string ext = new System.IO.FileInfo(content.ImagePath).Extension;
                bool isPng = ext == ".png" || ext == "png";
                int width = 0, height = 0, channel = 0;
                byte[] rawBuffer = null;
                // Content that must be decrypted is decoded from its in-memory bytes, anything
                // else straight from its file path; both paths cap the decode size.
                if (content.IsNeedDecrypt())
                {
                    byte[] buffer = content.GetImageBuffer();
                    if (buffer == null || buffer.Length == 0)
                    {
                        throw new Exception("cannot get buffer");
                    }
                    ArtLog.E($"image buffer length {buffer.Length} , isPng ? {isPng}");
                    if (!DM.DataAPI.GetImageRawBuffer(buffer, isPng, maxThumbnailSize, maxThumbnailSize, out width, out height, out channel, out rawBuffer))
                    {
                        throw new Exception("cannot get raw buffer from buffer");
                    }
                }
                else
                {
                    ArtLog.E($"image path: {content.ImagePath} , isPng ? {isPng}");
                    if (!DM.DataAPI.GetImageRawBuffer(content.ImagePath, isPng, maxThumbnailSize, maxThumbnailSize, out width, out height, out channel, out rawBuffer))
                    {
                        throw new Exception("cannot get raw buffer from path");
                    }
                }

                // A decode that reports success but a zero or negative size is treated as a
                // failure, so no buffer is built.
                if (width <= 0 || height <= 0)
                {
                    throw new Exception($"Invalid size Width({width}) or Height({height})");
                }
                ArtLog.E($"png[{isPng}] width[{width}] height[{height}] channel[{channel}] buffer[{rawBuffer.Length}]");

                // Four channels map to RGBA8888 and any other count to RGB888; this buffer becomes
                // the NONE slot shown when no filter is picked.
                FU.Component.ImageBuffer buffer_none = new FU.Component.ImageBuffer(rawBuffer, (uint)rawBuffer.Length, (uint)width, (uint)height, channel == 4 ? NU.PixelFormat.RGBA8888 : NU.PixelFormat.RGB888);
                buffers[(int)Aifw.StyleTransferTargetStyle.NONE] = buffer_none;

                // Filtered buffers are generated only for my-photo content; for other content only
                // the NONE slot is ever filled.
                if (content.IsMyPhotoContentType())
                {
                    // The array is pinned so the native conversion gets a fixed address for the
                    // duration of the call, and it is released right after.
                    GCHandle pinnedArray = GCHandle.Alloc(rawBuffer, GCHandleType.Pinned);
                    IntPtr pointer = pinnedArray.AddrOfPinnedObject();
                    byte[] convertedBGR = null;
                    if (isPng)
                    {
                        // PNG data is RGBA, so it is converted into a new three-channel BGR array
                        // that replaces rawBuffer; other formats are converted in place.
                        DM.DataAPI.ConvertFromRGBAtoBGR(pointer, width, height, out convertedBGR);
                        ArtLog.E($"{rawBuffer.Length} {convertedBGR.Length}");
                        rawBuffer = convertedBGR;
                    }
                    else
                    {
                        // transfers value directly (copy image)
                        DM.DataAPI.ConvertFromRGBtoBGR(pointer, width, height);
                    }
                    pinnedArray.Free();

                    // The filter already chosen is generated on the calling thread first, so it
                    // can be shown without waiting for the background loop.
                    if (curPhotoFilter != Aifw.StyleTransferTargetStyle.NONE)
                    {
                        InitPhotoFilterBuffer(curPhotoFilter, width, height, rawBuffer);
                    }
                    // The remaining styles are generated one by one on a worker thread; styles
                    // already done are skipped by InitPhotoFilterBuffer, and the loop stops once
                    // the view is disposed.
                    Task.Run(() =>
                    {
                        foreach (Aifw.StyleTransferTargetStyle style in Enum.GetValues(typeof(Aifw.StyleTransferTargetStyle)))
                        {
                            if (Disposed)
                            {
                                return;
                            }

                            InitPhotoFilterBuffer(style, width, height, rawBuffer);
                        }
                    });
                }
            }
            catch (Exception e)
            {
                // Any failure is only logged, leaving the affected slots null, which
                // UpdateThumbnailBuffer reports as not ready.
                ArtLog.E(e.ToString());
            }
        }

        /// <summary>
        /// Initialize image buffer of photo filter.
        /// </summary>
        /// <param name="style">style</param>
        /// <param name="width">width</param>
        /// <param name="height">height</param>
        /// <param name="rawBuffer">rawBuffer</param>
        private void InitPhotoFilterBuffer(Aifw.StyleTransferTargetStyle style, int width, int height, byte[] rawBuffer)
        {
            // Makes repeated calls cheap, for example for the current filter, which is built
            // synchronously and then met again in the background loop.
            if (buffers[(int)style] != null)
            {
                ArtLog.E($"{style} already done");
                return;
            }

            // NONE is filled by InitImageBuffer and MONALISA is never generated, so its slot stays
            // null.
            if (style == Aifw.StyleTransferTargetStyle.MONALISA || style == Aifw.StyleTransferTargetStyle.NONE)
            {
                return;
            }

            try
            {
                using (Aifw.StyleTransfer styleTransfer = new Aifw.StyleTransfer())
                {
                    ArtLog.E($"start {style}");
                    styleTransfer.Init(Aifw.StyleTransferEngine.ONDEVICE, style);
                    // Run takes a three-channel buffer of width × height × 3 bytes; for a 960 ×
                    // 540 image that is 1,555,200 bytes, which is why InitImageBuffer first
                    // converts the data to BGR.
                    styleTransfer.Run(rawBuffer, width * height * 3, width, height, 3, out Aifw.RgbData output);
                    // The engine output is BGR and is converted back in place so it matches the
                    // RGB888 format of the buffer built next.
                    DM.DataAPI.ConvertFromBGRtoRGB(output.GetBuffer(), width, height);
                    FU.Component.ImageBuffer temp = new FU.Component.ImageBuffer(output.GetBuffer(), (uint)width * (uint)height * 3, (uint)width, (uint)height, NU.PixelFormat.RGB888, FU.ReleaseFunction.None, true);
                    // If the view was disposed while the engine ran, the new buffer is released
                    // instead of being stored in a disposed view's array.
                    if (Disposed)
                    {
                        temp.Dispose();
                        return;
                    }

                    buffers[(int)style] = temp;
                    ArtLog.E($"end {style}");
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }
        }

        /// <summary>
        /// Update size of the preview area, mat type, photo filter.
        /// It updates mat type with the selected one by user.
        /// </summary>
        private void UpdatePreviewArea()
        {
            try
            {
                // Size comes from the portrait or landscape table or formula for the current mat
                // type; an unlisted type gives null, which is logged before returning.
                FU.UnitSize thumbnailSize = DM.PanelInfo.IsPortraitMode() ? GetPortraitThumbnailSize(curMatType) : GetLandscapeThumbnailSize(curMatType);
                if (thumbnailSize == null)
                {
                    ArtLog.Exception(new Exception("thumbnailSize is null"));
                    return;
                }
                ArtLog.E($"[{curMatType}] thumbnail size : {thumbnailSize.Width} , {thumbnailSize.Height}");

                // update thumbnail size
                thumbnail.UnitSize = thumbnailSize;
                // update background of preview area
                layout_1_2_1_1_Thumbnail.BackgroundColor = NU.Color.Transparent;

                // With no mat, only the thumbnail remains visible.
                if (curMatType == DM.MatteType.None)
                {
                    bevel.Hide();
                    ninePatch.Hide();
                }
                else
                {
                    DM.DataAPI.GetMatteInfo(curMatType, curMatColor, out DM.MatteInfo matteInfo);

                    // The collage test reads the content's stored landscape matte string, not the
                    // current selection; a collage matte hides the nine-patch but keeps the bevel.
                    if (DM.MatteControl.Instance.IsCollageMatte(content.MatteType))
                    {
                        ninePatch.Hide();
                    }
                    else
                    {
                        int size = 0;

                        // For Original the nine-patch is 5 units larger than the thumbnail in each
                        // direction and the thumbnail is raised above it; for other mats the
                        // nine-patch has exactly the thumbnail size and is drawn on top. For
                        // example, a Mat30Grey mat in landscape gives a 99 × 47 nine-patch over a
                        // 99 × 47 thumbnail.
                        if (curMatType == DM.MatteType.Original)
                        {
                            size = 5;

                            layout_1_2_1_1_Thumbnail.RaiseToTop();
                        }
                        else
                        {
                            layout_1_2_1_1_NinePatch.RaiseToTop();
                        }

                        // update size of ninepatch
                        ninePatch.UnitSize = new FU.UnitSize(thumbnailSize.Width + size, thumbnailSize.Height + size);
                        ninePatch.Show();
                        ninePatch.ResourceUrl = matteInfo.NinePatchResourcePath;
                    }

                    // The bevel shows the mat color background for every mat except None.
                    bevel.Show();
                    bevel.ResourceUrl = matteInfo.ThumbnailColorBGResourcePath;
                }

                // Relayout so the new unit sizes and z-order take effect.
                layout_1_2.UpdateLayout();
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }
        }

        /// <summary>
        /// Get landscape thumbnail size.
        /// </summary>
        /// <param name="matType">matType</param>
        /// <returns>Thumbnail size</returns>
        private FU.UnitSize GetLandscapeThumbnailSize(DM.MatteType matType)
        {
            // Only for Original mat
            if (matType == DM.MatteType.Original)
            {
                // Takes the aspect-fitted pixel size from GetLargeThumbnailSizeForOriginalSize,
                // shrinks each side by its own factor and converts back to units; the int casts
                // truncate. For a 16:9 image the fitted size equals the full preview box before
                // shrinking.
                GetLargeThumbnailSizeForOriginalSize(content, out int originalWidth, out int originalHeight);
                originalWidth = (int)(originalWidth * 0.9293f);   // 111
                originalHeight = (int)(originalHeight * 0.8948f); // 60

                return new FU.UnitSize(FU.DisplayMetrics.Instance.PixelToUnit(originalWidth), FU.DisplayMetrics.Instance.PixelToUnit(originalHeight));
            }

            // For "The Real Sheet" mat
            if (matType == DM.MatteType.PopArt)
            {
                // Same method with narrower factors, so PopArt leaves a wider border than
                // Original.
                GetLargeThumbnailSizeForOriginalSize(content, out int theRealSheetWidth, out int theRealSheetHeight);
                theRealSheetWidth = (int)(theRealSheetWidth * 0.899f);   // 107
                theRealSheetHeight = (int)(theRealSheetHeight * 0.8246f); // 55
                return new FU.UnitSize(FU.DisplayMetrics.Instance.PixelToUnit(theRealSheetWidth), FU.DisplayMetrics.Instance.PixelToUnit(theRealSheetHeight));
            }

            // For MatType
            if (matTypeToLandscapeThumbnailUnitsize.TryGetValue(matType, out FU.UnitSize result))
            {
                return result;
            }

            return null;
        }

        /// <summary>
        /// Get portrait thumbnail size.
        /// </summary>
        /// <param name="matType">matType</param>
        /// <returns>Thumbnail size</returns>
        private FU.UnitSize GetPortraitThumbnailSize(DM.MatteType matType)
        {
            // Only for Original mat
            if (matType == DM.MatteType.Original)
            {
                // Portrait version of the Original computation, using factors for the 38 × 67
                // portrait box.
                GetLargeThumbnailSizeForOriginalSize(content, out int originalWidth, out int originalHeight);
                originalWidth = (int)(originalWidth * 0.9063f); // 34
                originalHeight = (int)(originalHeight * 0.9299f); // 63

                return new FU.UnitSize(FU.DisplayMetrics.Instance.PixelToUnit(originalWidth), FU.DisplayMetrics.Instance.PixelToUnit(originalHeight));
            }

            // For "The Real Sheet mat"
            if (matType == DM.MatteType.PopArt)
            {
                // Portrait PopArt uses the same fitted size with its own shrink factors.
                GetLargeThumbnailSizeForOriginalSize(content, out int theRealSheetWidth, out int theRealSheetHeight);
                theRealSheetWidth = (int)(theRealSheetWidth * 0.8438f); // 32
                theRealSheetHeight = (int)(theRealSheetHeight * 0.8948f); // 60

                return new FU.UnitSize(FU.DisplayMetrics.Instance.PixelToUnit(theRealSheetWidth), FU.DisplayMetrics.Instance.PixelToUnit(theRealSheetHeight));
            }

            // For MatType
            if (matTypeToPortraitThumbnailUnitsize.TryGetValue(matType, out FU.UnitSize result))
            {
                return result;
            }

            return null;
        }

        /// <summary>
        /// Get large thumbnail size for original size.
        /// </summary>
        /// <param name="content">Content</param>
        /// <param name="width">Width</param>
        /// <param name="height">Height</param>
        private void GetLargeThumbnailSizeForOriginalSize(DM.Content content, out int width, out int height)
        {
            // The preview box is 119 × 67 units at 16:9 in landscape and 38 × 67 units at 9:16 in
            // portrait.
            int thumbnailWidth = 119;
            int aspectRatioWidth = 16;
            int aspectRatioHeight = 9;

            if (DM.PanelInfo.IsPortraitMode())
            {
                thumbnailWidth = 38;
                aspectRatioWidth = 9;
                aspectRatioHeight = 16;
            }

            int fixedThumbnailWidth = FU.DisplayMetrics.Instance.UnitToPixel(thumbnailWidth);
            int fixedThumbnailHeight = FU.DisplayMetrics.Instance.UnitToPixel(67);

            // same ratio
            if (content.ImageWidth * aspectRatioHeight == content.ImageHeight * aspectRatioWidth)
            {
                ArtLog.I($"{aspectRatioWidth}:{aspectRatioHeight}");
                width = fixedThumbnailWidth;
                height = fixedThumbnailHeight;
            }
            // fit to width
            else if (content.ImageWidth * aspectRatioHeight > content.ImageHeight * aspectRatioWidth)
            {
                ArtLog.I($"Fit to width");

                double ratio = (double)content.ImageHeight / content.ImageWidth;
                ArtLog.I($"Org hight/width ratio = {ratio}");

                width = fixedThumbnailWidth;
                height = (int)(width * ratio);
            }
            // fit to height
            else
            {
                ArtLog.I($"Fit to height");

                double ratio = (double)content.ImageWidth / content.ImageHeight;
                ArtLog.I($"Org width/height = {ratio}");

                height = fixedThumbnailHeight;
                width = (int)(height * ratio);
            }
            ArtLog.E($"## Result {width} / {height}");
        }

        /// <summary>
        /// Update buffer of image box.
        /// </summary>
        private bool UpdateThumbnailBuffer()
        {
            ArtLog.E($"updateImage {curPhotoFilter}");
            // A null slot means the filter is still being generated or never will be; the
            // thumbnail keeps its current image and false is returned.
            if (buffers[(int)curPhotoFilter] == null)
            {
                ArtLog.E($"{curPhotoFilter} is not ready");
                return false;
            }

            thumbnail.ImageBuffer = buffers[(int)curPhotoFilter];
            return true;
        }

        private bool OnPhotoFilterUpdateTimerTicked(object source, NU.Timer.TickEventArgs e)
        {
            // In NUI a tick handler returning true keeps the timer running, so polling continues
            // while the buffer is missing and stops once it is applied.
            return !UpdateThumbnailBuffer();
        }
    }
}
