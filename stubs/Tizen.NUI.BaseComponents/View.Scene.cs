// Stand-in for the UI toolkit's view state that 3D scenes and their callers read: whether a view
// is enabled and on the window, whether its resources are loaded (ResourcesLoaded follows when
// they are: images and 3D models), its colour and scale as seen on the screen (its own times its
// parents'), its order among its siblings, and how an image fits its size.
using System;
using Tizen.NUI;

namespace Tizen.NUI.BaseComponents
{
    public partial class View
    {
        public bool IsEnabled { get; set; } = true;

        /// <summary>Whether the views inside this one can take the focus.</summary>
        public bool FocusableChildren { get; set; } = true;

        internal bool InUnfocusableParent()
        {
            for (var p = parent as View; p != null; p = p.parent as View)
            {
                if (!p.FocusableChildren)
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsOnWindow => IsOnWindowNow();

        /// <summary>Raised once the view's resources are loaded (images, models).</summary>
        public event EventHandler ResourcesLoaded;

        internal void RaiseResourcesLoaded() => ResourcesLoaded?.Invoke(this, EventArgs.Empty);

        /// <summary>Views without resources are ready.</summary>
        internal virtual bool ResourceReadyNow() => true;

        public bool IsResourceReady() => ResourceReadyNow();

        /// <summary>How an image fills the view's size.</summary>
        public SizeScalePolicyType SizeScalePolicy { get; set; } = SizeScalePolicyType.UseSizeSet;

        /// <summary>The colour with the opacity the view shows on the screen (its own times its parents').</summary>
        public Vector4 WorldColor
        {
            get
            {
                float r = Color.R, g = Color.G, b = Color.B, a = Color.A * Opacity;
                for (var p = parent as View; p != null; p = p.parent as View)
                {
                    r *= p.Color.R;
                    g *= p.Color.G;
                    b *= p.Color.B;
                    a *= p.Color.A * p.Opacity;
                }
                return new Vector4(r, g, b, a);
            }
        }

        /// <summary>The scale the view shows on the screen (its own times its parents').</summary>
        public Vector3 WorldScale
        {
            get
            {
                var s = new Vector3(Scale.X, Scale.Y, Scale.Z);
                for (var p = parent as View; p != null; p = p.parent as View)
                {
                    s = new Vector3(s.X * p.Scale.X, s.Y * p.Scale.Y, s.Z * p.Scale.Z);
                }
                return s;
            }
        }

        /// <summary>Moves the view just above a sibling (drawn after it).</summary>
        public void RaiseAbove(View target)
        {
            if (parent != null && target != null && target.parent == parent)
            {
                parent.MoveChild(this, target.SiblingOrder + (SiblingOrder < target.SiblingOrder ? 0 : 1));
            }
        }

        /// <summary>Moves the view just below a sibling (drawn before it).</summary>
        public void LowerBelow(View target)
        {
            if (parent != null && target != null && target.parent == parent)
            {
                parent.MoveChild(this, target.SiblingOrder - (SiblingOrder < target.SiblingOrder ? 1 : 0));
            }
        }
    }
}
