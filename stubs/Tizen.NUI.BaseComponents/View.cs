// Stand-in for the UI toolkit's view: its properties kept as set (position, size, anchors, colours,
// image, opacity, visibility, resize policies, focus neighbours), its children kept in order, and
// the geometry that focus moves by. Nothing is drawn; the launcher's `dump` prints the tree.
using System;
using System.Collections.Generic;
using Tizen.NUI;

namespace Tizen.NUI.BaseComponents
{
    public partial class View : Container
    {
        static uint nextId = 1;

        Position position = new Position(0, 0, 0);
        Size size = new Size(0, 0, 0);
        bool visible = true;

        public View()
        {
            ID = nextId++;
        }

        public enum FocusDirection
        {
            Left,
            Right,
            Up,
            Down,
            PageUp,
            PageDown,
        }

        public uint ID { get; }
        public string Name { get; set; } = "";

        public Position Position
        {
            get => new Position(position.X, position.Y, position.Z);
            set => position = value == null ? new Position() : new Position(value.X, value.Y, value.Z);
        }

        public Position2D Position2D
        {
            get => new Position2D((int)position.X, (int)position.Y);
            set => position = new Position(value?.X ?? 0, value?.Y ?? 0, position.Z);
        }

        public float PositionX { get => position.X; set => position = new Position(value, position.Y, position.Z); }
        public float PositionY { get => position.Y; set => position = new Position(position.X, value, position.Z); }
        public float PositionZ { get => position.Z; set => position = new Position(position.X, position.Y, value); }

        public Size Size
        {
            get => new Size(size.Width, size.Height, size.Depth);
            set => SetSize(value == null ? new Size() : new Size(value.Width, value.Height, value.Depth));
        }

        public Size2D Size2D
        {
            get => new Size2D((int)size.Width, (int)size.Height);
            set => SetSize(new Size(value?.Width ?? 0, value?.Height ?? 0, size.Depth));
        }

        public float SizeWidth { get => size.Width; set => SetSize(new Size(value, size.Height, size.Depth)); }
        public float SizeHeight { get => size.Height; set => SetSize(new Size(size.Width, value, size.Depth)); }

        public Position ParentOrigin { get; set; } = Tizen.NUI.ParentOrigin.TopLeft;
        public Position PivotPoint { get; set; } = Tizen.NUI.PivotPoint.Center;
        public bool PositionUsesPivotPoint { get; set; }

        public Vector3 Scale { get; set; } = new Vector3(1, 1, 1);
        public float ScaleX { get => Scale.X; set => Scale = new Vector3(value, Scale.Y, Scale.Z); }
        public float ScaleY { get => Scale.Y; set => Scale = new Vector3(Scale.X, value, Scale.Z); }
        public float ScaleZ { get => Scale.Z; set => Scale = new Vector3(Scale.X, Scale.Y, value); }
        public bool InheritScale { get; set; } = true;
        public Rotation Orientation { get; set; } = new Rotation();

        public Color BackgroundColor { get; set; }
        public string BackgroundImage { get; set; }
        public Color Color { get; set; } = Color.White;
        public float Opacity { get; set; } = 1;
        public float CornerRadius { get; set; }
        public ClippingModeType ClippingMode { get; set; }

        public HorizontalAlignmentType CellHorizontalAlignment { get; set; }
        public VerticalAlignmentType CellVerticalAlignment { get; set; }

        public ResizePolicyType WidthResizePolicy { get; set; } = ResizePolicyType.Fixed;
        public ResizePolicyType HeightResizePolicy { get; set; } = ResizePolicyType.Fixed;
        public Vector3 SizeModeFactor { get; set; } = new Vector3(1, 1, 1);
        public Extents Padding { get; set; } = new Extents();
        public Extents Margin { get; set; } = new Extents();
        public Size2D MinimumSize { get; set; } = new Size2D();
        public Size2D MaximumSize { get; set; } = new Size2D(int.MaxValue, int.MaxValue);

        public bool Focusable { get; set; }
        public bool Sensitive { get; set; } = true;
        public bool LeaveRequired { get; set; }
        public View UpFocusableView { get; set; }
        public View DownFocusableView { get; set; }
        public View LeftFocusableView { get; set; }
        public View RightFocusableView { get; set; }

        public bool Visibility => visible;

        /// <summary>Where the view's top-left corner is on the screen.</summary>
        public Vector2 ScreenPosition => ScreenTopLeft();

        /// <summary>
        /// CurrentPosition and CurrentSize return their values as soon as they are set in this
        /// stub, while in the real toolkit these current values change only after the next update.
        /// </summary>
        public Position CurrentPosition => Position;

        public Size CurrentSize => LayoutSize();

        public virtual Size2D NaturalSize2D => new Size2D(0, 0);

        public int SiblingOrder
        {
            get => parent == null ? 0 : parent.children.IndexOf(this);
            set => parent?.MoveChild(this, value);
        }

        public void Show() => SetVisible(true);

        public void Hide() => SetVisible(false);

        void SetVisible(bool value)
        {
            if (visible == value)
            {
                return;
            }
            visible = value;
            VisibilityChanged?.Invoke(this, new VisibilityChangedEventArgs { View = this, Visibility = value });
        }

        public override void Add(View child) => base.Add(child);

        public override void Remove(View child) => base.Remove(child);

        public void Unparent() => parent?.Remove(this);

        public View FindChildByName(string childName)
        {
            foreach (var child in children)
            {
                if (child.Name == childName)
                {
                    return child;
                }
                var found = child.FindChildByName(childName);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public void RaiseToTop() => parent?.MoveChild(this, int.MaxValue);

        public void LowerToBottom() => parent?.MoveChild(this, 0);

        public void Raise() => parent?.MoveChild(this, SiblingOrder + 1);

        public void Lower() => parent?.MoveChild(this, SiblingOrder - 1);

        public bool HasFocus() => FocusManager.Instance.GetCurrentFocusView() == this;

        void SetSize(Size value)
        {
            bool changed = !value.Equals(size);
            size = value;
            if (changed && IsOnWindowNow())
            {
                RequestRelayout();
            }
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }
            Unparent();
            base.Dispose(type);
        }
    }
}
