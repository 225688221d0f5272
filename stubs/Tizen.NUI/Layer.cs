// Stand-in for the UI toolkit's layer: a full-window container of views in the window's stack of
// layers (the last on top).
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI
{
    public class Layer : Container
    {
        internal Window window;
        bool visible = true;

        public Layer()
        {
        }

        public string Name { get; set; } = "";

        public bool Visibility => visible;

        public void Show() => visible = true;

        public void Hide() => visible = false;

        public void SetTouchConsumed(bool consume) => TouchConsumed = consume;

        internal bool TouchConsumed { get; private set; }

        public void RaiseToTop() => window?.MoveLayer(this, int.MaxValue);

        public void LowerToBottom() => window?.MoveLayer(this, 0);

        public void Raise() => window?.MoveLayer(this, window.LayerIndex(this) + 1);

        public void Lower() => window?.MoveLayer(this, window.LayerIndex(this) - 1);

        internal override bool IsOnWindowNow() => window != null;

        internal override Size ContentSize()
        {
            var s = (window ?? Window.Instance).WindowSize;
            return new Size(s.Width, s.Height, 0);
        }

        internal override Vector2 ContentScreenPosition() => new Vector2(0, 0);

        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }
            window?.RemoveLayer(this);
            base.Dispose(type);
        }
    }
}
