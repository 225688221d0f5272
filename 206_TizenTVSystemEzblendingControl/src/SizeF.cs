/*
 * Holds a float width and height, such as the two sizes that EBInfo stores. ToString writes them
 * as Width,Height in the current culture's number format.
 */
namespace Tizen.TV.System.EzblendingControl
{
    public struct SizeF
    {
        public float Width;
        public float Height;

        public SizeF(float width, float height)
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
