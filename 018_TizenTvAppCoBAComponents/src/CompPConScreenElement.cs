/*
 * Builds the JSON layout description for one section of the screen and stores it in UIJson each
 * time Update runs. The section is chosen by the parent entity's InstanceID, read once in the
 * constructor, and the shared ResourcePConScreen.workMode flag picks one of two layouts. A
 * top-level "Launcher" object gets either a title or a focus priority, and a nested "extension"
 * object gets sizing, scroll and portrait settings. Extension values start from a default set and
 * are then overwritten step by step, so the last assignment to a key is the one that is emitted.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.UIFW.UIConfig;
using static Tizen.TV.Service.CoBA.Core.Component;
using Tizen.Tv.App.CoBA.Components.PConScreen;
using Newtonsoft.Json.Linq;

namespace Tizen.Tv.App.CoBA.Components
{
    internal class CompPConScreenElement : Element
    {
        /// <summary>
        /// Captured once from the parent at construction, so Update compares against that value and
        /// later changes to the parent's InstanceID are not seen.
        /// </summary>
        private string PreviewId { get; set; }

        public CompPConScreenElement(Entity parent) : base(parent)
        {
            this.PreviewId = parent.InstanceID;
        }

        /// <summary>
        /// Rebuilds both JSON objects from scratch on every call, so nothing from an earlier call
        /// carries over, and re-reads workMode and the device feature each time.
        /// </summary>
        public override void Update()
        {
            JObject step3_Object = new JObject
            {
                { "type", "Launcher" },
            };

            // Outside workMode the title comes from ResourceUtil for this ID; in workMode the
            // object carries no "title" key at all.
            if (!ResourcePConScreen.workMode)
            {
                step3_Object["title"] = ResourceUtil.GetListTitle(PreviewId);
            }
            if (ResourcePConScreen.workMode)
            {
                FSLogger.Debug("CompPConScreenElement - Update : pconscreen -qd1");
                // Priority is set only while the parent is visible and only for these three IDs,
                // so "personal", "service" or a hidden parent emit no "priority" key; for example
                // a visible "device" gets 30, the largest of the three.
                if (this.PreviewId.Equals("communication") && this.Parent.Visible)
                {
                    FSLogger.Debug("pconscreen focus priority : 20 -qd1");
                    step3_Object["priority"] = 20;
                }
                else if (this.PreviewId.Equals("device") && this.Parent.Visible)
                {
                    FSLogger.Debug("pconscreen focus priority : 30 -qd1");
                    step3_Object["priority"] = 30;
                }
                else if (this.PreviewId.Equals("web") && this.Parent.Visible)
                {
                    FSLogger.Debug("pconscreen focus priority : 10 -qd1");
                    step3_Object["priority"] = 10;
                }
            }


            //Default
            JObject step4_Object = new JObject
            {
                { "group_divider", false},
                { "layer_height" , 28},
                { "layer_colorchip", "CC_BG200"},
                { "content_height", 14},
                { "title_height", 5},
                { "layer_focus_type", "closest"},
                { "description_type", "off" },
                { "layer_type", "list"},
                { "focused_scale", 1.2f },
                { "selected_scale", 1.1f },
                { "scroll_type", "top" },
                { "scroll_offset", 0 },
                { "list_top_padding", 4 },
                { "item_gap" , 2},
                { "layer_style", "none" },
            };

            // "device" uses the "applist" layer type in both modes; in workMode "web" and
            // "service" are switched to it further down.
            if (this.PreviewId.Equals("device"))
            {
                step4_Object["layer_type"] = "applist";
            }

            // The group divider is turned on for "communication" regardless of workMode.
            if (this.PreviewId.Equals("communication"))
            {
                step4_Object["group_divider"] = true;
            }

            // The workMode block overwrites defaults in a fixed order: the general values first,
            // then per-ID values. The focused_scale and item_gap writes here repeat the defaults,
            // but later branches can still change them.
            if (ResourcePConScreen.workMode)
            {
                step4_Object["title_font_size"] = 24;
                step4_Object["title_type"] = "group";
                step4_Object["no_move_mode"] = true;
                step4_Object["focused_scale"] = 1.2f;
                step4_Object["item_gap"] = 2;
                // Scroll behavior depends on a device feature: offset scrolling with offset 70
                // only when it is supported. "device", "communication" and "personal" reset this
                // to "top" with offset 0 below, so only other IDs such as "web" or "service" keep
                // the offset.
                if (!SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.SUPPORT_SCROLL_UP_PCONSCREEN))
                {
                    step4_Object["scroll_type"] = "top";
                }
                else
                {
                    step4_Object["scroll_type"] = "offset";
                    step4_Object["scroll_offset"] = 70;
                }


                // This padding of 7 holds for every ID except "device", whose branch lowers it to
                // 5.
                step4_Object["list_top_padding"] = 7;

                if (this.PreviewId.Equals("device"))
                {
                    // For "device" the layer is shorter (25, portrait 23) and scrolling is forced
                    // back to "top", overriding the feature check above.
                    step4_Object["layer_height"] = 25;
                    step4_Object["list_top_padding"] = 5;
                    step4_Object["portrait_layer_height"] = 23;
                    step4_Object["portrait_list_top_padding"] = 5;
                    step4_Object["scroll_type"] = "top";
                    step4_Object["scroll_offset"] = 0;
                }
                else
                {
                    // All non-device IDs get layer height 27 (portrait 25) plus portrait title
                    // sizing, which "device" never receives.
                    step4_Object["list_top_padding"] = 7;
                    step4_Object["layer_height"] = 27;
                    step4_Object["portrait_layer_height"] = 25;
                    step4_Object["portrait_list_top_padding"] = 7;
                    step4_Object["portrait_title_height"] = 5;
                    step4_Object["portrait_title_gap"] = 1;
                    step4_Object["portrait_title_font_size"] = 24;
                }
                // These portrait list values apply to every ID in workMode.
                step4_Object["portrait_list_left_padding"] = 8;
                step4_Object["portrait_item_gap"] = 1;
                step4_Object["portrait_content_height"] = 12;

                // "communication" and "personal" get taller layers and content (35/22, portrait
                // 31/18) and a smaller focus scale of 1.1, replacing the 27/14/1.2 set above.
                if (this.PreviewId.Equals("communication") || this.PreviewId.Equals("personal"))
                {
                    step4_Object["list_top_padding"] = 7;
                    step4_Object["layer_height"] = 35;
                    step4_Object["portrait_layer_height"] = 31;
                    step4_Object["content_height"] = 22;
                    step4_Object["focused_scale"] = 1.1f;
                    step4_Object["scroll_type"] = "top";
                    step4_Object["scroll_offset"] = 0;
                    step4_Object["portrait_content_height"] = 18;
                }

                if (this.PreviewId.Equals("web") || this.PreviewId.Equals("service"))
                {
                    step4_Object["layer_type"] = "applist";
                }
            }
            else
            {
                // Outside workMode only title styling changes: a layer-type title, height 6, size
                // 28, with no portrait keys emitted.
                step4_Object["title_height"] = 6;
                step4_Object["title_color_chip"] = "CC_Basic180";
                step4_Object["title_font_size"] = 28;
                step4_Object["title_type"] = "layer";
            }

            // The layout settings are nested under the "extension" key of the top-level object
            // before serialization.
            step3_Object.Add("extension", step4_Object);
            UIJson = step3_Object.ToString();
        }
    }
}
