/*
 * A layout that keeps a name-to-view map of the children added through AddView or the indexer.
 * Select walks a path of names through nested NudgeLayouts. DisposeAll removes and disposes this
 * service's widget children, going down recursively into nested NudgeLayouts. Views added through
 * the base Add are not in the map, so the indexer and Select cannot find them.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace NudgeService.Common.Widget
{
    public class NudgeLayout : Layout
    {
        /// <summary>
        /// Created on first use by AddView or RemoveView. While it is null, the getter returns null
        /// for every name.
        /// </summary>
        private Dictionary<string, View> childViews;
        public NudgeLayout(LayoutTypes value)
           : base(value)
        {
            MinimumUnitSize = new UnitSize(1, 1);
        }

        public NudgeLayout(LayoutTypes value, string name, UnitSize size, ResizePolicyTypes widthPolicy, ResizePolicyTypes heightPolicy, Aligns align)
         : base(value)
        {
            Name = name;
            UnitSize = size;
            LayoutParam.WidthResizePolicy = widthPolicy;
            LayoutParam.HeightResizePolicy = heightPolicy;
            LayoutParam.Align = align;
        }

        public void DisposeAll()
        {
            Logger.Start();

            uint count = ChildCount;
            // Walks from the last child down to index 0, e.g. a count of 3 visits 2, 1 and 0.
            // Removing a child therefore never shifts one that is still to be visited.
            while (count-- != 0)
            {
                var child = GetChildAt(count);

                if (child != null)
                {
                    Logger.Info($"Child Type : {child.GetType()}  {child.Name}");

                    // Children whose type namespace does not start with this widget namespace are
                    // left attached and not disposed.
                    if (!Util.IsTextStartsWithEN(child.GetType().Namespace, "NudgeService.Common.Widget"))
                        continue;

                    if (child is NudgeLayout || child.GetType().IsSubclassOf(typeof(NudgeLayout)))
                    {
                        var nudgeLayoutChild = child as NudgeLayout;
                        // Empties nested layouts before this layout removes and disposes them.
                        nudgeLayoutChild?.DisposeAll();
                    }

                    Remove(child);
                    child.Dispose();
                    child = null;
                }
            }
        }

        public void AddView(string name, View value)
        {
            childViews = childViews ?? new Dictionary<string, View>();

            // A null view is ignored. A name already in the map is pointed at the new view, but
            // the earlier view stays attached to the layout.
            if (value != null)
            {
                value.Name = name;
                Add(value);
                UpdateLayout();
                childViews[name] = value;
            }
        }

        public void RemoveView(string name)
        {
            childViews = childViews ?? new Dictionary<string, View>();
            if (childViews.ContainsKey(name))
            {
                // Only detaches the view and forgets its name; the view is not disposed.
                Remove(childViews[name]);
                childViews.Remove(name);
                Logger.Info("Remove " + name);
            }
            else
            {
                Logger.Err("Not found " + name);
            }
        }

        /// <summary>
        /// Hides the base indexer. Setting null removes the named view, and any other value adds it
        /// under that name.
        /// </summary>
        public new View this[string name]
        {
            get
            {
                if (childViews != null)
                {
                    if (childViews.ContainsKey(name))
                    {
                        return childViews[name];
                    }
                }
                return null;
            }
            set
            {
                if (value == null)
                {
                    RemoveView(name);
                }
                else
                {
                    AddView(name, value);
                }
            }
        }

        /// <summary>
        /// Each name but the last must lead to a NudgeLayout, e.g. ("a","b","c") returns
        /// this["a"]["b"]["c"] as T. A missing or non-layout step returns null. An empty names
        /// array throws on the final index.
        /// </summary>
        public T Select<T>(params string[] names) where T : View
        {
            NudgeLayout cur = this;
            for (int i = 0; i < names.Length - 1; i++)
            {
                cur = cur[names[i]] as NudgeLayout;
                if (cur == null)
                {
                    return default(T);
                }
            }
            return cur[names[names.Length - 1]] as T;
        }
    }
}
