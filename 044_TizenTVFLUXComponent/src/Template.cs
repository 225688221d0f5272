using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A FLUX page template: a root layout on a layer ("RootLayout") holding the template's areas
    /// one under the other, each a layout as wide as the window that stacks the items added to it
    /// (GetAreaLayout, AddItem). A template type fixes its areas and their heights in units
    /// (StackUp3: NECK 49, BODY 86, the whole window); a type not listed has the areas TOP, NECK,
    /// BODY and BUTTONS, each as high as its items.
    /// </summary>
    public partial class Template : IDisposable
    {
        const string RootLayoutName = "RootLayout";

        static readonly Dictionary<string, (string name, int unitHeight)[]> TemplateAreas = new Dictionary<string, (string, int)[]>
        {
            { "StackUp3", new[] { ("NECK", 49), ("BODY", 86) } },
            // A vertical tab page (the IoT dashboard's settings, 071): the header, the tab bar
            // and the page the tab shows ("SKIN").
            { "VTab", new[] { ("TOP", 0), ("BODY", 0), ("SKIN", 0) } },
            // The remote guide's pages (160, PageTypeE): the page indicator, the title, the
            // remote's picture ("BODY"), the guide beside it ("SKIN") and the buttons.
            // Their picture and guide stand side by side in one area (AreaGroups).
            { "StackUp1", new[] { ("TOP", 0), ("NECK", 0), ("BodySkinArea", 0), ("BUTTONS", 0) } },
            { "TType2", new[] { ("TOP", 0), ("NECK", 0), ("BodySkinArea", 0), ("BUTTONS", 0) } },
        };

        static readonly (string name, int unitHeight)[] DefaultAreas = { ("TOP", 0), ("NECK", 0), ("BODY", 0), ("BUTTONS", 0) };

        readonly string templateType;
        RootLayout rootLayout;
        readonly Dictionary<string, Layout> areas = new Dictionary<string, Layout>();

        public Template(Layer layer, string templateType)
        {
            this.templateType = templateType;
            rootLayout = new RootLayout(layer, LayoutTypes.Vertical) { Name = RootLayoutName };
            rootLayout.LayoutParam.Align = Aligns.TopCenter;
            if (templateType == null || !TemplateAreas.TryGetValue(templateType, out var list))
            {
                list = DefaultAreas;
            }
            foreach (var (name, unitHeight) in list)
            {
                var area = new Layout(LayoutTypes.Vertical) { Name = name };
                area.LayoutParam.Align = Aligns.TopCenter;
                area.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                if (unitHeight > 0)
                {
                    area.UnitSizeHeight = unitHeight;
                }
                else
                {
                    area.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
                }
                rootLayout.Add(area);
                areas[name] = area;
                AddGroupAreas(area, name);
            }
        }

        /// <summary>The layout of an area by its name, the root by "RootLayout"; null for a name the template lacks.</summary>
        public Layout GetAreaLayout(string areaName)
        {
            if (areaName == RootLayoutName)
            {
                return rootLayout;
            }
            return areaName != null && areas.TryGetValue(areaName, out var area) ? area : null;
        }

        /// <summary>Adds <paramref name="item"/> under the area's earlier items; the next Update places it.</summary>
        public void AddItem(string areaName, View item)
        {
            var area = GetAreaLayout(areaName);
            if (area == null)
            {
                FluxLogger.Error("Template " + templateType + " has no area " + areaName);
                return;
            }
            area.Add(item);
        }

        /// <summary>Lays the root, its areas and their items out again.</summary>
        public void Update()
        {
            rootLayout?.UpdateLayout();
        }

        public void Dispose()
        {
            if (rootLayout == null)
            {
                return;
            }
            rootLayout.GetParent()?.Remove(rootLayout);
            rootLayout.Dispose();
            rootLayout = null;
            areas.Clear();
        }
    }
}
