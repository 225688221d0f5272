/*
 * Holds a view's position, size, pivot and scale type, plus a geometry-only JSON shape without
 * pivot or scale.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Tizen.TV.FLUX;

namespace VisualController
{
    public class ViewInfo
    {
        public int x;
        public int y;
        public int width;
        public int height;
        public int pivotX;
        public int pivotY;
        /// <summary>
        /// Serializes scaleType as its enum name rather than its number.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public ScreenScaleType scaleType;

        /// <summary>
        /// Copies all seven fields from the argument; a null argument throws.
        /// </summary>
        public void SetData(ViewInfo viewInfo)
        {
            x = viewInfo.x;
            y = viewInfo.y;
            width = viewInfo.width;
            height = viewInfo.height;
            pivotX = viewInfo.pivotX;
            pivotY = viewInfo.pivotY;
            scaleType = viewInfo.scaleType;
        }
    }

    public class ViewInfoJson
    {
        public int x;
        public int y;
        public int width;
        public int height;
    }
}
