using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX
{
    /// <summary>Where views stand on the screen.</summary>
    public static class TransformationUtil
    {
        /// <summary>The view's edges on the screen in pixels: left, top, right, bottom.</summary>
        public static Vector4 GetScreenExtents(View view)
        {
            if (view == null)
            {
                return new Vector4(0, 0, 0, 0);
            }
            var position = view.ScreenPosition;
            var size = view.CurrentSize;
            return new Vector4(position.X, position.Y, position.X + size.Width, position.Y + size.Height);
        }
    }
}
