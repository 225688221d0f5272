// Stand-in for the UI toolkit's container: the children of a view or a layer, kept in order
// (first drawn first, the last on top), and the parent it hangs under.
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI
{
    public abstract class Container : Animatable
    {
        internal readonly List<View> children = new List<View>();
        internal Container parent;

        public List<View> Children => children;

        public uint ChildCount => (uint)children.Count;

        public uint GetChildCount() => (uint)children.Count;

        public View GetChildAt(uint index) => index < children.Count ? children[(int)index] : null;

        public Container GetParent() => parent;

        /// <summary>Adds the child last (on top), taking it from its former parent first; a child
        /// already held stays where it is (the toolkit does nothing then).</summary>
        public virtual void Add(View child)
        {
            if (child == null || child == this || child.parent == this)
            {
                return;
            }
            child.parent?.Remove(child);
            children.Add(child);
            child.parent = this;
            if (IsOnWindowNow())
            {
                child.ConnectToWindow(true);
            }
        }

        public virtual void Remove(View child)
        {
            if (child == null || child.parent != this)
            {
                return;
            }
            bool wasOn = child.IsOnWindowNow();
            children.Remove(child);
            child.parent = null;
            if (wasOn)
            {
                child.ConnectToWindow(false);
            }
        }

        /// <summary>Whether this container hangs in a shown window's tree.</summary>
        internal abstract bool IsOnWindowNow();

        /// <summary>The size that FillToParent children take, and where they are measured from.</summary>
        internal abstract Size ContentSize();

        internal abstract Vector2 ContentScreenPosition();

        internal void MoveChild(View child, int index)
        {
            if (children.Remove(child))
            {
                children.Insert(global::System.Math.Clamp(index, 0, children.Count), child);
            }
        }
    }
}
