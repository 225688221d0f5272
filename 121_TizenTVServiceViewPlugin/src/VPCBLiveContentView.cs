/*
 * Shows one tile of the contents browser: an icon image with a thin progress bar at its bottom
 * edge. Create reads the entity's UI JSON, turns the focused and unfocused icon keys into local
 * paths, and sizes the tile from the focused icon's aspect ratio at a fixed height. It then builds
 * an ImageBox that holds a hidden ProgressBarWide and runs UpdateView, which Update also calls for
 * new entity data. The bar is shown on focus and hidden on unfocus. Destroy releases the child
 * views inside an FSEventManager.Send callback before the base teardown.
 */
using ContentsBrowser.Common;
using System;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using TextAlignment = Tizen.TV.Service.CoBA.BPI.Element.TextAlignment;

namespace Tizen.TV.Service.ViewPlugin
{
    internal class VPCBLiveContentView : ViewPluginBase
    {
        // Please do not modify this.
        public static readonly string CLASS_ID
           = "VPCBLiveContentView";

        // Please do not modify this.
        public static readonly string DOXYGEN
           = "This ViewPlugin is used to display VPCBLiveContentView tile in Contents Browser.";

        /// <summary>
        /// Static and not readonly, so this fixed tile height is shared by every instance; each
        /// width is derived from it.
        /// </summary>
        private static int itemBoxHeight = 36;
        /// <summary>
        /// Default width, replaced in Create when the focused icon reports a non-zero size.
        /// </summary>
        private int itemBoxWidth = 64;

        /// <summary>
        /// Landscape size that UpdateSize applies; Create replaces it together with itemBoxWidth.
        /// </summary>
        private UnitSize unfocusedSize
            = new UnitSize(64, itemBoxHeight);

        /// <summary>
        /// Portrait sizes are fixed and do not follow the icon's aspect ratio.
        /// </summary>
        private static readonly int portrait_ItemBox_Width = 38;
        private static readonly int portrait_ItemBox_Height = 21;
        private static readonly UnitSize portrait_unfocusedSize
            = new UnitSize(portrait_ItemBox_Width, portrait_ItemBox_Height);

        ImageBox itemBox = null;
        /// <summary>
        /// Filled from uiJson["extension"] by ToObject, so the property names must match the JSON
        /// keys; is_progress counts as on only when it equals "1".
        /// </summary>
        protected class VPCBLiveContentViewExtension
        {
            public string is_progress { get; set; }
            public string progress_start_time { get; set; }
            public string progress_end_time { get; set; }
        }

        private TextBox tileOverlay = null;
        private ProgressBarWide progressBarWide = null;
        private string focusedIcon = "";
        private string unfocusedIcon = "";
        private bool isSupportFocusLine = false;
        /// <summary>
        /// Progress state written by UpdateProgress and read back by OnFocused to set the bar
        /// value.
        /// </summary>
        private ProgressBarData progressData = new ProgressBarData();
        /// <summary>
        /// Epoch seconds parsed in UpdateView; they stay 0 when a value is missing or unparsable,
        /// and a 0 skips the progress calculation.
        /// </summary>
        private UInt64 displayFrom = 0;
        private UInt64 displayUntil = 0;

        public VPCBLiveContentView(ViewPluginBase parent, string classId, string instanceId)
                    : base(parent, classId, instanceId) { }

        /// <summary>
        /// Factory that builds an instance with CLASS_ID as its class id.
        /// </summary>
        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.InfoC("[CBHome] Alloc- %s1, %s2", default, default, default, default, default,
                       instanceId, CLASS_ID);
            return new VPCBLiveContentView(parent, CLASS_ID, instanceId);
        }

        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.InfoC("[CBHome] Create- %s1, %s2", default, default, default, default, default,
                       InstanceID, CLASS_ID);

            base.Create(myView, entity);

            using (new CheckTime("Create VPCBLiveContentView "))
            {
                // Found by reflection on ViewPluginBase; when the property exists it is set to 1
                // and isSupportFocusLine is turned on. That flag lifts the bar by one unit and
                // makes Create and Update call UpdateSize.
                var focusLine = typeof(ViewPluginBase).GetProperty("FocusLine");
                if (focusLine != null)
                {
                    isSupportFocusLine = true;
                    focusLine.SetValue(this, 1);
                }

                // A null UI JSON ends Create before any child view is built, so itemBox and
                // progressBarWide stay null.
                var uiJson = JsonMapper.ToObject(entity?.CurrentElement?.UIJson);
                if (uiJson == null)
                {
                    FSLogger.ErrorC("[CBHome] uiJson is null");
                    return;
                }
                // Writes both resolved paths into the fields; UpdateDummyResource later loads
                // focusedIcon.
                ResourceManager.GetInstance().GetLocalPath(entity, uiJson["focused_icon"]?.ToString(), uiJson["unfocused_icon"]?.ToString(), out focusedIcon, out unfocusedIcon);

                // Get bitmap size
                int w, h;
                // Width follows the focused icon's ratio at the fixed height. For example, a
                // 1920x1080 icon gives round(1920*36/1080) = 64, and a 400x300 icon gives 48. A
                // zero dimension keeps 64x36.
                SizeManager.GetInstance().GetImageSize(focusedIcon, out w, out h);
                if (w != 0 && h != 0)
                {
                    // bitmap ratio
                    itemBoxWidth = (int)Math.Round((double)w * itemBoxHeight / h);
                    unfocusedSize = new UnitSize(itemBoxWidth, itemBoxHeight);
                }

                myView.UnitSize = new UnitSize(itemBoxWidth, itemBoxHeight);

                // The null checks build the views and subscribe ResourceReady only once, even if
                // Create runs again.
                if (itemBox == null)
                {
                    itemBox = new ImageBox();
                    itemBox.Name = "liveItemView";
                    itemBox.UnitSize = new UnitSize(itemBoxWidth, itemBoxHeight);
                    itemBox.Focusable = false;
                    itemBox.ResourceReady += OnResourceReady;
                }

                if (progressBarWide == null)
                {
                    progressBarWide = new ProgressBarWide("C_ProgressBarWide_01");
                    // One unit narrower than the box and one unit tall, anchored at the bottom
                    // centre of itemBox.
                    progressBarWide.UnitSizeWidth = itemBoxWidth - 1;
                    progressBarWide.UnitSizeHeight = 1;
                    progressBarWide.PositionUsesPivotPoint = true;
                    progressBarWide.PivotPoint = PivotPoint.BottomCenter;
                    progressBarWide.ParentOrigin = ParentOrigin.BottomCenter;

                    if (isSupportFocusLine)
                        progressBarWide.UnitPositionY -= 1;

                    // The 0–100 range matches the percentage that CalProgramProgress returns.
                    progressBarWide.MaxValue = 100;
                    progressBarWide.MinValue = 0;

                    // Starts hidden; OnFocused shows it.
                    progressBarWide.Hide();
                    itemBox.Add(progressBarWide);                    
                }
                myView.Add(itemBox);

                FSLogger.InfoC("[CBHome] isSupportFocusLine = %s1", default, default, default, default, default,
                    isSupportFocusLine ? "TRUE" : "FALSE");
                if (this.isSupportFocusLine)
                {
                    // May swap the landscape creation size for the portrait size.
                    UpdateSize();
                }

                UpdateView(entity);
            }
        }
        /// <summary>
        /// A dummy state clears the image. Otherwise the image reloads from focusedIcon, the path
        /// last resolved by Create or UpdateView; the unfocused icon is never loaded here.
        /// </summary>
        public override void UpdateDummyResource(bool isDummy)
        {
            FSLogger.InfoC("[CBHome] isDummy = %s1", default, default, default, default, default, isDummy ? "TRUE" : "FALSE");
            if (isDummy)
            {
                if (itemBox.ResourceUrl != null)
                {
                    itemBox.ResourceUrl = null;
                }
            }
            else
            {
                itemBox.ResourceUrl = focusedIcon;
                FSLogger.InfoC("[CBHome] itemBox.ResourceUrl = %s1", default, default, default, default, default, itemBox.ResourceUrl);
            }
        }
        /// <summary>
        /// The base is updated first, then the size, so UpdateView works on the current
        /// PortraitMode.
        /// </summary>
        public override void Update(Entity entity)
        {
            FSLogger.InfoC("[CBHome] Update %s1 - %s2", default, default, default, default, default, ClassID, InstanceID);

            base.Update(entity);

            if (isSupportFocusLine)
            {
                UpdateSize();
            }

            UpdateView(entity);
        }

        /// <summary>
        /// Chooses the portrait or landscape size from base.PortraitMode and keeps the bar one unit
        /// narrower, e.g. 38 gives 37. Exceptions are logged and not rethrown.
        /// </summary>
        private void UpdateSize()
        {
            try
            {
                if (itemBox != null)
                {
                    itemBox.UnitSize = base.PortraitMode ?  portrait_unfocusedSize: unfocusedSize;
                }

                if (progressBarWide != null)
                {
                    progressBarWide.UnitSizeWidth = base.PortraitMode ? portrait_ItemBox_Width - 1 : itemBoxWidth - 1;
                }
                FSLogger.ErrorC("[CBHome] progressBarWide.UnitSizeWidth = %s1", default, default, default, default, default, progressBarWide?.UnitSizeWidth.ToString());
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[CBHome] %s1", default, default, default, default, default, e.Message);
            }
        }

        public override void Destroy()
        {
            FSLogger.InfoC("[CBHome] Destroy %s1 - %s2", default, default, default, default, default, ClassID, InstanceID);

            using (new CheckTime("Destroy ContinueWatchingView"))
            {
                // The children are released inside the callback given to Send. The bar goes first
                // because it is a child of itemBox, and ResourceReady is unsubscribed before
                // itemBox is disposed. base.Destroy runs after Send returns.
                FSEventManager.Send(delegate (FSEventManager.Object o)
                {
                    if (progressBarWide != null)
                    {
                        progressBarWide.Hide();
                        progressBarWide.Unparent();
                        progressBarWide.Dispose();
                        progressBarWide = null;
                    }

                    if (itemBox != null)
                    {
                        itemBox.Hide();
                        itemBox.ResourceReady -= OnResourceReady;
                        itemBox.Unparent();
                        itemBox.Dispose();
                        itemBox = null;
                    }

                    if (tileOverlay != null)
                    {
                        tileOverlay.Hide();
                        tileOverlay.Unparent();
                        tileOverlay.Dispose();
                        tileOverlay = null;
                    }
                });

                base.Destroy();
            }
        }

        /// <summary>
        /// Returns the static description text.
        /// </summary>
        public override string Doxygen()
        {
            return DOXYGEN;
        }

        /**
         * This function is called when a ViewPlugin or all the parent ViewPlugins is hide.
         * You must implement this function to make ViewPlugin not show.
         *
         * ViewPluginBase provides member variable 'myView' of FluxView class.
         * If myView is a visible state, This ViewPlugin is visible even if you do not control drawing of ViewPlugin.
         */
        public override void Hide()
        {
            // Only logs; no child view is changed.
            FSLogger.InfoC("[CBHome] Hide %s1 - %s2", default, default, default, default, default, ClassID, InstanceID);
        }

        public override void Show()
        {
            FSLogger.InfoC("[CBHome] Show %s1 - %s2", default, default, default, default, default, ClassID, InstanceID);
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.InfoC("[CBHome] OnFocused %s1 - %s2", default, default, default, default, default, ClassID, InstanceID);
            base.OnFocused(notifyEvent);
            // On focus the bar value is taken from progressData, which UpdateProgress refreshes,
            // rather than from the value UpdateView wrote. A Create that returned early without UI
            // data built no bar.
            if (progressBarWide != null)
            {
                progressBarWide.CurrentValue = progressData.GetProgress();
                progressBarWide.UpdateLayout();
            }

            // The bar is shown on every focus, whether or not the extension carried progress data.
            progressBarWide?.Show();
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.InfoC("[CBHome] OnUnfocused %s1 - %s2", default, default, default, default, default, ClassID, InstanceID);
            base.OnUnfocused(selected, notifyEvent);
            progressBarWide?.Hide();
        }

        /// <summary>
        /// Returns itemBox's current size, which is either the creation size or the size last set
        /// by UpdateSize.
        /// </summary>
        public override UnitSize UnfocusedUnitSize()
        {
            return itemBox.UnitSize;
        }

        /// <summary>
        /// Resolves the icons again and keeps only the focused path, which updates the field for
        /// UpdateDummyResource. The bar value is recomputed only when the extension has both time
        /// keys. If the extension is absent, the ContainsKey call throws and the catch logs it;
        /// itemBox.UpdateLayout still runs either way.
        /// </summary>
        private void UpdateView(Entity entity)
        {
            FSLogger.InfoC("[CBHome] UpdateView %s1 - %s2", default, default, default, default, default, ClassID, InstanceID);

            using (new CheckTime("UpdateView VPCBLiveContentView"))
            {
                var uiJson = JsonMapper.ToObject(entity?.CurrentElement?.UIJson);
                if (uiJson == null)
                {
                    FSLogger.ErrorC("[CBHome] uiJson is null");
                    return;
                }

                string unfocusedIconPath;
                ResourceManager.GetInstance().GetLocalPath(entity, uiJson["focused_icon"]?.ToString(), uiJson["unfocused_icon"]?.ToString(), out focusedIcon, out unfocusedIconPath);
                itemBox.ResourceUrl = focusedIcon;

                try
                {
                    var extension = uiJson["extension"]?.ToObject<VPCBLiveContentViewExtension>();
                    if (uiJson["extension"].ContainsKey("progress_start_time") &&
                        uiJson["extension"].ContainsKey("progress_end_time"))
                    {
                        // Stores the typed extension in progressData for OnFocused, before the raw
                        // times are parsed below.
                        UpdateProgress(extension);
                        // NumberStyles.Any with the invariant culture accepts signs, separators
                        // and whitespace; a failed parse leaves the field at 0.
                        UInt64.TryParse(uiJson["extension"]["progress_start_time"]?.ToString(), global::System.Globalization.NumberStyles.Any, global::System.Globalization.CultureInfo.InvariantCulture, out displayFrom);
                        UInt64.TryParse(uiJson["extension"]["progress_end_time"]?.ToString(), global::System.Globalization.NumberStyles.Any, global::System.Globalization.CultureInfo.InvariantCulture, out displayUntil);

                        FSLogger.InfoC("[CBHome] display from(%f1) - until(%f2).", default, default, default, default, default, default, default, default, default, default, displayFrom, displayUntil);

                        if (displayFrom > 0 && displayUntil > 0)
                        {
                            //get current time seconds
                            int currentTime = (int)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds);
                            // currentTime is computed only for this log line; CalProgramProgress
                            // reads the clock itself.
                            FSLogger.InfoC("[CBHome] currentTime = %d1", currentTime);

                            //Calaute progress
                            int progress = CalProgramProgress(displayFrom, displayUntil);
                            // Out-of-range results such as -1, before the start or after the end,
                            // leave the previous bar value in place.
                            if (progress >= 0 && progress <= 100)
                            {
                                progressBarWide.CurrentValue = progress;
                            }

                            FSLogger.InfoC("[CBHome] progress = %d1", progress);
                            progressBarWide.UpdateLayout();
                        }
                    }
                }
                catch (Exception)
                {
                    FSLogger.ErrorC("Progress bar start/end time error");
                }

                itemBox.UpdateLayout();
            }
        }

        /// <summary>
        /// The flag is true only when is_progress is exactly "1" and both times are non-empty. The
        /// raw time strings are passed on even when the flag is false.
        /// </summary>
        protected void UpdateProgress(VPCBLiveContentViewExtension extension)
        {
            var flag = (extension?.is_progress == "1"
                && !string.IsNullOrEmpty(extension?.progress_start_time)
                && !string.IsNullOrEmpty(extension?.progress_end_time));

            this.progressData.UpdateData(flag, extension?.progress_start_time, extension?.progress_end_time);
        }

        /// <summary>
        /// Convert epoch seconds to local time
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        private DateTime ConvertLocalTime(string time)
        {
            // The epoch base has DateTimeKind.Unspecified, which ToLocalTime treats as UTC. For
            // example, "3600" becomes 01:00 UTC shown in local time. On a parse failure the
            // unconverted epoch base is returned.
            DateTime startTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            DateTime localDataTime;
            try
            {
                localDataTime = startTime.AddSeconds(long.Parse(time, global::System.Globalization.CultureInfo.InvariantCulture));
                localDataTime = localDataTime.ToLocalTime();
            }
            catch (Exception e)
            {
                FSLogger.InfoC("[CBHome] ConvertLocalTime error = %s1", default, default, default, default, default, e.StackTrace);
                return startTime;
            }
            return localDataTime;
        }

        /// <summary>
        /// Calaute the program progress
        /// </summary>
        /// <param name="programStartTimeLong"></param>
        /// <param name="programEndTimeLong"></param>
        /// <returns></returns>
        private int CalProgramProgress(UInt64 programStartTimeLong, UInt64 programEndTimeLong)
        {
            // Both values are turned into strings because ConvertLocalTime parses text.
            string programStartTime = programStartTimeLong.ToString();
            string programEndTime = programEndTimeLong.ToString();  // for display

            FSLogger.InfoC("[CBHome] programStartTimeLong = %s1, programEndTimeLong = %s2", default, default, default, default, default, programStartTime, programEndTime);
            DateTime localStart = ConvertLocalTime(programStartTime);
            DateTime localEnd = ConvertLocalTime(programEndTime);

            // Both sides of each subtraction are local times, so the UTC offset cancels out of
            // elapsed time and duration.
            TimeSpan nowTime = DateTime.UtcNow.ToLocalTime() - localStart;
            TimeSpan duration = localEnd - localStart;

            long progress = -1;
            // If duration < 0 => current > programEnd -> programEnd -> programStart == 0 , programEnd - start == 0
            // -> dividing by ZERO!! => unhandled exception (Invalid Signal)  
            if (nowTime.TotalSeconds >= 0 && duration.TotalSeconds > 0)
            {
                // Convert.ToInt64 rounds the seconds, and the integer division then truncates.
                // Example: start 1000, end 4600, now 1900 gives 900 s elapsed of 3600 s, so
                // 900*100/3600 = 25.
                progress = Convert.ToInt64(nowTime.TotalSeconds) * 100 / Convert.ToInt64(duration.TotalSeconds);
            }

            // tile out of date, next time will update progress bar
            if (progress > 100)
            {
                // Above 100 means the program has ended; -1 tells UpdateView to keep the old
                // value.
                return -1;
            }
            // The result stays -1 when the current time is before the start or when the duration
            // is not positive.
            return (int)progress;
        }

        /// <summary>
        /// When the image fails to load, it is swapped for a default thumbnail from
        /// CBResourceUtil.HomeIconResourceDictionary, scaled to fill while keeping its aspect
        /// ratio.
        /// </summary>
        private void OnResourceReady(object sender, EventArgs e)
        {
            var imgBox = sender as ImageBox;
            if (imgBox != null)
            {
                FSLogger.InfoC("[CBHome] loading status type = %s1", default, default, default, default, default, FSLogger.GetEnumName(imgBox.LoadingStatus));
                if (imgBox.LoadingStatus == ImageBox.LoadingStatusTypes.Failed)
                {
                    FSLogger.InfoC("[CBHome] Loading the imageURL failed");
                    imgBox.ResourceUrl = CBResourceUtil.HomeIconResourceDictionary["home_i_icon_content_thumbnail_default_16-9"];
                    imgBox.ScaleType = ImageBox.ScaleTypes.ScaleToFillMaintainAspectRatio;
                    imgBox.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Logs the tile's size after the base selection handling has run.
        /// </summary>
        public override void OnSelected()
        {
            base.OnSelected();

            FSLogger.InfoC("[CBHome] The VPCBLiveContentView was selected, OnSelected %s1-%s2, Height(%d1), Width(%d2)",
             MyFluxView.UnitSize.Height, MyFluxView.UnitSize.Width, default, default, default, ClassID, InstanceID);
        }
    }
}
