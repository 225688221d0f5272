/*
 * Shows a full-window page with a refrigerator's inner camera images. The constructor subscribes
 * to the view model's loaded-data stream, builds the root layout, puts it on the window's default
 * layer, focuses it, shows a spinner, finds the device and then posts a data request. When data
 * arrives on the given synchronization context, the spinner is removed and either three stacked
 * image rows with a status line or a no-thumbnail placeholder is built. The Back key returns focus
 * to the previously focused view, removes the root from the layer and disposes the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.Applications;
using RendaVan.Common;
using RendaVan.Event;
using ZenlaLix.Common;
using RendaVan.STViewModel;
using MimeVex.Utility;
using ZenlaLix.AppCoreData;
using System.Globalization;

namespace MimeVex.STPage
{
    internal class RefrigeratorInnerView
    {
        Layout layout;
        Layout firstInnerViewLayout;
        Layout secondInnerViewLayout;
        Layout thirdInnerViewLayout;
        Loading loading;
        ImageBox thumbnail;
        /// <summary>
        /// View that had focus when the page opened; focus goes back to it when Back is pressed.
        /// </summary>
        View focusBackToLastView;
        Device refrigerator;
        /// <summary>
        /// Holds the data-loaded subscription so that DestroyPage can end it and stop later
        /// callbacks from touching disposed views.
        /// </summary>
        readonly DisposeBag disposeBag = new DisposeBag();
        readonly TizenSynchronizationContext context;
        /// <summary>
        /// Raw door-open timestamp in yyyyMMddHHmmss form, set from the loaded info and read only
        /// by ParseDateTime.
        /// </summary>
        string doorOpenDateTime;

        public RefrigeratorInnerView(View currentFocusedView, string refrigeratorId, TizenSynchronizationContext context)
        {
            this.context = context;
            focusBackToLastView = currentFocusedView;
            // Subscribing before the request at the end of the constructor lets a reply emitted
            // right after the request reach the handler; UIInit must precede ShowLoading because
            // the spinner is added to the root layout.
            Bind();
            UIInit();
            ShowLoading();
            var viewModel = SmartThingsViewModel.GetInstance();
            // Flattens the nested device collections and takes the first device with a matching
            // id, or null if none matches; CreateInnerViewLayout later reads its StateText.
            refrigerator = viewModel.GetAllDevices().SelectMany(kv => kv.Value.SelectMany(c => c.Value)).FirstOrDefault(device => device.DeviceId.Equals(refrigeratorId));
            // The answer to this request arrives through RefrigeratorInnerViewDataLoaded, handled
            // in Bind.
            viewModel.RefrigeratorInnerViewDataRequested.OnNext(new Interaction<string>(refrigeratorId));
        }

        private void Bind()
        {
            Logger.Start();
            var viewModel = SmartThingsViewModel.GetInstance();
            /** commands **/
            disposeBag.Add(viewModel.RefrigeratorInnerViewDataLoaded.ObserveOn(context).Subscribe(innerViewInfo =>
            {
                // The spinner is removed before the null check, so a null result leaves an empty
                // page that only Back can close.
                HideLoading();
                Logger.Info($"innerViewInfo : {innerViewInfo}");
                if (innerViewInfo == null)
                    return;
                // Image paths present lead to the three-row layout; absent paths lead to the
                // placeholder thumbnail.
                if (innerViewInfo.InnerViewImages != null)
                {
                    Logger.Info($"Refrigerator({innerViewInfo.DeviceId}) inner view info : {innerViewInfo}");
                    doorOpenDateTime = innerViewInfo.CurrentDoorOpenDate;
                    CreateInnerViewLayout(innerViewInfo.InnerViewImages);
                }
                else
                {
                    Logger.Info("Refrigerator(" + innerViewInfo.DeviceId + ") innerview is null");
                    CreateThumbnailLayout();
                }

            }));
        }

        private void UIInit()
        {
            // Root covers the whole window in window units, stacking children vertically with a
            // gap of 1 and a top padding of 6.
            layout = new Layout(LayoutTypes.LinearVertical)
            {
                Name = "RefridgeratorInnerViewPage",
                UnitSize = new UnitSize(TVWindow.GetWindowUnitSize(Tizen.NUI.Window.Instance).Width, TVWindow.GetWindowUnitSize(Tizen.NUI.Window.Instance).Height),
                BackgroundImage = "usr/apps/com.quavilor.tv.theme-resource/shared/res/PRINCIPLE/FLUX/i_img_2020bg_tile.webp",
                Focusable = true,
                LayoutParam =
                {
                    Align = Aligns.Center,
                    ExpandWidthToUIArea = true,
                    ItemGap = 1,
                    Padding = new Padding
                    {
                        Top = 6
                    }
                }
            };
            layout.KeyEvent += OnKeyEvent;
            Tizen.NUI.Window.Instance.GetDefaultLayer().Add(layout);
            // The root is focusable and takes focus so that OnKeyEvent receives the remote's keys.
            FocusManager.Instance.SetCurrentFocusView(layout);
        }

        private void ShowLoading()
        {
            Logger.Info("Enable loading circle");
            loading = new Loading("C_Loading_01")
            {
                UnitSize = new UnitSize(16, 16),
            };
            layout.Add(loading);
            // The layout is updated before Show so the spinner is already positioned when it
            // appears.
            layout.UpdateLayout();
            loading.Show();
            loading.RaiseToTop();
        }

        private void HideLoading()
        {
            Logger.Info("Disable loading circle");
            // The null-conditional calls make a second call a no-op, and setting the field to null
            // lets DestroyPage skip the spinner afterwards.
            loading?.Hide();
            loading?.Unparent();
            loading?.Dispose();
            loading = null;
        }

        private bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            Logger.Start();
            // Only key-down is handled; key-up and other keys return false so they propagate.
            if (e.Key.State == Key.StateType.Down)
            {
                Logger.Info("KEY PRESSED - " + e.Key.KeyPressedName);
                switch (e.Key.KeyPressedName)
                {
                    case "XF86Back":
                        Logger.Info("Deactive! Close RefridgeratorInnerView Page");
                        // Focus is restored before the root leaves the layer, so focus does not
                        // stay on a removed view.
                        FocusManager.Instance.SetCurrentFocusView(focusBackToLastView);
                        Tizen.NUI.Window.Instance.GetDefaultLayer().Remove(layout);
                        DestroyPage();
                        return true;
                    default:
                        break;
                }
            }
            return false;
        }

        /// <summary>
        /// Uses entries 0, 1 and 2 of ImagePaths, one per row, and ignores any later entries.
        /// </summary>
        private void CreateInnerViewLayout(List<string> ImagePaths)
        {
            firstInnerViewLayout = CreateSubInnerViewLayout("firstInnerViewLayout");
            layout.Add(firstInnerViewLayout);
            var imageBox1 = CreateSubInnerImageBox(ImagePaths[0]);
            firstInnerViewLayout.Add(imageBox1);
            firstInnerViewLayout.UpdateLayout();

            secondInnerViewLayout = CreateSubInnerViewLayout("secondInnerViewLayout");
            layout.Add(secondInnerViewLayout);
            var imageBox2 = CreateSubInnerImageBox(ImagePaths[1]);
            secondInnerViewLayout.Add(imageBox2);
            secondInnerViewLayout.UpdateLayout();

            thirdInnerViewLayout = CreateSubInnerViewLayout("thirdInnerViewLayout");
            layout.Add(thirdInnerViewLayout);
            var imageBox3 = CreateSubInnerImageBox(ImagePaths[2]);
            thirdInnerViewLayout.Add(imageBox3);
            // Overlay that fills the third row, with its top padding of 30 pushing the status text
            // down over the image.
            var statusLayout = new Layout()
            {
                LayoutParam = new FluxLayoutParam
                {
                    HeightResizePolicy = ResizePolicyTypes.FillToParent,
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    Padding = new Padding()
                    { Top = 30 }
                },
            };
            var textbox = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = new UnitSize(69, 10),
                BackgroundColor = new Color(0f, 0f, 0f, 0.35f),
                PointSize = Constant.T24,
                TextWeight = "QuavilorOneUI_400",
                OverflowOption = 2,
                Text = "   " + refrigerator.StateText + " | " + ParseDateTime()
            };
            statusLayout.Add(textbox);
            statusLayout.UpdateLayout();
            thirdInnerViewLayout.Add(statusLayout);
            thirdInnerViewLayout.UpdateLayout();
            layout.UpdateLayout();
        }

        private void CreateThumbnailLayout()
        {
            thumbnail = new ImageBox
            {
                UnitSize = new UnitSize(30,30),
                ScaleType = ImageBox.ScaleTypes.Fit,
                BackgroundImage = GlobalImageResourceManager.GetImageResourcePath("st_card_camera_nothumbnail.svg"),
            };
            layout.Add(thumbnail);
            layout.UpdateLayout();
        }

        private Layout CreateSubInnerViewLayout(string Name)
        {
            return new Layout(LayoutTypes.LinearHorizontal)
            {
                Name = Name,
                UnitSize = new UnitSize(69, 40)
            };
        }

        private ImageBox CreateSubInnerImageBox(string imagePath)
        {
            var imageBox = new ImageBox()
            {
                HeightResizePolicy = ResizePolicyType.FillToParent,
                WidthResizePolicy = ResizePolicyType.FillToParent,
                ResourceUrl = imagePath
            };
            return imageBox;
        }

        private string ParseDateTime()
        {
            DateTime dt;
            string dateInfo = string.Empty;
            // Requires exactly fourteen digits (year, month, day, hour, minute, second); a null or
            // differently shaped string fails and yields an empty string. The null provider means
            // the current culture is used for both parsing and output, which is an abbreviated
            // weekday, full month, day and 12-hour time with AM/PM.
            if (DateTime.TryParseExact(doorOpenDateTime, "yyyyMMddHHmmss", null, System.Globalization.DateTimeStyles.None, out dt))
            {
                dateInfo = dt.ToString("ddd, MMMM dd, hh:mm tt");
                Logger.Info("date info = " + dateInfo);
            }
            return dateInfo;
        }

        /// <summary>
        /// Called from the Back key handler after the root is removed from the layer; it disposes
        /// the rows, spinner, thumbnail and root, then ends the subscription.
        /// </summary>
        public void DestroyPage()
        {
            Logger.Start();

            firstInnerViewLayout?.Dispose();
            firstInnerViewLayout = null;

            secondInnerViewLayout?.Dispose();
            secondInnerViewLayout = null;

            thirdInnerViewLayout?.Dispose();
            thirdInnerViewLayout = null;

            loading?.Dispose();
            loading = null;

            thumbnail?.Dispose();
            thumbnail = null;

            // The handler is detached before the root is disposed so that no key event reaches a
            // half-destroyed page.
            layout.KeyEvent -= OnKeyEvent;
            layout?.Dispose();
            layout = null;

            disposeBag.Dispose();
        }
    }
}
