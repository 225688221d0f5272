using System;
using System.Globalization;
using System.Reflection;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using ContentsBrowser.Common;
using Tizen.TV.Service.CoBA.Common;

using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;


namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// This class is used for showing ContinueWatching picture in Home UI.
    /// </summary>
    internal class VPCBContinueWatching : ViewPluginBase
    {
        /// <summary>
        /// The UI components of the tile.
        /// </summary>
        private ImageBox itemBox;
        private TextBox tileOverlay;
        private ProgressBarWide progressBarWide;
        /// <summary>
        /// Show if the ViewPlugin has overload the attribute 'FocusLine'
        /// </summary>
        private bool isSupportFocusLine = false;

        /// <summary>
        /// This values is video duration and current playback time (int,second)
        /// </summary>
        private uint displayCurrent;
        private uint displayAll;

        /// <summary>
        ///  This class id.
        /// </summary>
        public static readonly string CLASS_ID = "VPCBContinueWatching";
        /// <summary>
        ///  This class's explanation.
        /// </summary>
        public static readonly string DOXYGEN = "This ViewPlugin is used to display ContinueWatching short cut tile in Contents Browser.";

        /// <summary>
        ///  The size of the whole VP.
        /// </summary>
        private static int itemBoxHeight = 36;
        /// <summary>
        /// This field is static and Create overwrites it with the width derived from the thumbnail,
        /// so every tile of this class shares the last computed width. unfocusedSize is built once
        /// from the initial 64 and does not follow that change.
        /// </summary>
        private static int itemBoxWidth = 64;
        private static readonly UnitSize unfocusedSize = new UnitSize(itemBoxWidth, itemBoxHeight);
		
        private static readonly int portrait_ItemBox_Width = 38;
        private static readonly int portrait_ItemBox_Height = 21;
        private static readonly UnitSize portrait_unfocusedSize = new UnitSize(portrait_ItemBox_Width, portrait_ItemBox_Height);
        
        /// <summary>
        /// Resource path
        /// </summary>
        private string focusedIcon = "";
        private string unfocusedIcon = "";

        /// <summary>
        /// class constructor.
        /// </summary>
        /// <param name="parent">ViewPluginBase</param>
        /// <param name="classId">current class id</param>
        /// <param name="instanceId">instanceId</param>
        public VPCBContinueWatching(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
        }

        /// <summary>
        ///  Get a new object of this class.
        /// </summary>
        /// <param name="parent"> the parent ViewPlugin </param>
        /// <param name="instanceId"> the index of object in this class </param>
        /// <returns> new object of this class </returns>
        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.Info("[CBHome] Alloc " + instanceId + " - " + CLASS_ID);
            return new VPCBContinueWatching(parent, CLASS_ID, instanceId);
        }

        /// <summary>
        ///  This VP is created.
        /// </summary>
        /// <param name="myView"> the FluxView generate by this VP </param>
        /// <param name="entity"> the Enitty of this view </param>
        /// <returns> void </returns>
        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.Info("[CBHome] Create " + ClassID + " - " + InstanceID);
            base.Create(myView, entity);
			using (new CheckTime("Create ContinueWatching ContentView"))
            {
                //if ViewPluginBase has the attribute ' FocusLine '
                PropertyInfo pi = typeof(ViewPluginBase).GetProperty("FocusLine");
                if (pi != null)
                {
                    isSupportFocusLine = true;
                    pi.SetValue(this, 1);
                }

                //parserJson
                var uiJson = JsonMapper.ToObject(entity?.CurrentElement?.UIJson);

                if (uiJson == null)
                {
                    FSLogger.Error("[CBHome] uiJson is null");
                    return;
                }

                ResourceManager.GetInstance().GetLocalPath(entity, uiJson["focused_icon"]?.ToString(), uiJson["unfocused_icon"]?.ToString(), out focusedIcon, out unfocusedIcon);

                int width, height;
                SizeManager.GetInstance().GetImageSize(focusedIcon, out width, out height);
                if (height != 0 && width != 0)
                {
                    // Keeps the thumbnail's aspect ratio at a fixed height of 36 units, for
                    // example a 1280x720 image gives round(1280 * 36 / 720) = 64. A zero width or
                    // height leaves the previous width in place, which avoids dividing by zero.
                    itemBoxWidth = (int)Math.Round(((double)width * itemBoxHeight / height));
                }
                myView.UnitSize = new UnitSize(itemBoxWidth, itemBoxHeight);

                if (itemBox == null)
                {
                    itemBox = new ImageBox();
                    itemBox.Name = "CWItemView";
                    itemBox.Focusable = false;
                    itemBox.UnitSize = new UnitSize(itemBoxWidth, itemBoxHeight);
                    itemBox.ResourceReady += OnResourceReady;
                }

                if (progressBarWide == null)
                {
                    progressBarWide = new ProgressBarWide("C_ProgressBarWide_01");
                    progressBarWide.UnitSizeHeight = 1;
                    // One unit narrower than the thumbnail, so the bar sits inside the tile's
                    // edges.
                    progressBarWide.UnitSizeWidth = itemBoxWidth - 1;
                    progressBarWide.PositionUsesPivotPoint = true;
                    progressBarWide.ParentOrigin = ParentOrigin.BottomCenter;
                    progressBarWide.PivotPoint = PivotPoint.BottomCenter;
                    if (isSupportFocusLine)
                    {
                        // Lifts the bar one unit so it is not drawn under the focus line at the
                        // bottom edge.
                        progressBarWide.UnitPositionY = progressBarWide.UnitPositionY - 1;
                    }

                    progressBarWide.MaxValue = 100;
                    progressBarWide.MinValue = 0;
                    // The bar starts hidden and is only shown while the tile has focus, see
                    // OnFocused and OnUnfocused.
                    progressBarWide.Hide();

                    itemBox.Add(progressBarWide);
                }

                myView.Add(itemBox);

                if (isSupportFocusLine)
                {
                    UpdateSize();
                }

                // UpdateView needs itemBox to exist, so it must run after the components are
                // created above.
                UpdateView(entity);
            }
        }

        /// <summary>
        ///  This VP is destroyed.
        /// </summary>
        /// <returns> void </returns>
        public override void Destroy()
        {
            FSLogger.Info("[CBHome] Destroy " + ClassID + " - " + InstanceID);
			using (new CheckTime("Destroy ContinueWatchingView"))
            {
                // The teardown is queued on the event manager at low priority instead of running
                // inline. The fields are nulled inside the callback, so any code that runs before
                // it still sees the components.
                FSEventManager.Send(new FSEventManager.FunctionCallback<FSEventManager.Object>((o) =>
                {
                    if (progressBarWide != null)
                    {
                        progressBarWide.Hide();
                        progressBarWide.Unparent();
                        progressBarWide.Dispose();
                        progressBarWide = null;
                    }

                    if (tileOverlay != null)
                    {
                        tileOverlay.Hide();
                        tileOverlay.Unparent();
                        tileOverlay.Dispose();
                        tileOverlay = null;
                    }

                    if (itemBox != null)
                    {
                        itemBox.Hide();
                        itemBox.ResourceReady -= OnResourceReady;
                        itemBox.Unparent();
                        itemBox.Dispose();
                        itemBox = null;
                    }
                }), null, FSEventManager.Priority.Low);

                base.Destroy();
            }

        }

        /// <summary>
        ///  When it is necessary to update this VP, this function will be called.
        /// </summary>
        /// <param name="entity"> The new entity </param>
        /// <returns> void </returns>
        public override void Update(Entity entity)
        {
            FSLogger.Info("[CBHome] Update " + ClassID + " - " + InstanceID);
            base.Update(entity);

            if (isSupportFocusLine)
            {
                UpdateSize();
            }
            UpdateView(entity);
        }


        /// <summary>
        /// This function is used to resize the current VP when reset attribute 'FocusLine'
        /// </summary>
        private void UpdateSize()
        {
            try
            {
                if (itemBox != null)
                {
                    // Portrait mode uses the fixed 38x21 size. Otherwise the static 64x36 size is
                    // used, not the width derived from the image.
                    itemBox.UnitSize = PortraitMode ? portrait_unfocusedSize : unfocusedSize;
                }

                if (progressBarWide != null)
                {
                    progressBarWide.UnitSizeWidth = PortraitMode ? portrait_ItemBox_Width - 1 : itemBoxWidth - 1;
                }
            }
            catch(Exception e)
            {
                FSLogger.Error("[CBHome] Exception: " + e.Message);
            }
        }

        /// <summary>
        ///  This function is used to update resource.
        /// </summary>
        /// <param name="isDummy"> Whether it is a dummy view </param>
        /// <returns> void </returns>
        public override void UpdateDummyResource(bool isDummy)
        {
            if (isDummy)
            {
                // itemBox is assumed non-null here, so this must only be called after Create has
                // built it.
                if (itemBox.ResourceUrl != null)
                {
                    itemBox.ResourceUrl = null;
                }
            }
            else
            {
                itemBox.ResourceUrl = focusedIcon;
            }
        }

        /// <summary>
        ///  When the UI is hidden, this function will be called.
        /// </summary>
        public override void Hide()
        {
            FSLogger.Info("[CBHome] Hide " + ClassID + " - " + InstanceID);
        }

        /// <summary>
        ///  When the UI switch from unavailable to available, this function will be called.
        /// </summary>
        public override void Show()
        {
            FSLogger.Info("[CBHome] Show " + ClassID + " - " + InstanceID);
        }

        /// <summary>
        ///  This function is used to define doxygen comments to ViewPluign itself.
        /// </summary>
        /// <returns> Doxygen comment </returns>
        public override string Doxygen()
        {
            return DOXYGEN;
        }

        /// <summary>
        ///  This function is used to obtain the size of this VP where it is not focused.
        /// </summary>
        /// <returns> the size of this VP where it is not focused </returns>
        public override UnitSize UnfocusedUnitSize()
        {
            // Throws if called before Create has built itemBox or after Destroy's callback has
            // cleared it.
            return itemBox.UnitSize;
        }

        /// <summary>
        ///  When this VP is focused, this function will be called.
        /// </summary>
        /// <param name="notifyEvent"></param>
        /// <returns> void </returns>
        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.Info("[CBHome] OnFocused " + ClassID + " - " + InstanceID);
            base.OnFocused(notifyEvent);
            progressBarWide?.Show();
        }

        /// <summary>
        ///  When this VP is unfocused, this function will be called.
        /// </summary>
        /// <param name="selected"> Whether it is unselected </param>
        /// <param name="notifyEvent"></param>
        /// <returns> void </returns>
        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.Info("[CBHome] OnUnfocused " + ClassID + " - " + InstanceID);
            base.OnUnfocused(selected, notifyEvent);
            progressBarWide?.Hide();

        }

        /// <summary>
        ///  This function is used to update the whole VP. (EXCEPT the size of VP, there is another function for updating it)
        /// </summary>
        /// <param name="entity"> The new Entity </param>
        /// <returns> void </returns>
        private void UpdateView(Entity entity)
        {
            FSLogger.Info("[CBHome] UpdateView " + ClassID + " - " + InstanceID);
			using (new CheckTime("UpdateView ContinueWatching ContentView"))
            {

                var uiJson = JsonMapper.ToObject(entity?.CurrentElement?.UIJson);
                if (uiJson == null)
                {
                    FSLogger.Error("[CBHome] uiJson is null");
                    return;
                }

                string _;
                // Only the focused icon is refreshed here; the unfocused path is discarded.
                ResourceManager.GetInstance().GetLocalPath(entity, uiJson["focused_icon"]?.ToString(), uiJson["unfocused_icon"]?.ToString(), out focusedIcon, out _);
                // Must be set before set resource to refresh display
                itemBox.ResourceUrl = focusedIcon;

                // A duration or playback value of zero or less keeps the previous stored value.
                // int.Parse throws if a key is missing or not a number, and the exception is not
                // caught here.
                displayAll = int.Parse(uiJson["extension"]["duration"]?.ToString(), CultureInfo.InvariantCulture) > 0 ?
                    uint.Parse(uiJson["extension"]["duration"]?.ToString(), CultureInfo.InvariantCulture) : displayAll;
                displayCurrent = int.Parse(uiJson["extension"]["playback"]?.ToString(), CultureInfo.InvariantCulture) > 0 ?
                    uint.Parse(uiJson["extension"]["playback"]?.ToString(), CultureInfo.InvariantCulture) : displayCurrent;

                // Integer percentage, truncated. For example 90 s played of 3600 s gives 2. If
                // displayAll is still 0, the division gives Infinity or NaN before the cast.
                uint progressPercent = (uint)((displayCurrent * 1.0 / displayAll) * 100);

                if (progressBarWide != null)
                {
                    // Zero progress is shown as 1 so that a sliver of the bar stays visible. A
                    // value above 100 leaves the previous CurrentValue unchanged.
                    if (progressPercent == 0)
                    {
                        progressBarWide.CurrentValue = 1;
                    }
                    else if (progressPercent <= 100 && progressPercent > 0)
                    {
                        progressBarWide.CurrentValue = (int)progressPercent;
                    }

                    FSLogger.Info("[CBHome] CurrentValue: " + progressBarWide.CurrentValue);
                    progressBarWide.UpdateLayout();
                }

                itemBox.UpdateLayout();
            }
        }

        /// <summary>
        /// event happens when resource is ready
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnResourceReady(object sender, EventArgs e)
        {
            ImageBox image = sender as ImageBox;
            if (image != null)
            {
                // LoadingStatus is cast to the ImageBox enum so the failure case can be compared
                // directly.
                ImageBox.LoadingStatusTypes loadingStatus = image.LoadingStatus;
                FSLogger.Info("[CBHome] loading status type = " + FSLogger.GetEnumName(loadingStatus));
                // On a failed load the default 16:9 thumbnail is shown stretched with Fill.
                // Setting ResourceUrl raises ResourceReady again for the new image.
                if (loadingStatus == ImageBox.LoadingStatusTypes.Fail)
                {
                    FSLogger.Error("[CBHome] Loading the imageURL failed");
                    image.ScaleType = ImageBox.ScaleTypes.Fill;
                    image.ResourceUrl = CBResourceUtil.HomeIconResourceDictionary["home_i_icon_content_thumbnail_default_16-9"];
                    image.UpdateLayout();
                }
            }
        }

        /// <summary>
        ///  When this VP is selected, this function will be called..
        /// </summary>
        /// <returns> void </returns>
        public override void OnSelected()
        {
            base.OnSelected();
            FSLogger.Info("[CBHome] VPContinueWatching OnSelected " + ClassID + "-" + InstanceID + ", Height(" + MyFluxView.UnitSize.Height + "), Width(" + MyFluxView.UnitSize.Width + ")");
        }
    }
}
