using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A component's preset: the tree of elements it is made of (each under a tree index such as
    /// "1-2-3", whose parent is "1-2", and under one or more names), the values it takes in each
    /// state, its theme background and its default unit sizes. A component made with a preset name
    /// ("C_TextBoxMultiLine_01") takes the preset class of that name without its underscores
    /// (CTextBoxMultiLine01) and hangs the element tree under itself.
    /// </summary>
    public partial class PresetBase
    {
        readonly Dictionary<string, ComponentBase> tree = new Dictionary<string, ComponentBase>();

        public PresetBase()
        {
        }

        internal ComponentState ComponentState { get; } = new ComponentState(null);

        internal StateUtility StateUtility { get; } = new StateUtility();

        /// <summary>Tree index of each element name.</summary>
        protected internal Dictionary<string, string> ElementName { get; } = new Dictionary<string, string>();

        /// <summary>The elements by tree index, for presets that fill the tree by hand (elements["1-1"] = ...).</summary>
        protected internal Dictionary<string, ComponentBase> elements => tree;

        internal string ThemeBackgroundColorChip { get; set; }

        internal string ThemeBackgroundColorPreset { get; set; }

        internal UnitSize UnitSize { get; set; }

        internal UnitSize MinimumUnitSize { get; set; }

        internal UnitSize MaximumUnitSize { get; set; }

        /// <summary>The component this preset makes up, once attached.</summary>
        internal Component Owner { get; private set; }

        /// <summary>Puts <paramref name="element"/> at <paramref name="treeIndex"/> with no name (GetElement finds it by its index).</summary>
        protected internal void AddToElementTree(string treeIndex, ComponentBase element)
        {
            AddToElementTree(treeIndex, element, null);
        }

        /// <summary>Puts <paramref name="element"/> at <paramref name="treeIndex"/> under <paramref name="name"/>; a null element leaves the slot empty.</summary>
        protected internal void AddToElementTree(string treeIndex, ComponentBase element, string name)
        {
            if (name != null)
            {
                ElementName[name] = treeIndex;
            }
            if (element == null)
            {
                tree.Remove(treeIndex);
            }
            else
            {
                tree[treeIndex] = element;
                if (string.IsNullOrEmpty(element.Name) && name != null)
                {
                    element.Name = name;
                }
            }
        }

        /// <summary>The element of that name, else the element at that tree index ("1-2-1").</summary>
        internal ComponentBase GetElement(string name)
            => name != null && tree.TryGetValue(ElementName.TryGetValue(name, out var index) ? index : name, out var element) ? element : null;

        /// <summary>Adds an element made after the tree was hung to the element above it (or to the component).</summary>
        internal void AddToParent(ComponentBase element)
        {
            var index = tree.FirstOrDefault(pair => pair.Value == element).Key;
            var parent = index == null ? null : ParentOf(index);
            if (parent != null)
            {
                parent.Add(element);
            }
            else
            {
                Owner?.Add(element);
            }
        }

        /// <summary>A text box of this preset's look: its preset, colour preset, point size and alignment.</summary>
        internal TextBox CreateTextBox(string preset, string colorPreset, float pointSize, HorizontalAlignment horizontalAlign = HorizontalAlignment.Begin)
        {
            var textBox = new TextBox(preset)
            {
                PointSize = pointSize,
                HorizontalAlign = horizontalAlign,
                VerticalAlign = VerticalAlignment.Center,
            };
            textBox.ThemeColor["TextColor"].ColorPreset = colorPreset;
            return textBox;
        }

        /// <summary>Gives the component the preset's sizes and theme background.</summary>
        internal virtual void SetComponentProperty(Component component)
        {
            if (UnitSize != null && UnitSize.Width + UnitSize.Height > 0 && component.SizeWidth == 0 && component.SizeHeight == 0)
            {
                component.UnitSize = UnitSize;
            }
            if (MinimumUnitSize != null)
            {
                component.MinimumUnitSize = MinimumUnitSize;
            }
            if (MaximumUnitSize != null)
            {
                component.MaximumUnitSize = MaximumUnitSize;
            }
            component.ThemeBackgroundColorChip ??= ThemeBackgroundColorChip;
            component.ThemeBackgroundColorPreset ??= ThemeBackgroundColorPreset;
        }

        internal virtual void Destroy()
        {
            tree.Clear();
            ElementName.Clear();
            Owner = null;
        }

        /// <summary>Hangs the element tree under <paramref name="owner"/>, parents before children, siblings in index order.</summary>
        internal void Attach(Component owner)
        {
            Owner = owner;
            foreach (var pair in tree.OrderBy(p => Depth(p.Key)).ThenBy(p => p.Key, IndexComparer.Instance).ToList())
            {
                var parent = ParentOf(pair.Key);
                if (parent != null)
                {
                    parent.Add(pair.Value);
                }
                else
                {
                    // A root element left at its defaults takes the component's whole area.
                    var param = pair.Value.LayoutParam;
                    if (param.WidthResizePolicy == ResizePolicyTypes.Fixed && param.HeightResizePolicy == ResizePolicyTypes.Fixed
                        && pair.Value.SizeWidth == 0 && pair.Value.SizeHeight == 0)
                    {
                        param.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                        param.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                    }
                    owner.Add(pair.Value);
                }
            }
        }

        ComponentBase ParentOf(string index)
        {
            int cut = index.LastIndexOf('-');
            return cut < 0 ? null : tree.TryGetValue(index.Substring(0, cut), out var parent) ? parent : null;
        }

        static int Depth(string index) => index.Count(c => c == '-');

        /// <summary>Orders "1-2-10" after "1-2-9".</summary>
        sealed class IndexComparer : IComparer<string>
        {
            public static readonly IndexComparer Instance = new IndexComparer();

            public int Compare(string a, string b)
            {
                var x = a.Split('-');
                var y = b.Split('-');
                for (int i = 0; i < Math.Min(x.Length, y.Length); i++)
                {
                    int.TryParse(x[i], out int p);
                    int.TryParse(y[i], out int q);
                    if (p != q)
                    {
                        return p.CompareTo(q);
                    }
                }
                return x.Length.CompareTo(y.Length);
            }
        }
    }
}
