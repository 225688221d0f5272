/*
 * Represents a screen rectangle and builds scaled, aligned rectangles inside a base rectangle. The
 * base defaults to a full 1920x1080 frame. MakeRect scales the base size by a percentage and
 * rounds each side up to an even number. It then offsets the result left, centre or right, and
 * top, centre or bottom, within the base.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.ScreenOnScreen.VirtualScreen
{
    public class VSRect
    {
        public int x;
        public int y;
        public int w;
        public int h;
        public VSRect(int _x, int _y, int _w, int _h)
        {
            x = _x;
            y = _y;
            w = _w;
            h = _h;
        }

        public override string ToString()
        {
            return string.Format("[X:{0} Y:{1} W:{2} h:{3}]",x,y,w,h);
        }
        
        public static VSRect DefaultRect()
        {
            return new VSRect(0,0,1920,1080);
        }

        public static VSRect MakeRect(VAlignType valign, HAlignType halign, int ratio, VSRect baserect = null)
        {
            if (baserect == null)
                baserect = DefaultRect();

            FSLogger.Info($"{baserect}, V:{valign}, H:{halign}, {ratio}%");
            // Ratios outside 10 to 200 percent are logged, and the base rectangle object itself is
            // returned, not a copy.
            if (ratio < 10 || 200 < ratio)
            {
                FSLogger.Exception(new global::System.Exception($"size is invalid ({ratio})"));
                return baserect;
            }

            VSRect new_rect = new VSRect(baserect.x, baserect.y, baserect.w, baserect.h);
            // Integer division truncates. Example: 1920 x 33 / 100 = 633, rounded up below to 634;
            // 1080 x 33 / 100 = 356, already even.
            new_rect.w = new_rect.w * ratio / 100 ;
            new_rect.h = new_rect.h * ratio / 100;

            new_rect.w = new_rect.w % 2 == 0? new_rect.w : new_rect.w + 1;
            new_rect.h = new_rect.h % 2 == 0? new_rect.h : new_rect.h + 1;

            // Ratios above 100 pass only on a small enough base. Example: 150% of 1280x720 gives
            // 1920x1080, while 101% of the default gives width 1939 and is rejected.
            if (new_rect.w > 1920 || new_rect.h > 1080)
            {
                FSLogger.Exception(new global::System.Exception($"caculated rect is invalid ({new_rect})"));
                return baserect;
            }

            switch (halign)
            {
                case HAlignType.Left:
                    break;
                case HAlignType.Center:
                    // Offsets are added to the base origin. Example: 50% of the default gives
                    // 960x540 at x = 480, y = 270.
                    new_rect.x += (baserect.w - new_rect.w) / 2;
                    break;
                case HAlignType.Right:
                    new_rect.x += baserect.w - new_rect.w;
                    break;
            }

            switch (valign)
            {
                case VAlignType.Top:
                    break;
                case VAlignType.Center:
                    new_rect.y += (baserect.h - new_rect.h) / 2;
                    break;
                case VAlignType.Bottom:
                    new_rect.y += baserect.h - new_rect.h;
                    break;
            }
            FSLogger.Info($"new Rect:{new_rect}");
            return new_rect;
        }
    }
}
