/*
 * Integer grid coordinate for list items, where (-1,-1) marks an invalid position and every
 * arithmetic operator returns that marker whenever an operand is invalid or a Position2D is null.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;

namespace MimeVex.STComponent.DynamicList.Common
{
    public struct ItemGridPosition
    {
        public static readonly ItemGridPosition INVALID_POSITION = new ItemGridPosition(-1, -1);

        public int X;
        public int Y;
        public ItemGridPosition(int x, int y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// Compares field by field with (-1,-1), so any computed result that lands on (-1,-1) also
        /// reads as invalid: (0,0) - (1,1) or the negation of (1,1) both give an invalid position.
        /// </summary>
        public bool Valid()
        {
            return !(Equals(INVALID_POSITION));
        }

        public static ItemGridPosition operator +(ItemGridPosition val)
        {
            return val;
        }

        public static ItemGridPosition operator -(ItemGridPosition val)
        {
            if (!val.Valid())
            {
                return ItemGridPosition.INVALID_POSITION;
            }
            return new ItemGridPosition(-val.X, -val.Y);
        }

        public static ItemGridPosition operator +(ItemGridPosition lhs, ItemGridPosition rhs)
        {
            if (!lhs.Valid() || !rhs.Valid())
            {
                return ItemGridPosition.INVALID_POSITION;
            }
            return new ItemGridPosition(lhs.X + rhs.X, lhs.Y + rhs.Y);
        }
 
        public static ItemGridPosition operator -(ItemGridPosition lhs, ItemGridPosition rhs)
        {
            if (!lhs.Valid() || !rhs.Valid())
            {
                return ItemGridPosition.INVALID_POSITION;
            }
            return new ItemGridPosition(lhs.X - rhs.X, lhs.Y - rhs.Y);
        }

        /// <summary>
        /// Offsets by a Position2D: for example, (2,3) + (1,-1) gives (3,2).
        /// </summary>
        public static ItemGridPosition operator +(ItemGridPosition lhs, Position2D rhs)
        {
            if (!lhs.Valid() || rhs is null)
            {
                return ItemGridPosition.INVALID_POSITION;
            }
            return new ItemGridPosition(lhs.X + rhs.X, lhs.Y + rhs.Y);
        }

        public static ItemGridPosition operator -(ItemGridPosition lhs, Position2D rhs)
        {
            if (!lhs.Valid() || rhs is null)
            {
                return ItemGridPosition.INVALID_POSITION;
            }
            return new ItemGridPosition(lhs.X - rhs.X, lhs.Y - rhs.Y);
        }
    }
}
