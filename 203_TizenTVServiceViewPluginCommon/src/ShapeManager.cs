using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    /// <summary>
    /// The outline of each tile (by tile id) as its plug-in gave it: the placeholder shown before
    /// a tile's view exists takes the same size and shape.
    /// </summary>
    public class ShapeManager : Singleton<ShapeManager>
    {
        public enum Shape
        {
            None,
            Rectangle,
            RoundedRectangle,
            Circle,
            Ellipse,
        }

        private readonly Dictionary<string, (int width, int height, Shape shape)> shapes = new Dictionary<string, (int, int, Shape)>();

        private ShapeManager()
        {
        }

        public void SetShape(string tileId, int width, int height, Shape shape)
        {
            if (string.IsNullOrEmpty(tileId))
            {
                return;
            }
            lock (shapes)
            {
                shapes[tileId] = (width, height, shape);
            }
        }

        public bool GetShape(string tileId, out int width, out int height, out Shape shape)
        {
            lock (shapes)
            {
                if (tileId != null && shapes.TryGetValue(tileId, out var value))
                {
                    width = value.width;
                    height = value.height;
                    shape = value.shape;
                    return true;
                }
            }
            width = 0;
            height = 0;
            shape = Shape.None;
            return false;
        }
    }
}
