/*
 * Builds and drives the header bar of the content screen: a titled header whose right-hand
 * component area holds a loading-spinner slot and a storage-usage progress bar. RenderView must
 * run first, because it creates the header inside the parent layout and registers
 * onUpdateDeviceMemory with the device provider. Device updates for the current USB mount path are
 * turned into used and free percentages and texts, which either fill an existing progress bar or
 * create one. The setCompSize flag records whether the component area has been sized and shown,
 * and each path that needs the area calls ShowComponentArea while the flag is false. The
 * partial-loading spinner is created and disposed in response to mediator events that the
 * constructor subscribes and DestroyView removes.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.MyContents
{
    public class MCHeadView : FluxView
    {
        public Header headerView;
        Layout componentArea;
        Layout loadingPos;
        Loading contentLoading;
        ProgressBarStack progressBar;
        /// <summary>
        /// Used-space percentage, 0 to 100, kept so that a progress bar created later starts at the
        /// last computed value.
        /// </summary>
        int prgBarCurrentValue;
        /// <summary>
        /// Formatted used size; it is stored together with freeText so renderDeviceMemory can fill
        /// a newly created bar.
        /// </summary>
        string usedText;
        string freeText;
        /// <summary>
        /// Spoken summary of storage use, rebuilt by calcDeviceMemory; it stays empty until the
        /// first calculation.
        /// </summary>
        public string memVoiceText = "";
        Layout parent = null;
        /// <summary>
        /// True once ShowComponentArea has sized and shown the component area. HideComponentArea
        /// and hideDeviceMemory clear it, so the next show applies the sizing again.
        /// </summary>
        bool setCompSize = false;

        /// <summary>
        /// parent must be set before RenderView, because createHeaderView pads it and adds to it
        /// without a null check.
        /// </summary>
        public MCHeadView(Layout parent = null) : base()
        {
            this.parent = parent;

            EventMediator.On("HidePartialLoading", hidePartialLoading);
            EventMediator.On("ShowPartialLoading", showPartialLoading);
        }

        public void RenderView()
        {
            MCLogger.E("HeadView RenderView");

            createHeaderView();

            // The same callback is passed as the first and third listener, so both kinds of
            // provider notification go through the mount-path filter in onUpdateDeviceMemory.
            MCDeviceProvider.GetInstance().RegisterListener(onUpdateDeviceMemory, null, onUpdateDeviceMemory);
        }

        /// <summary>
        /// The title argument is only logged; the header shows the device name from the launch
        /// parameters. The method does nothing until RenderView has created the header.
        /// </summary>
        public void SetHeaderTitle(string title)
        {
            MCLogger.E("Header view SetTitle [" + title + "]");

            if (null == headerView)
            {
                MCLogger.E(" null headview, return");
                return;
            }

            headerView.Text = MCLaunchParamters.GetInstance().DeviceName;
            Show();
        }


        private void createHeaderView()
        {
            headerView = new Header("C_Header_02");
            headerView.Name = "headerView";
            // Padding is applied to the parent rather than to the header, so the header sits
            // inside the parent's margins.
            parent.LayoutParam.Padding.Left = MCOSDDefines.COMPONENT_PADDING;
            parent.LayoutParam.Padding.Right = MCOSDDefines.COMPONENT_PADDING;
            headerView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UNIFORM_FILL;

            MCLogger.E("hide component area in the begging");

            // The header starts with the component area hidden and setCompSize false, so the first
            // memory or loading display goes through ShowComponentArea.
            HideComponentArea();

            headerView.UnitSizeHeight = MCOSDDefines.HEADER_HEIGHT;
            parent.Add(headerView);
        }

        private void HideComponentArea()
        {
            MCLogger.E("hide component area");
            if (headerView != null && headerView.ComponentArea != null)
                headerView.ComponentArea.Hide();
            setCompSize = false;
        }


        /// <summary>
        /// The sizing runs once per show cycle. If the header has no component area, the flag stays
        /// false and componentArea stays unset, which makes showDeviceMemory and hideDeviceMemory
        /// return early.
        /// </summary>
        private void ShowComponentArea()
        {
            MCLogger.E(string.Format("setCompSize = [{0}]", setCompSize));
            if (setCompSize)
            {
                return;
            }

            componentArea = headerView.ComponentArea;
            if (componentArea != null)
            {
                componentArea.Name = "componentArea";

                componentArea.LayoutParam.Align = Aligns.AlignRight;
                // The width fits the spinner slot (HEADER_COMPONENT_AREA_H wide), the 5-unit item
                // gap and the progress bar (HEADER_PROGRESSBAR_AREA_W wide), side by side.
                componentArea.UnitSizeWidth = MCOSDDefines.HEADER_COMPONENT_AREA_H + 5 + MCOSDDefines.HEADER_PROGRESSBAR_AREA_W;
                componentArea.LayoutParam.ItemGap = 5;

                headerView.ComponentArea.Show();

                componentArea.UpdateLayout();

                setCompSize = true;
            }
        }


        /// <summary>
        /// Does nothing until the area has been shown. It hides the whole component area, including
        /// any loading spinner, and clears setCompSize so that a later showDeviceMemory sizes it
        /// again.
        /// </summary>
        private void hideDeviceMemory()
        {
            MCLogger.E(string.Format("hideDeviceMemory setCompSize = [{0}]", setCompSize));
            if (componentArea == null || !setCompSize)
            {
                MCLogger.E("null component or not set header component");
                return;
            }
            // The width policy is pinned to FIXED while the bar's visibility changes and restored
            // to FILL_TO_PARENT afterwards; showDeviceMemory follows the same order.
            componentArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIXED;
            if (progressBar != null)
            {
                progressBar.Hide();
            }
            componentArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;

            MCLogger.E("hide component area ");
            componentArea.Hide();
            setCompSize = false;

            headerView.UpdateLayout();

            MCLogger.E("hideDeviceMemory hide progressBar");
        }
        private void showDeviceMemory()
        {
            MCLogger.E("");
            // componentArea is assigned only by ShowComponentArea, so memory cannot be shown
            // before the spinner slot or the progress bar has been created.
            if (componentArea == null)
            {
                MCLogger.E("null component area, return");
                return;
            }

            if (!setCompSize)
            {
                MCLogger.E(" to set component area");
                ShowComponentArea();
            }


            componentArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIXED;
            if (progressBar != null)
            {
                progressBar.Show();
            }
            componentArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;

            MCCommonFunction.UpdateLayout(headerView);
            MCLogger.E("show progressBar end");
        }

        /// <summary>
        /// Called from calcDeviceMemory on the first calculation, after prgBarCurrentValue,
        /// usedText and freeText are set, so the new bar starts with those values. The spinner slot
        /// is created first so that it comes before the bar in the component area. The bar is added
        /// hidden, and showDeviceMemory reveals it.
        /// </summary>
        private void renderDeviceMemory()
        {
            if (loadingPos == null)
            {
                createContentLoadingPos();
            }
            MCLogger.E("renderDeviceMemory");

            progressBar = new ProgressBarStack("C_ProgressBarStack_01");
            progressBar.UnitSize = new UnitSize(MCOSDDefines.HEADER_PROGRESSBAR_AREA_W, MCOSDDefines.HEADER_COMPONENT_AREA_H);
            progressBar.UnitSizeHeight = MCOSDDefines.HEADER_COMPONENT_AREA_H;
            progressBar.CellVerticalAlignment = VerticalAlignmentType.Center;
            progressBar.CellHorizontalAlignment = HorizontalAlignmentType.Right;

            progressBar.MinValue = 0;
            progressBar.MaxValue = 100;
            progressBar.CurrentValue = prgBarCurrentValue;

            progressBar.CurrentValue1Text = TextResources.TextResources.Resources.COM_SID_USED;
            progressBar.TotalValue1Text = TextResources.TextResources.Resources.COM_TV_SID_AVAILABLE_UPPER;

            progressBar.CurrentValue2Text = usedText;
            progressBar.TotalValue2Text = freeText;

            if (!setCompSize)
            {
                MCLogger.E(" before add prgbar, to set component area");
                ShowComponentArea();
            }
            headerView?.ComponentArea?.Add(progressBar);
            progressBar.Hide();
        }

        /// <summary>
        /// The argument is cast directly, so a non-null object of another type throws. Updates for
        /// other mount paths, and updates for non-USB devices, are ignored.
        /// </summary>
        private void onUpdateDeviceMemory(object o)
        {
            MCLogger.E("");
            MCDeviceModel dvcInfo = (MCDeviceModel)o;
            if (dvcInfo != null)
            {
                string mountPath = dvcInfo.MountPath;
                MCLogger.E(string.Format(" mountPath = [{0}] & availableSize = [{1}] & totalSize = [{2}]", mountPath, dvcInfo.AvailableSize, dvcInfo.TotalSize));
            }
            else
            {
                MCLogger.E(" dvcInfo is null");
                return;
            }
            string currentMountPath = dvcInfo.MountPath;
            string path = MCLaunchParamters.GetInstance().MountPath;
            if (currentMountPath != path)
            {
                MCLogger.E(" mountPath is not current device");
            }
            else
            {
                if (MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType))
                {
                    MCLogger.E("to update device memory and show it");
                    // During first launch the display is deferred, and IsFirstShowMemory records
                    // that an update was skipped.
                    if (MCGlobal.GetInstance().IsFirstLaunch)
                    {
                        MCLogger.E(" show later for performance!");
                        MCGlobal.GetInstance().IsFirstShowMemory = true;
                        return;
                    }
                    // The first task only logs. The continuation runs on the UI task scheduler, so
                    // the calculation, which may create or change views, and the show both happen
                    // on the UI thread.
                    Task.Factory.StartNew(() =>
                    {
                        MCLogger.E("update device memory.");
                    }).ContinueWith(task =>
                    {
                        calcDeviceMemory(dvcInfo.AvailableSize, dvcInfo.TotalSize);
                        showDeviceMemory();
                    }, UITaskSchedulerService.Instance.GetUITaskScheduler());
                }
            }
        }

        /// <summary>
        /// Both percentages are truncated to two decimals and then to whole numbers, so their sum
        /// can be below 100. Example: available 333 of total 1000 gives 0.333 × 10000 = 3330, then
        /// /100 = 33.3, which floors to 33 free; used 667 gives 6670, then 66.7, which floors to 66
        /// used. totalSize must be positive for the percentages to be meaningful.
        /// </summary>
        void calcDeviceMemory(long availableSize, long totalSize)
        {

            double result = ((double)availableSize / ((double)(totalSize))) * 10000;
            MCLogger.E(string.Format("percentValue = [{0}]", result));
            result = Math.Floor(result);
            MCLogger.E(string.Format("after remove decimals percentValue = [{0}]", result));
            result = result / 100;
            result = Math.Floor(result);
            MCLogger.E(string.Format("after remove decimals percentValue = [{0}]", result));
            uint freeSpacePecent = (uint)result;
            MCLogger.E(string.Format("freeSpacePecent = [{0}]", freeSpacePecent));

            long usedSize = totalSize - availableSize;
            MCLogger.E(string.Format("usedSize = [{0}]", usedSize));
            // Used size calculation
            double size = (double)usedSize / ((double)(totalSize));
            MCLogger.E(string.Format("usedPercent = [{0}]", size));
            size = size * 10000;
            MCLogger.E(string.Format("usedPercent = [{0}]", size));
            size = Math.Floor(size);
            MCLogger.E(string.Format("after remove decimals usedPercent = [{0}]", size));
            size = size / 100;
            size = Math.Floor(size);
            MCLogger.E(string.Format("after remove decimals usedPercent = [{0}]", size));
            prgBarCurrentValue = (int)size;
            MCLogger.E(string.Format("prgBarCurrentValue = [{0}]", prgBarCurrentValue));

            // Sizes are multiplied by 1024 before formatting, for both the visible texts and the
            // spoken text.
            usedText = MCUtility.GetInstance().ConvertSizeToText(usedSize * 1024);
            MCLogger.E("[onUpdateDeviceMemory] usedText = " + usedText);
            freeText = MCUtility.GetInstance().ConvertSizeToText(availableSize * 1024) + "(" + freeSpacePecent.ToString() + "%)";
            MCLogger.E("[onUpdateDeviceMemory] freeText = " + freeText);
            // The first calculation creates the bar; later ones update it in place.
            if (progressBar != null)
            {
                progressBar.CurrentValue = prgBarCurrentValue;
                progressBar.TotalValue2Text = freeText;
                progressBar.CurrentValue2Text = usedText;
            }
            else
            {
                renderDeviceMemory();
            }

            // Update voice data
            memVoiceText = TextResources.TextResources.Resources.COM_SID_USED + " " + MCUtility.GetInstance().FormatSizeForTTS((usedSize * 1024).ToString()) + ", " +
                   TextResources.TextResources.Resources.COM_TV_SID_AVAILABLE_UPPER + " " + MCUtility.GetInstance().FormatSizeForTTS((availableSize * 1024).ToString()) + ", " +
                   TextResources.TextResources.Resources.COM_TV_SID_MIX_PERCENT?.Replace("{0}", freeSpacePecent.ToString());

            MCLogger.E("... memVoiceText = [" + memVoiceText + "]");
        }



        public void ShowView(ViewInfo viewInfo = null)
        {
            headerView.Show();

            Show();
        }
        /// <summary>
        /// Hides only the header component, not this view.
        /// </summary>
        public void HideView(ViewInfo viewInfo = null)
        {
            MCLogger.E("HideView!");
            headerView.Hide();
        }
        public void DestroyView(ViewInfo viewInfo = null)
        {
            MCLogger.E("DestroyView!");
            // The handlers are removed with the same method groups that the constructor passed to
            // On.
            EventMediator.Remove("HidePartialLoading", hidePartialLoading);
            EventMediator.Remove("ShowPartialLoading", showPartialLoading);

            MCUtility.GetInstance().ComponentDispose(contentLoading);
            MCUtility.GetInstance().ComponentDispose(loadingPos);
            MCUtility.GetInstance().ComponentDispose(progressBar);
            Dispose();
        }

        public void UpdateHeaderText()
        {
            MCLogger.E("update header text");
            if (null != headerView)
            {
                headerView.Text = MCLaunchParamters.GetInstance().DeviceName;
                MCLogger.E("update header text = [" + headerView.Text + "]");
                Show();
            }
        }

        /// <summary>
        /// Pull-based counterpart of onUpdateDeviceMemory. It looks up the current mount path
        /// itself, then calculates and shows on the calling thread, without switching to the UI
        /// scheduler. For non-USB devices it hides the bar, and during first launch it skips the
        /// update.
        /// </summary>
        public void UpdateDeviceMemoryInfor()
        {
            MCLogger.E("");
            if (MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType) == false)
            {
                MCLogger.E(" not USB device, to hide device mem");
                hideDeviceMemory();
                return;
            }
            MCLogger.E("usb device, Update ");
            if (MCGlobal.GetInstance().IsFirstLaunch)
            {
                MCLogger.E(" not update now for performance!");
                return;
            }
            string devicePath = MCLaunchParamters.GetInstance().MountPath;
            MCLogger.E("Update devicePath = [" + devicePath + "]");

            MCDeviceModel dvcInfo = MCDeviceProvider.GetInstance().GetDeviceModel(devicePath);
            if (dvcInfo != null)
            {
                MCLogger.E(string.Format(" availableSize = [{0}] & totalSize = [{1}]", dvcInfo.AvailableSize, dvcInfo.TotalSize));
                calcDeviceMemory(dvcInfo.AvailableSize, dvcInfo.TotalSize);
                showDeviceMemory();
            }
            else
            {
                MCLogger.E(" dvcInfo is null");
            }
        }

        /// <summary>
        /// Needs headerView and its component area, which are dereferenced here without a null
        /// check. The slot is HEADER_COMPONENT_AREA_H wide, matching the spinner's width.
        /// </summary>
        void createContentLoadingPos()
        {
            MCLogger.E("create content loading posotion");
            loadingPos = new Layout(LayoutTypes.LINEAR);
            headerView.ComponentArea.Add(loadingPos);
            headerView.ComponentArea.LayoutParam.Align = Aligns.AlignRight;
            loadingPos.Name = "loadingPos";
            loadingPos.UnitSize = new UnitSize(MCOSDDefines.HEADER_COMPONENT_AREA_H, 0);
            if (!setCompSize)
            {
                MCLogger.E("before add loadingPos,to set component area");
                ShowComponentArea();
            }
            headerView?.ComponentArea?.Add(loadingPos);
        }

        /// <summary>
        /// Requires loadingPos; showPartialLoading creates it first.
        /// </summary>
        void createPartialLoading()
        {
            MCLogger.E("createPartialLoading");
            contentLoading = new Loading("C_Loading_01");
            contentLoading.UnitSize = new UnitSize(MCOSDDefines.HEADER_COMPONENT_AREA_H, MCOSDDefines.HEADER_COMPONENT_AREA_H);
            loadingPos.Add(contentLoading);
        }

        /// <summary>
        /// Creates the slot and the spinner lazily, so after hidePartialLoading has disposed the
        /// spinner, a new one is built here.
        /// </summary>
        private void showPartialLoading(object o)
        {
            MCLogger.E("ShowPartialLoading");
            if (loadingPos == null)
            {
                createContentLoadingPos();
            }
            if (contentLoading == null)
            {
                createPartialLoading();
            }
            contentLoading.Show();
            MCCommonFunction.UpdateLayout(loadingPos);
        }

        private void hidePartialLoading(object o)
        {
            MCLogger.E("HidePartialLoading");
            if (contentLoading != null)
            {
                // The spinner is disposed, not hidden, and the field is cleared, so the next
                // showPartialLoading creates a new one.
                MCUtility.GetInstance().ComponentDispose(contentLoading);
                contentLoading = null;
            }
        }
    }
}
