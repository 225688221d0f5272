/*
 * Holds an integer width and height. ToString writes them as Width,Height, with a comma and no
 * spaces.
 */
namespace Tizen.TV.System.EzblendingControl
{
    public struct Size
    {
        public int Width;
        public int Height;

        public Size(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public override string ToString()
        {
            return Width.ToString() + "," + Height.ToString();
        }
    }
}
