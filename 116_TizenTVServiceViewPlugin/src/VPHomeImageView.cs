/*
 * Shows a home tile whose image switches between a focused and an unfocused picture, with an
 * optional lock badge and a high-contrast inner outline. Create sets the focus-line effect, builds
 * a filling image box and a hidden title text box, and then runs UpdateView. UpdateView resolves
 * both image paths through rmInstance and sizes the view from the unfocused image. It then sets
 * the title and, in order, applies the current image, the info tray and the inner line. The focus
 * callbacks reselect the image and recolor the outline. Destroy performs all teardown inside a
 * callback passed to FSEventManager.Send.
 */
using Newtonsoft.Json.Linq;
using System;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using System.Collections.Generic;

namespace Tizen.TV.Service.ViewPlugin
{
    class VPHomeImageView : VPFlexibleViewBase
    {
        /**
         * The Constant CLASS_ID.
         */
        public static readonly string CLASS_ID = "ImagePreview";
        public static readonly string DOXYGEN =
                "This ViewPlugin is used to display HomeImageTileBasic01 in Home.\n" +
                "@Required Item : focused_icon\n";

        protected ImageBox mainImageBox = null;

        private TextBox titleForVI = null;
        private InnerLine innerLine = null;

        private Layout infoTrayLayout = null;
        private InfoTray infoTray = null;
        /// <summary>
        /// Both fields are filled by rmInstance.GetLocalPath in UpdateView, and UpdateResource
        /// picks between them by focus.
        /// </summary>
        protected string focusedBGURL = null;
        protected string unfocusedBGURL = null;
        /// <summary>
        /// This list is created once and cleared on each update instead of being replaced. It is
        /// nulled only in Destroy.
        /// </summary>
        private List<string> infoTrayData = null;
        private bool isLock = false;

        /**
        * Instantiates a new image view.
        *
        * @param parent the parent
        */
        public VPHomeImageView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.DebugC("");
        }

        public override void Create(FluxView myView, Entity entity)
        {
            base.Create(myView, entity);

            using (new CheckTime("Create ImagePreview"))
            {
                FocusLine = FocusLineEffect.TRANSLUCENT_CURVE;

                mainImageBox = new ImageBox
                {
                    Name = "imagebox"
                };
                mainImageBox.PressedStateEnabled = true;
                mainImageBox.ScaleType = ImageBox.ScaleTypes.Fill;
                mainImageBox.SynchronousLoading = false;
                mainImageBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.RESIZEPOLICYTYPE_FILL;
                mainImageBox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.RESIZEPOLICYTYPE_FILL;
                mainImageBox.InputEnabler["Touch"] = false;
                mainImageBox.InputEnabler["Tap"] = false;
                mainImageBox.ThemeColor["PlaneColorInternal"].ColorChip = "CC_BG220";

                myView.Add(mainImageBox);
                // The title text box is hidden right away. From then on, only its Text is kept in
                // step with the entity's "title".
                titleForVI = new TextBox("C_TextBoxSingleLine_01");
                myView.Add(titleForVI);
                titleForVI.Hide();
                UpdateView(entity);
            }
        }


        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.DebugC("Alloc : %s1 %s2", instanceId, CLASS_ID);
            return new VPHomeImageView(parent, CLASS_ID, instanceId);
        }


        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.DebugC("OnFocused %s1 - %s2", ClassID, InstanceID);
            base.OnFocused(notifyEvent);
            // Focus always clears the selected state. On unfocus, the caller's selected flag is
            // passed through instead.
            mainImageBox.Selected = false;

            UpdateResource();
            UpdateInnerLine(true);
        }


        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.DebugC("OnUnfocused %s1 - %s2", ClassID, InstanceID);
            base.OnUnfocused(selected, notifyEvent);
            mainImageBox.Selected = selected;

            UpdateResource();
            UpdateInnerLine(false);
        }

        public override void Update(Entity entity)
        {
            base.Update(entity);
            UpdateView(entity);
        }

        private void UpdateView(Entity entity)
        {
            JObject uiJsonObject = JObject.Parse(entity?.CurrentElement?.UIJson);
            HomeExtension extension = uiJsonObject["extension"]?.ToObject<HomeExtension>();

            // The icon names from the JSON are turned into paths through the out parameters.
            // Either name may be null when its key is absent.
            rmInstance.GetLocalPath(entity,
                uiJsonObject["focused_icon"]?.ToString(),
                uiJsonObject["unfocused_icon"]?.ToString(),
                out focusedBGURL, out unfocusedBGURL);
            FSLogger.DebugC("focusedBGURL : %s1, unfocusedBGURL : %s2", focusedBGURL, unfocusedBGURL);


            // Image sizing depends only on the unfocused image, and it is skipped when that path
            // is blank.
            if (!String.IsNullOrWhiteSpace(unfocusedBGURL))
            {
                CalculateImageSize(unfocusedBGURL);
            }

            // The view and image box are resized only when viewSize differs from the current size,
            // so an update with the same size writes nothing.
            if (MyFluxView.UnitSize != viewSize)
            {
                MyFluxView.UnitSize = viewSize;
                mainImageBox.UnitSize = viewSize;
            }

            string title = uiJsonObject["title"]?.ToString();
            if (titleForVI.Text != title)
            {
                titleForVI.Text = title;
            }

            UpdateResource();
            UpdateInfoTray(extension);
            UpdateInnerLine(Focused);
        }

        internal override void UpdateResource()
        {
            // For a dummy tile, the image is cleared whatever the focus is. Otherwise the
            // unfocused path is shown while unfocused and the focused path while focused. Each
            // branch compares before assigning, so an unchanged URL is not set again.
            base.UpdateResource();
            if (isDummy)
            {
                if (mainImageBox.ResourceUrl != null)
                {
                    mainImageBox.ResourceUrl = null;
                }
            }
            else
            {
                if (!Focused)
                {
                    if (mainImageBox.ResourceUrl != unfocusedBGURL)
                    {
                        mainImageBox.ResourceUrl = unfocusedBGURL;
                    }
                }
                else
                {
                    if (mainImageBox.ResourceUrl != focusedBGURL)
                    {
                        mainImageBox.ResourceUrl = focusedBGURL;
                    }
                }
            }
        }

        private void UpdateInnerLine(bool focus)
        {
            // With high contrast on, the outline is created on demand and colored by the focus
            // flag passed in. With it off, any existing outline is disposed, so switching the
            // setting takes effect on the next focus change or update.
            if (SystemProperty.Instance.HighContrast)
            {
                CreateInnerLine();
                innerLine.ApplyStateColor(focus);
                innerLine.UpdateLayout();
            }
            else
            {
                EraseUtil.DisposeAndEraseComponent(ref innerLine);
            }
        }

        private void CreateInnerLine()
        {
            // The outline is built only once. It is a child of the image box, fills it, and is
            // raised to the top so it stays above the image. Its size is refreshed on every call.
            if (innerLine == null)
            {
                innerLine = new InnerLine
                {
                    Name = "innerLine"
                };
                innerLine.LayoutParam.WidthResizePolicy = ResizePolicyTypes.RESIZEPOLICYTYPE_FILL;
                innerLine.LayoutParam.HeightResizePolicy = ResizePolicyTypes.RESIZEPOLICYTYPE_FILL;
                innerLine.ApplyStateColor(Focused);
                mainImageBox.Add(innerLine);
                innerLine.UpdateLayout();
                innerLine.RaiseToTop();
            }
            innerLine.UnitSize = viewSize;
        }



        private void UpdateInfoTray(HomeExtension extension)
        {
            // The lock flag defaults to false when the extension or is_lock is absent.
            isLock = extension?.is_lock ?? false;
            FSLogger.DebugC("isLock %s1", isLock ? "TRUE" : "FALSE");
            if (infoTrayData == null)
            {
                infoTrayData = new List<string>();
            }
            infoTrayData.Clear();
            if (isLock)
            {
                infoTrayData.Add(VPGUIDef.CONTENT_TILE_LOCK);
            }

            // The lock icon is the only entry ever added. So, for example, is_lock true gives one
            // entry and creates or refreshes the tray, and a later update with is_lock false gives
            // zero entries and disposes it.
            if (infoTrayData.Count > 0)
            {
                CreateInfoTray();
                infoTray.ResourceUrlList = infoTrayData;
                infoTray.UpdateLayout();
                infoTrayLayout.UpdateLayout();
            }
            else
            {
                DisposeInfoTray();
            }
        }

        private void CreateInfoTray()
        {
            if (infoTrayLayout == null)
            {
                // The right-aligned holder layout and the tray are created together, once. The
                // tray has a fixed size of 3 by 6 units, and the layout is raised above the image
                // content. The layout is resized to viewSize on every call.
                infoTrayLayout = new Layout(LayoutTypes.LAYOUTTYPE_DUMMY)
                {
                    UnitSize = viewSize
                };

                infoTrayLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.RESIZEPOLICYTYPE_FILL;
                infoTrayLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.RESIZEPOLICYTYPE_FILL;
                infoTrayLayout.LayoutParam.Align = Aligns.RIGHT;
                mainImageBox.Add(infoTrayLayout);

                infoTray = new InfoTray("C_InfoTray_01")
                {
                    UnitSize = new UnitSize(3, 6)
                };
                infoTrayLayout.Add(infoTray);
                infoTrayLayout.RaiseToTop();
            }
            infoTrayLayout.UnitSize = viewSize;
        }

        private void DisposeInfoTray()
        {
            // The tray is disposed before the layout that contains it.
            EraseUtil.DisposeAndEraseComponent(ref infoTray);
            EraseUtil.DisposeAndEraseLayout(ref infoTrayLayout);
        }

        public override void Destroy()
        {
            // The data list, info tray, title box, image box and inner line are all released
            // inside the callback given to FSEventManager.Send, followed by base.Destroy.
            FSEventManager.Send<FSEventManager.Object>(o =>
            {
                using (new CheckTime("DestroyImagePreview"))
                {
                    if (infoTrayData != null)
                    {
                        infoTrayData.Clear();
                        infoTrayData = null;
                    }

                    DisposeInfoTray();
                    EraseUtil.DisposeAndEraseComponent(ref titleForVI);
                    EraseUtil.DisposeAndEraseComponent(ref mainImageBox);
                    EraseUtil.DisposeAndEraseComponent(ref innerLine);
                    base.Destroy();
                }
            });
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }
}
