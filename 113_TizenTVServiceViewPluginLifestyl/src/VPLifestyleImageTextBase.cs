/*
 * Abstract lifestyle tile that shows a rounded card with a centered multi-line text box and an
 * image. Every layout takes the subclass's unfocusedSize. Create builds the tree rootLayout > card
 * > wrapperLayout > textbox and adds it to the view. Update first lets the base take in the new
 * entity, then reads the title from UIJson and picks the image. Focus changes are passed on to the
 * card, and Destroy disposes the tree inner to outer before the base cleans up.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin.Lifestyle
{
    internal abstract class VPLifestyleImageTextBase : LifestyleViewPluginBase
    {
        protected Layout rootLayout;
        protected Layout wrapperLayout;
        protected RoundedCard card;
        protected TextBox textbox;
        /// <summary>
        /// Supplied by the subclass and read by Create, UnfocusedUnitSize and the subclass's
        /// resizing, so it must be valid before Create runs.
        /// </summary>
        protected abstract UnitSize unfocusedSize { get;}

        public VPLifestyleImageTextBase(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.DebugC("VPLifestyleImageTextBase");
        }

        /// <summary>
        /// Get Preset class name
        /// </summary>
        /// <param name="preset">classname of preset </param>
        /// <param name="presettype">type of preset  lifestyleviewpreset</param>
        public override void GetPresetInfo(out string preset, out Type presettype)
        {
            preset = "LifestyleRoundedViewPreset";
            presettype = typeof(LifestyleRoundedViewPreset);
        }

        /// <summary>
        /// Create UI component
        /// </summary>
        /// <param name="myView">fluxview</param>
        /// <param name="entity">Bpi entity</param>
        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.DebugC("Lifestyle: Create {%s1} - {%s2}", ClassID, InstanceID);
            base.Create(myView, entity);
            // The base focus line is off; focus shows through the card's SetFocus and KillFocus in
            // OnFocused and OnUnfocused.
            base.FocusLine = FocusLineEffect.NONE;
            rootLayout = new Layout(LayoutTypes.Boundary) { UnitSize = unfocusedSize };

            card = new RoundedCard("LifestyleRoundedViewPreset");
            card.EnableTouch();
            card.UnitSize = unfocusedSize;
            card.UnitRadius = 1;
            // A scale of 1 in the Focused state keeps the card at its normal size when it gets
            // focus.
            card.UpdateStateProperty(StateUtility.Focused, "Scale", new Tizen.NUI.Vector3(1, 1, 1));

            rootLayout.Add(card);

            wrapperLayout = new Layout(LayoutTypes.Flex) { UnitSize = unfocusedSize };
            // Centers the text box, and any later children, both across and down inside the card.
            wrapperLayout.LayoutParam.Align = Aligns.Center | Aligns.Middle;
            wrapperLayout.LayoutParam.ItemGap = 0;
            card.Add(wrapperLayout);

            textbox = new TextBox("C_TextBoxMultiLine_01");
            wrapperLayout.Add(textbox);

            myView.Add(rootLayout);
            myView.UnitSize = unfocusedSize;
        }

        /// <summary>
        /// This function be invoked by AppInfo's Selected
        /// </summary>
        public override void OnSelected()
        {
            base.OnSelected();
        }

        /// <summary>
        /// This function be invoked when AppInfo gain focus.
        /// </summary>
        public override void OnFocused(bool notifyEvent = true)
        {
            base.OnFocused(notifyEvent);
            card.SetFocus();
        }

        /// <summary>
        /// This function be invoked when AppInfo lose focus.
        /// </summary>
        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            base.OnUnfocused(selected, notifyEvent);
            card.KillFocus();
        }

        /// <summary>
        /// Destroy UI component
        /// </summary>
        public override void Destroy()
        {
            FSLogger.DebugC(" Lifestyle: Destroy {%s1} - {%s2}", ClassID, InstanceID);
            // Disposes in the reverse order of Create, so each child goes before the container
            // that holds it.
            EraseUtil.DisposeAndEraseComponent(ref this.textbox);
            EraseUtil.DisposeAndEraseLayout(ref this.wrapperLayout);
            EraseUtil.DisposeAndEraseComponent(ref this.card);
            EraseUtil.DisposeAndEraseLayout(ref this.rootLayout);
            base.Destroy();
        }

        /// <summary>
        /// Update entity information to UI component
        /// </summary>
        /// <param name="entity">Bpi entity</param>
        public override void Update(Entity entity)
        {
            FSLogger.DebugC(" Lifestyle: Update {%s1} - {%s2}", ClassID, InstanceID);
            // base.Update runs first so that UIJson holds the new entity's data when UpdateView
            // reads the title.
            base.Update(entity);
            UpdateView(entity);
        }

        /// <summary>
        /// Update entity information to UI component
        /// </summary>
        /// <param name="entity">Bpi entity</param>
        private void UpdateView(Entity entity)
        {
            // If UIJson is null, the title is null and the text box gets null text.
            string title = UIJson?.Value<string>("title");
            FSLogger.DebugC(" Lifestyle: Update Icon - {%s1}  Title :{%s2}",
                focusedIcon, title);
            UpdateImageBasedOnDummy();
            textbox.Text = title;
            // Layouts are refreshed from the innermost container outward, so each parent measures
            // children that are already updated.
            card.UpdateLayout();
            wrapperLayout.UpdateLayout();
            rootLayout.UpdateLayout();
        }

        public override UnitSize UnfocusedUnitSize()
        {
            return unfocusedSize;
        }

        public override void UpdateImageBasedOnDummy()
        {
            // A dummy tile hides the card and wrapper, clears both image slots and uses the
            // CC_BG220 background chip; a real tile uses CC_BG200.
            if (isDummy)
            {
                wrapperLayout.Opacity = 0;
                card.Opacity = 0;
                wrapperLayout.BackgroundImage = string.Empty;
                card.PlaneImageResourceURL = string.Empty;
                rootLayout.ThemeBackgroundColorChip = "CC_BG220";
            }
            else
            {
                wrapperLayout.Opacity = 1;
                card.Opacity = 1;
                var url = focusedIcon;
                // The focused icon's URI maps to its downloaded local path. If that path is empty,
                // the unfocused icon is used as it is, without a path lookup.
                url = Singleton<LifestyleDownloadManager>.GetInstance().GetPath(url);
                if (String.IsNullOrEmpty(url))
                    url = unfocusedIcon;
                if (!String.IsNullOrEmpty(url))
                {
                    // Takes the text after the last dot, in lower case. For example, "x/img.PNG"
                    // gives "png" and "x/a.webp?v=1" gives "webp?v=1", which still matches. With
                    // no dot, LastIndexOf returns -1, so the whole URL is tested.
                    var ext = url.Substring(url.LastIndexOf(".") + 1).ToLowerInvariant();
                    if (ext.Contains("png") || ext.Contains("webp"))
                    {
                        //BackgroundImage dont support PNG in NUI

                        if (url != card.PlaneImageResourceURL)
                        {
                            wrapperLayout.BackgroundImage = string.Empty;
                            card.PlaneImageResourceURL = url;
                            rootLayout.UpdateLayout();
                        }
                        
                    }
                    else
                    {
                        // Other formats go to the wrapper background. RaiseToTop lifts the wrapper
                        // above its siblings inside the card. The card's plane image is not
                        // cleared here.
                        if (url != wrapperLayout.BackgroundImage)
                        {
                            wrapperLayout.BackgroundImage = url;//For custom img
                            wrapperLayout.RaiseToTop();
                            rootLayout.UpdateLayout();
                        }
                    }
                    
                }
                rootLayout.ThemeBackgroundColorChip = "CC_BG200";
            }
        }

        /// <summary>
        /// Adds nothing to the base list of image URLs and icon types.
        /// </summary>
        public override List<(String, LifeStyleIconTypes)> GetRequiredImageUrls(Entity entity)
        {
            return base.GetRequiredImageUrls(entity);
        }

    }
}
