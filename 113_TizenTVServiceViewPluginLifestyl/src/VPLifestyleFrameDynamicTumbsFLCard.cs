/*
 * Runs a cross-fading thumbnail slideshow on a lifestyle card when it holds two or more icons, and
 * falls back to the base card's thumbnail layout otherwise. GetRequiredImageUrls fills iconList
 * from the "IconList" array under "extension" in the card's JSON and reports the http entries for
 * download. UpdateThumbsLayouts then stacks two full-size ImageBoxes that show the first two
 * icons. Focus starts a 3000 ms timer whose tick runs a 1000 ms fade-and-scale to the next icon,
 * and that animation's Finished handler restarts the timer, so the two keep alternating while the
 * card has focus. Losing focus stops both and fades back to the first icon over 300 ms.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.LifestyleHome.Util;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.UIFW.UIConfig;
using Rectangle = Tizen.NUI.Rectangle;
using Timer = Tizen.NUI.Timer;

namespace Tizen.TV.Service.ViewPlugin.Lifestyle
{
    /// <summary>
    /// VPLifestyleFrameDynamicTumbsFLCard
    /// </summary>
    internal class VPLifestyleFrameDynamicTumbsFLCard : VPLifestyleFrameDynamicTumbsCommonCard
    {
        #region Static Attributes
        public static readonly string CLASS_ID = "VPLifestyleFrameDynamicTumbsFLCard";
        public static readonly string DOXYGEN = "This ViewPlugin is for lifestyle Frame FeatureList Dynamic Thumbnails UI Element";
        #endregion Static Attributes
        /// <summary>
        /// Icon references in display order, rebuilt on each GetRequiredImageUrls call; every entry
        /// goes through the download manager's GetPath before it is shown.
        /// </summary>
        List<string> iconList = new List<string>();
        private ImageBox img2;
        /// <summary>
        /// Whichever of img1 and img2 is currently raised above the other; PlayAnimation and
        /// UnfocusAnimation choose their roles from it.
        /// </summary>
        private ImageBox topImg;
        /// <summary>
        /// Index into iconList of the icon now shown on topImg, kept in range by wrapping modulo
        /// the list length.
        /// </summary>
        private int displayedImageIndex = 0;
        /// <summary>
        /// Created on first focus; each tick starts one transition and returns false, so
        /// FluxAnimation_Finished has to restart it for the next one.
        /// </summary>
        private Timer delayTimer = null;
        /// <summary>
        /// 1000 ms transition used while focused; its Finished handler is attached once, when it is
        /// created.
        /// </summary>
        private FluxAnimation focusSlideAnimation;
        /// <summary>
        /// 300 ms fade back to the first icon, created lazily in StopAnimation.
        /// </summary>
        private FluxAnimation UnfocusSlideAnimation;
        #region Constructors & Destructors

        /// <summary>
        /// constructor VPLifestyleFrameDynamicTumbsFLCard Class
        /// </summary>
        public VPLifestyleFrameDynamicTumbsFLCard(ViewPluginBase parent, string classId, string instanceId)
            :base(parent, classId, instanceId)
        {
            FSLogger.DebugC("VPLifestyleFrameDynamicTumbsFLCard");
        }

        /// <summary>
        /// VPLifestyleFrameDynamicTumbsFLCard VP Alloc
        /// @param VPLifestyleFrameDynamicTumbsFLCard(ViewPluginBase parent, string classId, string instanceId) constructor
        /// </summary>
        public new static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            return new VPLifestyleFrameDynamicTumbsFLCard(parent, CLASS_ID, instanceId);
        }

        /// <summary>
        /// ~VPLifestyleFrameDynamicTumbsFLCard
        /// </summary>
        public override void Destroy()
        {
            FSLogger.DebugC(" Lifestyle: Destroy {%s1} - {%s2}", ClassID, InstanceID);
            EraseUtil.DisposeAndEraseComponent(ref img2);
            EraseUtil.DisposeAndEraseAni(ref focusSlideAnimation);
            EraseUtil.DisposeAndEraseAni(ref UnfocusSlideAnimation);
            EraseUtil.DisposeAndEraseTimer(ref delayTimer);

            base.Destroy();
        }

        /// <summary>
        /// @fn std::string Doxygen()
        /// @return the comments of the class
        /// </summary>
        public override string Doxygen()
        {
            return DOXYGEN;
        }

        #endregion Constructors & Destructors

        #region selected plugin method
        /// <summary>
        /// Advances the slideshow by one icon: the image behind is made transparent, raised above
        /// the other, and faded in with the next icon while it shrinks from 105% to 100%. Example
        /// with three icons and index 2: the lower image keeps icon 2, the index wraps to (2+1)%3 =
        /// 0, and the raised image fades in icon 0.
        /// </summary>
        private void PlayAnimation()
        {
            // Finishes any running pass and drops its old targets before new AnimateTo calls are
            // added, so steps from earlier passes do not pile up.
            focusSlideAnimation?.Stop(Animation.EndActions.StopFinal);
            focusSlideAnimation?.Clear();

            // Needs both images and at least two icons; with fewer there is nothing to alternate.
            if (img1 == null || img2 == null || iconList.Count < 2)
            {
                return;
            }

            ImageBox currentImg, bottomImg;
            if (topImg == img1)
            {
                currentImg = img1;
                bottomImg = img2;
            }
            else
            {
                currentImg = img2;
                bottomImg = img1;
            }

            // Set transparent before it is raised, so the old image stays visible through it until
            // the fade begins.
            bottomImg.Opacity = 0.0f;
            bottomImg.RaiseToTop();
            topImg = bottomImg;

            // The image now underneath is reloaded with the current icon so it matches what was on
            // screen while the new one fades over it.
            currentImg.ResourceUrl = Singleton<LifestyleDownloadManager>.GetInstance().GetPath(iconList[displayedImageIndex]);
            displayedImageIndex = (displayedImageIndex + 1) % iconList.Count;
            bottomImg.ResourceUrl = Singleton<LifestyleDownloadManager>.GetInstance().GetPath(iconList[displayedImageIndex]);

            focusSlideAnimation?.AnimateTo(bottomImg, "Opacity", 1.0f, 0, 1000, new AlphaFunction(AlphaFunction.BuiltinFunctions.Linear));
            bottomImg.Scale = new Vector3(1.05f, 1.05f, 1.0f);
            focusSlideAnimation?.AnimateTo(bottomImg, "Scale", new Vector3(1.0f, 1.0f, 1.0f), 0, 1000, new AlphaFunction(Constant.CURVE_BASIC_V1, Constant.CURVE_BASIC_V2));
            focusSlideAnimation?.Play();
        }

        /// <summary>
        /// Returns to the first icon: the visible icon is copied to the image beneath, then the top
        /// image goes transparent, switches to iconList[0] and fades in over 300 ms, so the picture
        /// changes without a blank frame.
        /// </summary>
        private void UnfocusAnimation()
        {
            UnfocusSlideAnimation?.Stop(Animation.EndActions.StopFinal);
            UnfocusSlideAnimation?.Clear();

            if (img1 == null || img2 == null || iconList.Count < 2)
            {
                return;
            }

            ImageBox currentImg, bottomImg;
            // Here bottomImg is the image already on top (topImg), so the raise keeps the stacking
            // order and currentImg is the one beneath it.
            if (topImg == img2)
            {
                currentImg = img1;
                bottomImg = img2;
            }
            else
            {
                currentImg = img2;
                bottomImg = img1;
            }

            bottomImg.RaiseToTop();
            topImg = bottomImg;

            bottomImg.Opacity = 0.0f;
            currentImg.ResourceUrl = Singleton<LifestyleDownloadManager>.GetInstance().GetPath(iconList[displayedImageIndex]);
            // Reset so the next focus starts the slideshow from the first icon again.
            displayedImageIndex = 0;
            bottomImg.ResourceUrl = Singleton<LifestyleDownloadManager>.GetInstance().GetPath(iconList[displayedImageIndex]);

            UnfocusSlideAnimation?.AnimateTo(bottomImg, "Opacity", 1.0f, 0, 300, new AlphaFunction(AlphaFunction.BuiltinFunctions.Linear));
            UnfocusSlideAnimation?.Play();
        }

        /// <summary>
        /// Called on unfocus: ends the focused transition at its final values and stops the timer
        /// before the reset fade, so no pending tick advances the slideshow after focus has gone.
        /// </summary>
        private void StopAnimation()
        {
            focusSlideAnimation?.Stop(Animation.EndActions.StopFinal);
            focusSlideAnimation?.Clear();
            delayTimer?.Stop();

            if (UnfocusSlideAnimation == null)
            {
                UnfocusSlideAnimation = new FluxAnimation(300);
            }

            UnfocusAnimation();
        }

        /// <summary>
        /// Returning false stops the timer after this single tick; the loop continues only through
        /// FluxAnimation_Finished.
        /// </summary>
        private bool DelayTimer_Tick(object source, Timer.TickEventArgs e)
        {
            PlayAnimation();
            return false;
        }
        #endregion selected plugin method

        /// <summary>
        /// FluxAnimation_Finished
        /// handle the animation finished event of focusSlideAnimation
        /// start timer and next image play
        /// </summary>
        private void FluxAnimation_Finished(object sender, global::System.EventArgs e)
        {
            // Restarts the 3000 ms wait before the next transition; this pairs with
            // DelayTimer_Tick returning false.
            delayTimer.Start();
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            base.OnFocused(notifyEvent);

            // The timer and animation are created once and reused across focus changes; the null
            // checks also keep the Tick and Finished handlers from being attached twice.
            if (delayTimer == null)
            {
                delayTimer = new Timer(3000);
                delayTimer.Tick += DelayTimer_Tick;
            }

            if(focusSlideAnimation == null)
            {
                focusSlideAnimation = new FluxAnimation(1000);
                focusSlideAnimation.Finished += FluxAnimation_Finished;
            }

            // Cancels a fade-back still running from the last unfocus before the slideshow
            // resumes.
            UnfocusSlideAnimation?.Stop(Animation.EndActions.StopFinal);
            UnfocusSlideAnimation?.Clear();

            delayTimer.Start();
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
           base.OnUnfocused(selected, notifyEvent);

            StopAnimation();
        }

        /// <summary>
        /// Builds the two-image stack only when iconList holds more than one entry; otherwise it
        /// defers to the base layout.
        /// </summary>
        protected override void UpdateThumbsLayouts()
        {
            if (iconList != null && iconList.Count > 1)
            {
                // The clipping layer and both ImageBoxes are built once; later calls only reset
                // their images.
                if (img1 == null || img2 == null)
                {
                    // img1 layer : ImageBox
                    imgsLayerLayout = new Layout(LayoutTypes.Resizable);
                    imgsLayerLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
                    imgsLayerLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
                    imgsLayerLayout.LayoutParam.ItemGap = 0;
                    imgsLayerLayout.LayoutParam.Rearrange = RearrangeRules.VisibleOnly;

                    imgsLayerLayout.ClippingMode = ClippingModeType.ClipChildren;
                    rootLayout.Add(imgsLayerLayout);
                    // Keeps the info layer above the newly added image layer.
                    infoLayerLayout1.RaiseToTop();

                    img1 = new ImageBox();
                    img1.EnableTouch();
                    img2 = new ImageBox();
                    img2.EnableTouch();

                    img1.HeightResizePolicy = ResizePolicyType.FillToParent;
                    img1.WidthResizePolicy = ResizePolicyType.FillToParent;
                    img2.HeightResizePolicy = ResizePolicyType.FillToParent;
                    img2.WidthResizePolicy = ResizePolicyType.FillToParent;
                    img1.ScaleType = ImageBox.ScaleTypes.ScaleToFill;
                    img2.ScaleType = ImageBox.ScaleTypes.ScaleToFill;

                    imgsLayerLayout.Add(img1);
                    imgsLayerLayout.Add(img2);
                }

                // Start state: img1 on top showing icon 0 and img2 beneath, already loaded with
                // icon 1, which is what the first PlayAnimation fades in.
                displayedImageIndex = 0;
                img1.ResourceUrl = Singleton<LifestyleDownloadManager>.GetInstance().GetPath(iconList[0]);
                img1.RaiseToTop();
                topImg = img1;
                img2.ResourceUrl = Singleton<LifestyleDownloadManager>.GetInstance().GetPath(iconList[1]);
            }
            else
            {
                base.UpdateThumbsLayouts();
            }
        }

        /// <summary>
        /// Lists the images to download: the focused icon and each IconList entry, but only those
        /// that start with http.
        /// </summary>
        public override List<ValueTuple<string, LifeStyleIconTypes>> GetRequiredImageUrls(Entity entity)
        {
            FSLogger.DebugC(" Lifestyle: GetRequiredImageUrls {%s1} - {%s2}", ClassID, InstanceID);

            List<ValueTuple<string, LifeStyleIconTypes>> urls = new List<ValueTuple<string, LifeStyleIconTypes>>();
            //FLStyle
            // Focused icon
            if (CommonFunction.StringStartWithHttp(focusedIcon))
            {
                urls.Add((focusedIcon, LifeStyleIconTypes.BannerIcon));
            }
            var order = UIJson?.Value<JObject>("extension");
            var listObj = order?.Value<JArray>("IconList");
            // Cleared first so a repeated call replaces the list instead of appending duplicates.
            iconList.Clear();
            if (listObj != null)
            {
                foreach (var item in listObj)
                {
                    iconList.Add(item.ToString());
                }
            }
            // Entries that do not start with http stay in iconList for display but are not
            // requested for download.
            foreach (var item in iconList)
            {
                if (CommonFunction.StringStartWithHttp(item))
                {
                    urls.Add((item, LifeStyleIconTypes.BannerIcon));
                }
            }

            return urls;
        }
    }
}
