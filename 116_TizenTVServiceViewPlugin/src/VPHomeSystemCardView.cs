/*
 * Renders a rounded card with a centered icon above a single-line title, filled from the entity's
 * UI JSON. Create builds a layout, icon and title inside the base class's roundCard and then calls
 * UpdateView. UpdateView reads focused_icon, unfocused_icon and title, resolves the icon paths
 * through rmInstance, and sizes the view, card and layout to the 35 by 19 card; Update repeats
 * only this step. The private properties show or hide the icon and title depending on whether a
 * value is present. Focus changes swap the icon's overlay color chip and the title's focus and
 * selection state.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.ViewPlugin
{
    internal class VPHomeSystemCardView : VPHomeRoundedView
    {
        /// <summary>
        /// viewplugin classId
        /// </summary>
        public static readonly string CLASS_ID = "HomeMenuView";

        /// <summary>
        /// Doxygen
        /// </summary>
        public static readonly string DOXYGEN = "This ViewPlugin is used to display system card in .\n" +
            "@Required Item : focused_icon, title";

        /// <summary>
        /// Allocator function method.
        /// </summary>
        /// <param name="parent">View plugin parent</param>
        /// <param name="instanceId">InstanceId from function instance ID rule</param>
        /// <returns>FLUX View plugin pointer(from class SolutionView)</returns>
        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.DebugC("Alloc : %s1 %s2", instanceId, CLASS_ID);
            return new VPHomeSystemCardView(parent, CLASS_ID, instanceId);
        }

        /// <summary>
        /// Constructs new instance of VPSolutionBrandView.VPSolutionBrandView class.
        /// This constructor will be automatically called from via CreateInstance
        /// and register to internal management table as classId and instanceId
        /// </summary>
        /// <param name="parent"> View plugin parent </param>
        /// <param name="classId"> ClassId from function instance ID rule </param>
        /// <param name="instanceId"> InstanceId from function instance ID rule </param>
        /// <seealso cref="">function instanceID rule</seealso>
        public VPHomeSystemCardView(ViewPluginBase parent, string classId, string instanceId)
            : base(parent, classId, instanceId)
        {
            FSLogger.DebugC("");
        }

        /// <summary>
        /// Setting a null or empty URL hides the icon without clearing its old ResourceUrl. Any
        /// other value is written only if it differs, and the icon is then shown. Nothing happens
        /// before Create builds the icon.
        /// </summary>
        private string IconResourceUrl
        {
            get => icon?.ResourceUrl;
            set
            {
                if (icon != null)
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        icon.Hide();
                    }
                    else
                    {
                        if (icon.ResourceUrl != value)
                        {
                            icon.ResourceUrl = value;
                        }
                        icon.Show();
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the icon URL, whitespace-only text also counts as missing, so " " hides the title
        /// instead of showing blanks.
        /// </summary>
        private string TitleText
        {
            get => title?.Text;
            set
            {
                if (title != null)
                {
                    if (string.IsNullOrWhiteSpace(value))
                    {
                        title.Hide();
                    }
                    else
                    {
                        if (title.Text != value)
                        {
                            title.Text = value;
                        }
                        title.Show();
                    }
                }
            }
        }

        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.DebugC("Create: %s1 - %s2", ClassID, InstanceID);
            base.Create(myView, entity);

            // UpdateView later copies viewSize onto MyFluxView, roundCard and iconTextLayout, so
            // all three end up 35 by 19 units.
            viewSize = cardSize;

            roundCard.ThemeBackgroundColorPreset = "CP_Plane110";

            // The layout has no item gap and 2 units of top padding, which keeps the 10-unit icon
            // and 5-unit title stacked tightly in the card's center.
            iconTextLayout = new Layout(LayoutTypes.LayoutCenter);
            iconTextLayout.UnitSize = cardSize;
            iconTextLayout.LayoutParam.Align = Aligns.Center;
            iconTextLayout.LayoutParam.ItemGap = 0;
            iconTextLayout.LayoutParam.Padding.Top = 2;
            roundCard.Add(iconTextLayout);

            icon = new ImageBox
            {
                UnitSize = new UnitSize(10, 10),
            };
            // Touch and tap are turned off on the icon and the title, so neither element takes
            // input.
            icon.InputEnabler["Touch"] = false;
            icon.InputEnabler["Tap"] = false;
            iconTextLayout.Add(icon);

            title = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = new UnitSize(31, 5),
                ThemeTextColorPreset = "CP_Info1100",
                TextWeight = "QuavilorOneUI_600",
                PointSize = Constant.T24,
                OverflowOption = 4,
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,
            };
            title.InputEnabler["Touch"] = false;
            title.InputEnabler["Tap"] = false;
            iconTextLayout.Add(title);

            // Runs only after icon, title and iconTextLayout exist, because UpdateView
            // dereferences the layout directly.
            UpdateView(entity);
        }

        public override void Destroy()
        {
            FSLogger.DebugC("Destroy %s1 - %s2", ClassID, InstanceID);

            // The children are disposed before the layout that holds them, and all three before
            // the base teardown.
            EraseUtil.DisposeAndErase(ref title);
            EraseUtil.DisposeAndErase(ref icon);
            EraseUtil.DisposeAndErase(ref iconTextLayout);

            base.Destroy();
        }

        /// <summary>
        /// Dereferences icon and title directly, so it must only run between Create and Destroy.
        /// </summary>
        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.DebugC("OnFocused %s1 - %s2", ClassID, InstanceID);
            icon.ThemeOverlayColorChip = "CC_Basic2100";
            title.Selected = false;
            title.SetFocus();
            base.OnFocused(notifyEvent);
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.DebugC("OnUnfocused %s1 - %s2", ClassID, InstanceID);
            icon.ThemeOverlayColorChip = "CC_Basic1100";
            // The title keeps the selected flag passed by the caller. OnFocused always clears it.
            title.Selected = selected;
            title.KillFocus();
            base.OnUnfocused(selected, notifyEvent);
        }

        /// <summary>
        /// Refreshes through UpdateView alone, without calling base Update.
        /// </summary>
        public override void Update(Entity entity)
        {
            FSLogger.DebugC("Update %s1 - %s2", ClassID, InstanceID);
            UpdateView(entity);
        }

        /// <summary>
        /// Ignores imagePath and always reports the fixed card size.
        /// </summary>
        public override UnitSize CalculateImageSize(string imagePath)
        {
            return cardSize;
        }

        private void UpdateView(Entity entity)
        {
            // A null entity, element or UIJson passes null to JObject.Parse, which throws.
            var parsed = JObject.Parse(entity?.CurrentElement?.UIJson);

            // Only focusedIcon is applied below, so the same image shows in both focus states.
            rmInstance.GetLocalPath(entity, parsed["focused_icon"]?.ToString(), parsed["unfocused_icon"]?.ToString(), out focusedIcon, out unfocusedIcon);

            MyFluxView.UnitSize = viewSize;
            roundCard.UnitSize = viewSize;

            // Skips the setter only when both values are equal and empty. Example: if the icon
            // holds "a.png" and focusedIcon is "", the values differ, so the setter hides the
            // icon. If both are null, the icon's visibility is left as it was.
            if (IconResourceUrl != focusedIcon || !string.IsNullOrEmpty(focusedIcon))
            {
                IconResourceUrl = focusedIcon;
            }

            TitleText = parsed["title"]?.ToString();

            iconTextLayout.UnitSize = viewSize;
            iconTextLayout.UpdateLayout();
            roundCard.UpdateLayout();
        }

        /// <summary>
        /// After UpdateView has run, this equals viewSize, which is the card size.
        /// </summary>
        public override UnitSize UnfocusedUnitSize()
        {
            return MyFluxView.UnitSize;
        }

        /// <summary>
        /// Return Doxygen
        /// </summary>
        public override string Doxygen()
        {
            return DOXYGEN;
        }

        private Layout iconTextLayout = null;
        private TextBox title = null;
        private ImageBox icon = null;

        private UnitSize cardSize = new UnitSize(35, 19);
    }
}
