// Stand-in for the UI toolkit's RelativeVector4: four fractions (x, y, width, height of an image
// area, each 0 to 1), kept as given.
namespace Tizen.NUI
{
    public class RelativeVector4 : global::System.IDisposable
    {
        public RelativeVector4()
        {
        }

        public RelativeVector4(float x, float y, float z, float w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }

        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }
        public float W { get; set; }

        public void Dispose()
        {
        }
    }
}
