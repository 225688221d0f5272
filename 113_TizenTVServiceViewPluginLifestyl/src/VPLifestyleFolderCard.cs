/*
 * Builds and maintains a lifestyle folder card tile: a plate and a linear layout side by side in a
 * fixed grid, with the linear layout holding a column of three text boxes (title, tag, subtitle)
 * followed by an image. Create builds the whole tree, fills it from UIJson through UpdateView,
 * sizes it through UpdateSize and then lays it out. Update refills text and image on the existing
 * tree, and does nothing while rootLayout is null. Focus changes are passed to the title, subtitle
 * and plate. The image comes from the focused or unfocused icon, depending on focus state. Destroy
 * disposes children before their containers and then calls the base.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin.Lifestyle
{
    /// <summary>
    /// VPLifestyleFolderCard
    /// </summary>
    internal class VPLifestyleFolderCard : LifestyleViewPluginBase
    {
        // Layer
        private Layout rootLayout = null;

        // Plate
        private UIPlate uiPlate = null;

        // Layout
        private Layout layout1 = null;
        /// <summary>
        /// The text column inside layout1; imgbox1_2 is added to layout1 after it.
        /// </summary>
        private Layout layout1_1 = null;

        // ImageBox
        private ImageBox imgbox1_2 = null;

        // TextBox
        private TextBox textBox1_1_1 = null;
        /// <summary>
        /// Shows the "newTag" value from the "extension" object and is made invisible with opacity
        /// 0 when that value is missing or empty.
        /// </summary>
        private TextBox textBox1_1_2 = null;
        private TextBox textBox1_1_3 = null;

        /// <summary>
        /// Alloc passes this as the class id, and the constructor uses it as its log tag.
        /// </summary>
        public static readonly string CLASS_ID = "VPLifestyleFolderCard";
        public static readonly string DOXYGEN = "This ViewPlugin is for lifestyle Frame FolderCard UI Element";
     
        /// <summary>
        /// Recomputed from PortraitMode on every read, so each UpdateSize call uses the current
        /// orientation.
        /// </summary>
        protected UnitSize unfocusedSize => GUICommonDef.ART_FOLDERCARD_SIZE(PortraitMode);
        /// <summary>
        /// LifestyleFolderCard
        /// </summary>

        public VPLifestyleFolderCard(ViewPluginBase parent, string classId, string instanceId)
           : base(parent, classId, instanceId)
        {
            FSLogger.DebugC(CLASS_ID);
        }

        /// <summary>
        /// Alloc
        /// </summary>
        public static ViewPluginBase Alloc(ViewPluginBase parent,string instanceId)
        {
            return new VPLifestyleFolderCard(parent, CLASS_ID, instanceId);
        }

        /// <summary>
        /// Create
        /// </summary>
        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.DebugC(" Lifestyle: Create {%s1} - {%s2}", ClassID, InstanceID);

            // The base is created before the tree is built, because UpdateView and UpdateSize
            // below read inherited members such as UIJson, PortraitMode and MyFluxView.
            base.Create(myView, entity);
            FocusLine = FocusLineEffect.None;
            // Root Layout
            rootLayout = new Layout(LayoutTypes.FixedGridLayout);
            myView.Add(rootLayout);

            // Root Plate
            uiPlate = new UIPlate();
            uiPlate.EnableTouch();
            // A focused scale of (1,1,1) keeps the plate at its normal size when focused.
            uiPlate.UpdateStateProperty(StateUtility.Focused, "Scale", new Vector3(1, 1, 1));
            uiPlate.ThemeColor["PlaneColorInternal"].ColorPreset = "CP_Lifestyle_Plane105";
            rootLayout.Add(uiPlate);

            myView.UnitSize = unfocusedSize;

            // Root Layout
            layout1 = new Layout(LayoutTypes.LinearLayout)
            {
                UnitSize = unfocusedSize
            };
            rootLayout.Add(layout1);

            // Layout
            layout1.LayoutParam.ItemGap = 0;
            layout1_1 = new Layout(LayoutTypes.LinearLayout);
            layout1_1.LayoutParam.ItemGap = 1;
            layout1.Add(layout1_1);

            // TextBox
            textBox1_1_1 = new TextBox("C_TextBoxMultiLine_01");
            textBox1_1_1.Name = "textBox1_1_1";
            textBox1_1_1.MultiLine = true;
            textBox1_1_1.VerticalAlign = VerticalAlignment.Top;
            textBox1_1_1.HorizontalAlign = HorizontalAlignment.Begin;
            textBox1_1_1.TextWeight = "QuavilorOneUI_700";
            textBox1_1_1.OverflowOption = 5;
            textBox1_1_1.EnableTouch();
            textBox1_1_1.ThemeColor["TextColor"].ColorPreset = "CP_Info190";
            layout1_1.Add(textBox1_1_1);

            // TextBox
            textBox1_1_2 = new TextBox("C_TextBoxSingleLine_01");
            textBox1_1_2.Name = "textBox1_1_2";
            textBox1_1_2.HorizontalAlign = HorizontalAlignment.Center;
            textBox1_1_2.VerticalAlign = VerticalAlignment.Center;
            textBox1_1_2.TextWeight = "QuavilorOneUI_600";
            textBox1_1_2.OverflowOption = 3;
            textBox1_1_2.EnableTouch();
            layout1_1.Add(textBox1_1_2);

            // TextBox
            textBox1_1_3 = new TextBox("C_TextBoxSingleLine_01");
            textBox1_1_3.Name = "textBox1_1_3";
            textBox1_1_3.HorizontalAlign = HorizontalAlignment.Begin;
            textBox1_1_3.VerticalAlign = VerticalAlignment.Center;
            textBox1_1_3.TextWeight = "QuavilorOneUI_600";
            textBox1_1_3.OverflowOption = 4;
            textBox1_1_3.EnableTouch();
            textBox1_1_3.ThemeColor["TextColor"].ColorPreset = "CP_Info160";
            layout1_1.Add(textBox1_1_3);

            // ImageBox
            imgbox1_2 = new ImageBox();
            imgbox1_2.EnableTouch();
            layout1.Add(imgbox1_2);

            // Order matters: UpdateView and UpdateSize dereference every control without null
            // checks, so both must run after all controls exist, and UpdateLayout runs last so it
            // sees the final content and sizes.
            UpdateView(entity);
            UpdateSize();
            rootLayout.UpdateLayout();
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.DebugC(" Lifestyle: OnFocused {%s1} - {%s2}", ClassID, InstanceID);

            base.OnFocused(notifyEvent);

            // Only the title, subtitle and plate take focus; the tag box and the image are left
            // unchanged.
            textBox1_1_3?.SetFocus();
            textBox1_1_1?.SetFocus();
            uiPlate?.SetFocus();
           
        }

        public override void Destroy()
        {
            FSLogger.DebugC(" Lifestyle: Destroy {%s1} - {%s2}", ClassID, InstanceID);

            // Leaves are released before the layouts that hold them, and rootLayout goes last.
            // Fields are passed by ref so the helper can reset them, which the null check in
            // Update and the ?. calls in the focus handlers rely on.
            EraseUtil.DisposeAndEraseComponent(ref imgbox1_2);
            EraseUtil.DisposeAndEraseComponent(ref textBox1_1_3);
            EraseUtil.DisposeAndEraseComponent(ref textBox1_1_2);
            EraseUtil.DisposeAndEraseComponent(ref textBox1_1_1);
            EraseUtil.DisposeAndEraseLayout(ref layout1_1);
            EraseUtil.DisposeAndEraseComponent(ref uiPlate);
            EraseUtil.DisposeAndEraseLayout(ref layout1);
            EraseUtil.DisposeAndEraseLayout(ref rootLayout);

            base.Destroy();
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.DebugC(" Lifestyle: OnUnfocused {%s1} - {%s2}", ClassID, InstanceID);

            base.OnUnfocused(selected, notifyEvent);

            textBox1_1_3?.KillFocus();
            textBox1_1_1?.KillFocus();
            
            uiPlate?.KillFocus();
        }

        public override void Update(Entity Entity)
        {
            FSLogger.DebugC("Lifestyle: Update {%s1} - {%s2}", ClassID, InstanceID);
            base.Update(Entity);
            // Guards against an Update that arrives before Create or after Destroy has released
            // the tree.
            if (rootLayout == null)
            {
                return;
            }
            UpdateView(Entity);
            rootLayout.UpdateLayout();
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }

        private void UpdateView(Entity Entity)
        {
            // Example: UIJson {"extension":{"newTag":"NEW"}} gives the tag box the text "NEW", a
            // blue chip and opacity 1. A missing "extension" object, a missing "newTag" or an
            // empty string clears the text and sets opacity 0.
            string newver = UIJson?.Value<JObject>("extension")?.Value<string>("newTag");
            if (!string.IsNullOrEmpty(newver))
            {
                textBox1_1_2.Text = newver;
                textBox1_1_2.ThemeColor["PlaneColorInternal"].ColorChip = "CC_Lifestyle_Blue";
                textBox1_1_2.Opacity = 1;
            }
            else
            {
                textBox1_1_2.Text = "";
                textBox1_1_2.Opacity = 0;
            }

            // If UIJson is null, or a key is missing, the title and subtitle receive null.
            textBox1_1_1.Text = UIJson?.Value<string>("title");
            textBox1_1_3.Text = UIJson?.Value<string>("subtitle");

            // The image is refreshed on every view update, so it follows the current dummy and
            // focus state.
            UpdateImageBasedOnDummy();
        }

        public override UnitSize UnfocusedUnitSize()
        {
            return unfocusedSize;
        }

        public override void UpdateImageBasedOnDummy()
        {
            if (isDummy)
            {
                // A dummy tile shows no image; the URL is written only when it is not already
                // empty.
                if (!string.IsNullOrEmpty(imgbox1_2.ResourceUrl))
                {
                    imgbox1_2.ResourceUrl = string.Empty;
                }
            }
            else
            {
                // Picks the icon that matches the current focus state; a missing download path
                // falls back to the default thumbnail.
                string path = Focused ? focusedIcon : unfocusedIcon;

                path = Singleton<LifestyleDownloadManager>.GetInstance().GetPath(path);
                if (string.IsNullOrEmpty(path))
                {
                    path = GUICommonDef.DefaultThumb;
                }

                // The URL and scale type are written only when the resolved path changes, so
                // repeated updates do not reassign the same resource.
                if (imgbox1_2.ResourceUrl != path)
                {
                    imgbox1_2.ResourceUrl = path;
                    imgbox1_2.ScaleType = ImageBox.ScaleTypes.AspectFit;
                }
            }
        }

        public override void UpdateSize()
        {
            // Applies the unfocused size to the view, the root layout and the plate; layout1
            // receives its size only once, in Create. Every other size and font size is looked up
            // for the current PortraitMode.
            MyFluxView.UnitSize = unfocusedSize;
            // Root Layout
            rootLayout.UnitSize = unfocusedSize;
            // Root Plate
            uiPlate.UnitSize = unfocusedSize;

            // Layout
            layout1_1.UnitSize = GUICommonDef.FRAME_FOLDER_LAYOUT_1_1_SIZE(PortraitMode);
            // The chained assignment gives top, right and left the same padding value and leaves
            // bottom unchanged.
            layout1_1.LayoutParam.Padding.Top = layout1_1.LayoutParam.Padding.Right = layout1_1.LayoutParam.Padding.Left = GUICommonDef.FRAME_FOLDER_ITEM_PADDING(PortraitMode);
            imgbox1_2.UnitSize = GUICommonDef.FRAME_FOLDER_IMAGEBOX_1_2_SIZE(PortraitMode);

            textBox1_1_1.UnitSize = GUICommonDef.FRAME_FOLDER_TEXTBOX_1_1_1_SIZE(PortraitMode);
            textBox1_1_2.UnitSize = GUICommonDef.FRAME_FOLDER_TEXTBOX_1_1_2_SIZE(PortraitMode);
            textBox1_1_3.UnitSize = GUICommonDef.FRAME_FOLDER_TEXTBOX_1_1_3_SIZE(PortraitMode);
            textBox1_1_1.PointSize = GUICommonDef.FRAME_FOLDER_TEXTBOX_1_1_1_FONTSIZE(PortraitMode);
            textBox1_1_2.PointSize = GUICommonDef.FRAME_FOLDER_TEXTBOX_1_1_2_FONTSIZE(PortraitMode);
            textBox1_1_3.PointSize = GUICommonDef.FRAME_FOLDER_TEXTBOX_1_1_3_FONTSIZE(PortraitMode);
        }

        public override List<(string, LifeStyleIconTypes)> GetRequiredImageUrls(Entity entity)
        {
            // Returns the base list unchanged; this card adds no image URLs of its own.
            return base.GetRequiredImageUrls(entity);
        }
    }
}
