/*
 * Reads and replaces the children of a template's named areas. Reading builds a new list of the
 * area's component children on each call, so changing that list does not change the area. Writing
 * empties the area and then moves each given item into it. An unknown area name is logged as an
 * error on write and gives an empty list on read.
 */
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public partial class Template
    {
        /// <summary>The items of the "TOP" area: they replace the items added to it before.</summary>
        public List<ComponentBase> TopAreaContent
        {
            get => AreaContent("TOP");
            set => SetAreaContent("TOP", value);
        }

        /// <summary>The items of the "BODY" area.</summary>
        public List<ComponentBase> BodyAreaContent
        {
            get => AreaContent("BODY");
            set => SetAreaContent("BODY", value);
        }

        /// <summary>The items of the "SKIN" area.</summary>
        public List<ComponentBase> SkinAreaContent
        {
            get => AreaContent("SKIN");
            set => SetAreaContent("SKIN", value);
        }

        List<ComponentBase> AreaContent(string areaName)
        {
            // A fresh list on every call; when the area is not found, it is returned empty.
            var list = new List<ComponentBase>();
            var area = GetAreaLayout(areaName);
            if (area != null)
            {
                foreach (var child in area.Children)
                {
                    // Children that are not ComponentBase are left out.
                    if (child is ComponentBase item)
                    {
                        list.Add(item);
                    }
                }
            }
            return list;
        }

        void SetAreaContent(string areaName, List<ComponentBase> items)
        {
            var area = GetAreaLayout(areaName);
            if (area == null)
            {
                FluxLogger.Error("Template " + templateType + " has no area " + areaName);
                return;
            }
            // Removing from a copy of the children, because removing while walking Children would
            // change the collection being walked.
            foreach (var child in new List<View>(area.Children))
            {
                area.Remove(child);
            }
            // A null list only empties the area, and null items are skipped.
            foreach (var item in items ?? new List<ComponentBase>())
            {
                if (item != null)
                {
                    // Detaching the item from its current parent first lets it move in from
                    // another area or view.
                    item.GetParent()?.Remove(item);
                    area.Add(item);
                }
            }
        }
    }
}
