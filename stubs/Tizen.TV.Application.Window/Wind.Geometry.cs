// Stand-in for the TV's extra native windows, continued: the image a layout (edje) part shows and
// the window's place and size on the screen, kept (nothing is drawn).
namespace Tizen.TV.Application.Window
{
    public partial class Wind
    {
        public string EdjeImagePart { get; private set; }
        public string EdjeImagePath { get; private set; }
        public (int X, int Y, int W, int H) Geometry { get; private set; }

        public void SetWindEdjeImageContent(string part, string path)
        {
            EdjeImagePart = part;
            EdjeImagePath = path;
        }

        public void SetWindGeometry(int x, int y, int w, int h) => Geometry = (x, y, w, h);
    }
}
