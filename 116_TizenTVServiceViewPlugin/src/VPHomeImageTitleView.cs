/*
 * Adds a single-line title under the inherited image tile and shows or hides it by focus,
 * following a display mode read from the entity's UI JSON. Create runs the base setup first, then
 * builds a bottom-aligned layout holding a text box that starts hidden, and then calls UpdateView.
 * UpdateView stores the title text and the mode in titleShowAttribute, which TextTileVisibility
 * reads again on every focus change. Update refreshes the base view before this view's own
 * UpdateView. Destroy disposes the text box, then its layout, then hands off to the base.
 */
using Newtonsoft.Json.Linq;
using System;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    internal class VPHomeImageTitleView : VPHomeImageView
    {
        /**
       * The Constant CLASS_ID.
       */
        public static readonly string CLASS_ID = "ImageTitlePreview";
        public static readonly string DOXYGEN = "This ViewPlugin is used to display Image and Title.\n" +
            "@Required Item : focused_icon, Unfosuced_icon, title\n" +
            "@Extension : isLock, dim";

        private Layout titleLayout = null;
        private TextBox imageTextBox = null;
        private string titleShowAttribute = null;

        /**
        * Instantiates a new image title view.
        *
        * @param parent the parent
        */
        public VPHomeImageTitleView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.DebugC("");
        }

        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.DebugC("Alloc : %s1 %s2", instanceId, CLASS_ID);
            return new VPHomeImageTitleView(parent, CLASS_ID, instanceId);
        }

        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.DebugC("Create: %s1 - %s2", ClassID, InstanceID);

            base.Create(myView, entity);

            // This layout is added to myView after base.Create, so it comes after the base view's
            // own children. It fills the view and aligns its content to the bottom edge.
            titleLayout = new Layout(LayoutTypes.LAYOUTTYPE_DUMMY)
            {
                UnitSize = viewSize
            };
            titleLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.RESIZEPOLICYTYPE_FILL;
            titleLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.RESIZEPOLICYTYPE_FILL;
            titleLayout.LayoutParam.Align = Aligns.BOTTOM;
            myView.Add(titleLayout);

            // The text box starts hidden. Its visibility is decided later by TextTileVisibility,
            // which UpdateView calls at the end of Create.
            imageTextBox = new TextBox("C_TextBoxSingleLine_01");
            imageTextBox.ThemeTextColorChip = "CC_Basic1100";
            imageTextBox.TextWeight = "QuavilorOneUI_600";
            imageTextBox.PointSize = Constant.T24;
            imageTextBox.UnitSizeHeight = 5;
            imageTextBox.HorizontalAlign = HorizontalAlignment.Center;
            imageTextBox.VerticalAlign = VerticalAlignment.Center;
            imageTextBox.InputEnabler["Touch"] = false;
            imageTextBox.InputEnabler["Tap"] = false;
            imageTextBox.Hide();
            titleLayout.Add(imageTextBox);

            UpdateView(entity);
        }

        public override void Destroy()
        {
            FSLogger.DebugC("Destroy %s1 - %s2", ClassID, InstanceID);

            // The text box is disposed before the layout that holds it. base.Destroy runs last.
            EraseUtil.DisposeAndErase(ref imageTextBox);
            EraseUtil.DisposeAndErase(ref titleLayout);

            base.Destroy();
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.DebugC("OnFocused %s1 - %s2", ClassID, InstanceID);

            base.OnFocused(notifyEvent);
            TextTileVisibility();
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.DebugC("OnUnfocused %s1 - %s2", ClassID, InstanceID);

            base.OnUnfocused(selected, notifyEvent);
            TextTileVisibility();
        }

        private void UpdateView(Entity entity)
        {
            // The title defaults to an empty string when the JSON has no "title". The display mode
            // comes from the optional "extension" object.
            JObject uiJsonObject = JObject.Parse(entity?.CurrentElement?.UIJson);
            HomeExtension extension = uiJsonObject["extension"]?.ToObject<HomeExtension>();

            imageTextBox.Text = uiJsonObject["title"]?.ToString() ?? String.Empty;

            // A missing extension, or a blank title_display_mode, falls back to "AlwaysOn". Any
            // other value is stored unchanged and matched case-sensitively below.
            titleShowAttribute = string.IsNullOrWhiteSpace(extension?.title_display_mode) ? "AlwaysOn" : extension.title_display_mode;
            // For example, a view 10 units wide gives a text box 8 units wide.
            imageTextBox.UnitSizeWidth = viewSize.Width - 2; //Text padding 
            titleLayout.UnitSize = viewSize;
            TextTileVisibility();
        }

        private void TextTileVisibility()
        {
            // This returns early when Create has not yet run, or after Destroy has disposed and
            // cleared the fields.
            if (titleLayout == null || imageTextBox == null)
            {
                return;
            }
            // In both branches, a mode that matches none of the three names leaves the current
            // visibility as it is. For example, "HighlightedOnly" shows the title only while
            // focused, and "UnfocusedOnly" shows it only while unfocused.
            if (Focused)
            {
                switch (titleShowAttribute)
                {
                    case "AlwaysOn":
                    case "HighlightedOnly":
                        imageTextBox.Show();
                        break;
                    case "UnfocusedOnly":
                        imageTextBox.Hide();
                        break;
                }
            }
            else
            {
                switch (titleShowAttribute)
                {
                    case "AlwaysOn":
                    case "UnfocusedOnly":
                        imageTextBox.Show();
                        break;
                    case "HighlightedOnly":
                        imageTextBox.Hide();
                        break;
                }
            }
            titleLayout.UpdateLayout();
        }


        /** 
        * Update
        */
        public override void Update(Entity entity)
        {
            // The base update runs first, so the image part is refreshed before the title is
            // resized to viewSize.
            base.Update(entity);
            UpdateView(entity);
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }
}
