/*
 * Holds one integer pixel position X, Y with a double value L, the form of sample that LED.Add
 * takes.
 */
namespace Tizen.TV.System.EzblendingControl
{
    public struct LEDPosition
    {
        public int X;
        public int Y;
        public double L;

        public LEDPosition(int x, int y, double l)
        {
            X = x;
            Y = y;
            L = l;
        }
    }
}
