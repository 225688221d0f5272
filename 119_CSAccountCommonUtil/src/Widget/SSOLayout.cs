/*
 * Adds to the FLUX Layout write-only setters that map padding, weight, rearrange rules and
 * WidgetSize-based unit sizes onto LayoutParam, plus a name-keyed record of child views. AddView,
 * Add and the indexer setter attach a view as a child and record it under its name. RemoveView and
 * assigning null through the indexer detach the view and drop the record. DisposeAll walks the
 * children from last to first, empties nested SSOLayouts first, and then removes and disposes each
 * child whose type belongs to the widget namespace. SSOPadding only carries values into one
 * constructor.
 */
using System;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using  Tizen.NUI;
using Tizen.NUI.BaseComponents;
using System.Collections.Generic;

namespace CSAccount.Common_Util.Widget
{
    /// <summary>
    /// Plain carrier for four padding values; only the constructor that takes SSOLayoutTypes copies
    /// them into LayoutParam.Padding.
    /// </summary>
    public class SSOPadding
    {
        public int Top { get; set; }
        public int Bottom { get; set; }
        public int Left { get; set; }
        public int Right { get; set; }
    }

    public class SSOLayout : Layout
    {        
        /// <summary>
        /// Write-only; each padding setter changes one side of LayoutParam.Padding directly.
        /// </summary>
        public int LeftPadding
        {
            set { LayoutParam.Padding.Left = value; }

        }
        public int RightPadding
        {
            set { LayoutParam.Padding.Right = value; }
        }
        public int TopPadding
        {
            set { LayoutParam.Padding.Top = value; }
        }
        public int BottomPadding
        {
            set { LayoutParam.Padding.Bottom = value; }
        }
        /// <summary>
        /// Write-only; each assignment builds a new UnitSize from Width and Height.
        /// </summary>
        public WidgetSize WidgetSize
        {
            set
            {
                UnitSize = new UnitSize(value.Width, value.Height);
            }
        }
        public WidgetSize MinWidgetSize
        {
            set
            {
                MinimumUnitSize = new UnitSize(value.Width, value.Height);
            }
        }
        public WidgetSize MaxWidgetSize
        {
            set
            {
                MaximumUnitSize = new UnitSize(value.Width, value.Height);
            }
        }
        public int Weight
        {
            set
            {
                LayoutParam.Weight = value;
            }
        }
        public SSORearrangeRules Rearrange
        {
            // The cast works only while SSORearrangeRules values match RearrangeRules values one
            // for one.
            set { LayoutParam.Rearrange = (RearrangeRules)value; }
        }
        /// <summary>
        /// AutoResize and StartPoint are stored only; nothing in this class reads them.
        /// </summary>
        public bool AutoResize { get; set; }
        public WidgetSize StartPoint { get; set; }
        /// <summary>
        /// Maps each name to the view last added under it. Entries leave only through RemoveView;
        /// DisposeAll does not touch the map.
        /// </summary>
        private readonly Dictionary<string, View> childViews;

        /// <summary>
        /// Only this constructor and the LayoutTypes one set a 1x1 minimum unit size; the other two
        /// leave the base minimum as it is.
        /// </summary>
        public SSOLayout()
        {
            MinWidgetSize = new WidgetSize(1, 1);
            childViews = new Dictionary<string, View>();
        }
        public SSOLayout(LayoutTypes value) : base(value)
        {
            MinWidgetSize = new WidgetSize(1, 1);
            childViews = new Dictionary<string, View>();
        }        
        /// <summary>
        /// The SSO enums are cast straight to the FLUX types. Align defaults to Center and the item
        /// gap to 1. A null padding leaves the base padding unchanged.
        /// </summary>
        public SSOLayout(SSOLayoutTypes type, SSOResizePolicy width, SSOResizePolicy height, SSOAlignType align = SSOAlignType.Center, int itemGap = 1, SSOPadding padding = null) : base((LayoutTypes)type)
        {
            LayoutParam.WidthResizePolicy = (ResizePolicyTypes)width;
            LayoutParam.HeightResizePolicy = (ResizePolicyTypes)height;
            LayoutParam.Align = (Aligns)align;
            LayoutParam.ItemGap = itemGap;

            if (padding != null)
            {
                LayoutParam.Padding.Top = padding.Top;
                LayoutParam.Padding.Right = padding.Right;
                LayoutParam.Padding.Bottom = padding.Bottom;
                LayoutParam.Padding.Left = padding.Left;
            }

            childViews = new Dictionary<string, View>();
        }

        public void SetBackgroundImageSynchronousLoading()
        {
            // Sets the member named BackgroundImageSynchronousLoading to true through SSOUtil's
            // reflection helper rather than by direct access.
            SSOUtil.ReflectFileldSet(this, "BackgroundImageSynchronousLoading", true);
        }

        public SSOLayout(LayoutTypes value, string name,
                          WidgetSize size,
                          ResizePolicyTypes widthPolicy,
                          ResizePolicyTypes heightPolicy,
                          Aligns align) : base(value)
        {
            Name = name;
            // This goes through the WidgetSize setter, so the size becomes the layout's UnitSize.
            WidgetSize = size;
            LayoutParam.WidthResizePolicy = widthPolicy;
            LayoutParam.HeightResizePolicy = heightPolicy;
            LayoutParam.Align = align;
            childViews = new Dictionary<string, View>();
        }   
        public void UpdatePosition()
        {
        }
        public void DisposeAll()
        {
            SSOLogger.Start();
            // The loop counts down so that removing a child never shifts an index still to be
            // visited. With three children, cnt goes 3→2→1→0 and visits indices 2, 1 and 0.
            uint cnt = ChildCount;

            while (cnt > 0)
            {
                // The decrement comes first because cnt is unsigned; testing cnt > 0 before the
                // decrement keeps it from wrapping below zero.
                --cnt;
                View child = GetChildAt(cnt);

                if (child != null)
                {
                    SSOLogger.Info(String.Format("Child Type : {0}  {1}", child.GetType(), child.Name));

                    string nameSpace = child.GetType()?.Namespace;

                    // A child is removed and disposed only when its namespace is null or empty, or
                    // when SSOUtil.IsTextStartsWithEN accepts it against the widget namespace; all
                    // other children stay attached.
                    if (string.IsNullOrEmpty(nameSpace) || SSOUtil.IsTextStartsWithEN(nameSpace, "CSAccount.Common_Util.Widget"))
                    {
                        if (child is SSOLayout || child.GetType().IsSubclassOf(typeof(SSOLayout)))
                        {
                            SSOLayout subLayout = child as SSOLayout;

                            if (subLayout != null)
                            {
                                // Empties a nested layout before that layout is itself removed and
                                // disposed below.
                                subLayout.DisposeAll();
                            }
                        }

                        // The child is detached from this layout first and disposed afterwards.
                        Remove(child);
                        child.Dispose();
                    }

                }
            }
        }

        /// <summary>
        /// Add Child View with Name
        /// </summary>
        public void AddView(string name, View value)
        {
            // A null view is ignored. A name already in use gets the new view in the map, while
            // the earlier view stays attached as a child.
            if (value != null)
            {
                value.Name = name;
                Add(value);
                childViews[name] = value;
            }
        }
        /// <summary>
        /// Add Child View with Name, and give the layout back so that adds can be chained.
        /// </summary>
        public SSOLayout Add(string name, View value)
        {
            AddView(name, value);
            return this;
        }
        /// <summary>
        /// Remove the Child View With Name
        /// </summary>
        public void RemoveView(string name)
        {
            // An unknown name only logs an error. A found view is detached and forgotten but not
            // disposed.
            if (childViews.ContainsKey(name))
            {
                Remove(childViews[name]);
                childViews.Remove(name);
                SSOLogger.Info($"Remove {name}");
            }
            else
            {
                SSOLogger.Err($"Not found {name}");
            }
        }
        /// <summary>
        /// Add or Remove Child View by Find name
        /// </summary>
        public View this[string name]
        {
            get
            {
                // A name that is not found yields null rather than an exception.
                if (childViews != null && childViews.ContainsKey(name))
                {
                    return childViews[name];
                }
                return null;
            }
            set
            {
                // Assigning null removes the view with that name; any other value adds the view
                // under that name.
                if(value == null)
                {
                    RemoveView(name);                                        
                }
                else
                {
                    AddView(name, value);
                }
               
            }
        }
    }
}
