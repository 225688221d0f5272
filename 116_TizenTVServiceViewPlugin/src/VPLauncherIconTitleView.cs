/*
 * Builds a rounded launcher card with a centered icon, an optional subtitle under the icon, and a
 * title aligned to the bottom. Create stacks two vertical layouts of the full view size on
 * roundCard: one holds the icon and subtitle, the other holds the title. It then calls UpdateView,
 * which Update also calls. UpdateView recomputes smallIcon from the view height and takes the icon
 * from focusedIcon. When the view size has changed, it rebuilds the title and resizes the icon. It
 * then fills the title and subtitle from the UIJson object. Small cards drop the subtitle, and the
 * focus handlers switch the text overflow options and text focus.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.NUI;
using Newtonsoft.Json.Linq;
using Tizen.TV.UIFW.UIConfig;

/**
 * @file VPLauncherIconTitleView.cs
 * @brief This file declares VPLauncherIconTitleView class.
 * @version 1.0
 */
using Constant = Tizen.TV.FLUX.Component.Constant;

namespace Tizen.TV.Service.ViewPlugin
{
    /**
     * @brief This class defines the layout for VPplugin Home.
     */
    internal class VPLauncherIconTitleView : VPHomeRoundedView
    {
        /// <summary>
        /// Identifier passed to the constructor by Alloc.
        /// </summary>
        public static readonly string CLASS_ID = "IconTitleLauncher";

        public static readonly string DOXYGEN =
                  "This ViewPlugin is used to display preview for liveTV Launcher Icon.\n" +
                  "@Required Item : focused_icon, Unfosuced_icon, title, subtitle";

        /// <summary>
        /// Centered layout holding the icon and then the subtitle; it overlaps titleLayout, which
        /// has the same size.
        /// </summary>
        FLUX.Component.Layout iconSubtitleLayout = null;
        FLUX.Component.Layout titleLayout = null;
        FLUX.Component.TextBox title = null;
        FLUX.Component.TextBox subtitle = null;
        FLUX.Component.ImageBox icon = null;

        /// <summary>
        /// True when viewSize.Height is below 10. It selects a 5x5 icon instead of 8x8, a smaller
        /// title, zero paddings and no subtitle.
        /// </summary>
        bool smallIcon = false;

        public VPLauncherIconTitleView(ViewPluginBase parent, string classId, string instanceId)
               : base(parent, classId, instanceId)
        {
            FSLogger.DebugC("");
        }

        /*
         * @brief Static function for VPLauncherIconTitleView object creation.
         * @param[in] parent parent ViewPlugin object
         * @param[in] instanceId id of object
         * @return ViewPlugin base type object
         */
        public static new ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.DebugC("Alloc : %s1 %s2", instanceId, CLASS_ID);
            return new VPLauncherIconTitleView(parent, CLASS_ID, instanceId);
        }


        /// <summary>
        /// The getter returns null before the icon exists. The setter hides the icon for a null or
        /// empty URL, leaving the old URL in place, and assigns the URL only when it differs.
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
                        if (icon.ResourceUrl != value) icon.ResourceUrl = value;
                        icon.Show();
                    }
                }
            }
        }

        /// <summary>
        /// Null or whitespace hides the title instead of showing blank text.
        /// </summary>
        private string TitleText
        {
            get => title.Text;
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    title.Hide();
                }
                else
                {
                    if (title.Text != value) title.Text = value;
                    title.Show();
                }
            }
        }

        /// <summary>
        /// The paddings follow the subtitle. With a subtitle, the icon layout's top padding is 0
        /// and the title's bottom padding is 3. Without one, both paddings are 1 on large cards and
        /// 0 on small ones.
        /// </summary>
        private string SubtitleText
        {
            get => subtitle.Text;
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    subtitle.Hide();
                    iconSubtitleLayout.LayoutParam.Padding.Top = smallIcon ? 0 : 1;
                    titleLayout.LayoutParam.Padding.Bottom = smallIcon ? 0 : 1;
                }
                else
                {
                    if (subtitle.Text != value) subtitle.Text = value;
                    subtitle.Show();
                    iconSubtitleLayout.LayoutParam.Padding.Top = 0;
                    titleLayout.LayoutParam.Padding.Bottom = 3;
                }
            }
        }

        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.DebugC("Create: %s1 - %s2", ClassID, InstanceID);

            base.Create(myView, entity);
            // Computed after base.Create from viewSize as it stands then, because the layout sizes
            // below depend on it.
            this.smallIcon = viewSize.Height < 10;


            // Both layouts use the view size and are centered on the card, so the icon and
            // subtitle stack from the top while the title sits at the bottom of the same area.
            iconSubtitleLayout = new FLUX.Component.Layout(LayoutTypes.LAYOUT_BOX_VERTICAL)
            {
                UnitSize = viewSize,
                PositionUsesPivotPoint = true,
                ParentOrigin = Tizen.NUI.ParentOrigin.Center,
                PivotPoint = Tizen.NUI.PivotPoint.Center
            };
            iconSubtitleLayout.LayoutParam.Align = Aligns.HORIZONTAL_CENTER;
            iconSubtitleLayout.LayoutParam.ItemGap = 1;
            iconSubtitleLayout.LayoutParam.Padding.Top = smallIcon ? 0 : 1;
            iconSubtitleLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.USE_ALLOCATED_DIMENSION;
            iconSubtitleLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.USE_ALLOCATED_DIMENSION;
            roundCard.Add(iconSubtitleLayout);
            // Falls back to CC_Point440 when the color chip table has no CC_Home_Device entry.
            roundCard.ThemeBackgroundColorChip = ColorChipTable.Instance.ExistColorChip("CC_Home_Device") ? "CC_Home_Device" : "CC_Point440";
            icon = new FLUX.Component.ImageBox()
            {
                UnitSize = smallIcon ? new UnitSize(5, 5) : new UnitSize(8, 8)
            }; ;
            icon.InputEnabler["Touch"] = false;
            icon.InputEnabler["Tap"] = false;
            iconSubtitleLayout.Add(icon);

            titleLayout = new FLUX.Component.Layout(LayoutTypes.LAYOUT_BOX_VERTICAL)
            {
                UnitSize = viewSize,
                PositionUsesPivotPoint = true,
                ParentOrigin = Tizen.NUI.ParentOrigin.Center,
                PivotPoint = Tizen.NUI.PivotPoint.Center
            };
            titleLayout.LayoutParam.Align = Aligns.HORIZONTAL_CENTER_VERTICAL_BOTTOM;
            titleLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.USE_ALLOCATED_DIMENSION;
            titleLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.USE_ALLOCATED_DIMENSION;
            titleLayout.LayoutParam.Padding.Bottom = smallIcon ? 0 : 1;
            roundCard.Add(titleLayout);

            // Must come after titleLayout is created, because CreateTitle adds the title to it.
            CreateTitle();

            subtitle = new FLUX.Component.TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = new UnitSize(11, 4),
                ThemeTextColorChip = "CC_Basic180",
                TextWeight = "QuavilorOneUI_600",
                PointSize = Constant.T16,
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
                OverflowOption = 4
            };
            subtitle.InputEnabler["Touch"] = false;
            subtitle.InputEnabler["Tap"] = false;
            // Starts hidden; the SubtitleText setter shows it only for non-blank text.
            subtitle.Hide();
            iconSubtitleLayout.Add(subtitle);

            UpdateView(entity);
        }

        public override void Destroy()
        {
            FSLogger.DebugC("Destroy %s1 - %s2", ClassID, InstanceID);
            // The text boxes and the icon are disposed before the layouts that contain them, and
            // all are disposed before base.Destroy.
            EraseUtil.DisposeAndErase(ref subtitle);
            EraseUtil.DisposeAndErase(ref title);
            EraseUtil.DisposeAndErase(ref icon);
            EraseUtil.DisposeAndErase(ref titleLayout);
            EraseUtil.DisposeAndErase(ref iconSubtitleLayout);
            base.Destroy();
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.DebugC("OnFocused %s1 - %s2", ClassID, InstanceID);
            // Focus sets overflow option 4 on both texts, and unfocusing by selection sets 1 with
            // auto-scroll off. A plain unfocus leaves the option unchanged.
            title.OverflowOption = 4;
            subtitle.OverflowOption = 4;
            title.SetFocus();
            subtitle.SetFocus();
            base.OnFocused(notifyEvent);
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.DebugC("OnUnfocused %s1 - %s2", ClassID, InstanceID);

            if (selected)
            {
                title.OverflowOption = 1;
                title.EnableAutoScroll = false;
                subtitle.OverflowOption = 1;
                subtitle.EnableAutoScroll = false;
            }

            title.KillFocus();
            subtitle.KillFocus();
            base.OnUnfocused(selected, notifyEvent);

        }

        public override void Update(Entity entity)
        {
            FSLogger.DebugC("Update %s1 - %s2", ClassID, InstanceID);
            base.Update(entity);
            UpdateView(entity);
        }

        private void CreateTitle()
        {
            // Builds only when title is null, so UpdateView erases the old title first to get one
            // sized for the current smallIcon.
            if (title == null)
            {
                this.title = new FLUX.Component.TextBox("C_TextBoxSingleLine_01")
                {
                    UnitSize = smallIcon ? new UnitSize(6, 3) : new UnitSize(11, 4),
                    ThemeTextColorChip = "CC_Basic1100",
                    TextWeight = "QuavilorOneUI_700",
                    PointSize = smallIcon ? 12 : Constant.T20,
                    HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center,
                    VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
                    OverflowOption = 4
                };
                title.InputEnabler["Touch"] = false;
                title.InputEnabler["Tap"] = false;
                titleLayout.Add(title);
            }
        }

        private void UpdateView(Entity entity)
        {
            // Recomputed on every update, because viewSize can change after Create.
            this.smallIcon = viewSize.Height < 10;
            // UIJson is expected to hold a JSON object with the "title" and, on large cards,
            // "subtitle" keys.
            JObject data = JObject.Parse(entity?.CurrentElement?.UIJson);
            if (IconResourceUrl != focusedIcon || !string.IsNullOrEmpty(focusedIcon))
            {
                IconResourceUrl = focusedIcon;
            }

            FSLogger.DebugC("viewSize = %d1x%d2", viewSize.Width, viewSize.Height);
            // The layout's size stands for the size that was last applied. On a mismatch, the
            // title is rebuilt, because its UnitSize and PointSize are fixed at construction from
            // smallIcon.
            if (iconSubtitleLayout.UnitSize != viewSize)
            {
                EraseUtil.DisposeAndErase(ref title);
                iconSubtitleLayout.UnitSize = viewSize;
                titleLayout.UnitSize = viewSize;
                CreateTitle();
                if (smallIcon)
                {
                    icon.UnitSize = new UnitSize(5, 5);
                }
                else
                {
                    icon.UnitSize = new UnitSize(8, 8);
                }
                title.UpdateLayout();
            }
            // A missing "title" key yields null through ?., which hides the title.
            TitleText = data["title"]?.ToString();
            // Small cards pass null, which hides the subtitle and sets both paddings to 0.
            SubtitleText = smallIcon ? null : data["subtitle"]?.ToString();
            iconSubtitleLayout.UpdateLayout();
            titleLayout.UpdateLayout();
        }

        /// <summary>
        /// Reports the current view size, so the unfocused size is whatever size the view now has.
        /// </summary>
        public override UnitSize UnfocusedUnitSize()
        {
            return MyFluxView.UnitSize;
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }
}
