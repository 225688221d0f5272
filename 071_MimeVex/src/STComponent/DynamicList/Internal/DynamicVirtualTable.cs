/*
 * Keeps an item-packing grid of rows, each an int array ColumnCount wide, where -1 marks a free
 * cell and any other value is the index of the item covering it. Rows are appended on first
 * access, so callers can search or write below the current end. FindAvailableSlot finds a free
 * rectangle and AssignSlot fills it.
 */
using MimeVex.STComponent.DynamicList.Common;
using System.Collections.Generic;
using System.Linq;

namespace MimeVex.STComponent.DynamicList.Internal
{
    internal sealed class DynamicVirtualTable
    {
        public int ColumnCount { get; set; }

        private List<int[]> data { get; set; } = new List<int[]>();

        public int[] this[int row]
        {
            get
            {
                return GetOrAssignRow(row);
            }
        }

        public int Count
        {
            get
            {
                return data.Count;
            }
        }

        public bool TryGetRow(int index, out int[] row)
        {
            if (index < 0 || data.Count <= index)
            {
                row = null;
                return false;
            }

            row = data[index];
            return true;
        }

        /// <summary>
        /// Writes the index into every cell of the rectangle and creates rows as needed; existing
        /// values are overwritten without a check.
        /// </summary>
        public void AssignSlot(ItemGridPosition slot, ItemGridSize size, int index)
        {
            for (int h = slot.Y; h < slot.Y + size.Height; h++)
            {
                var rowData = GetOrAssignRow(h);

                for (int w = slot.X; w < slot.X + size.Width; w++)
                {
                    rowData[w] = index;
                }
            }
        }

        /// <summary>
        /// Counts free cells in a row from left to right and restarts the count at an occupied
        /// cell; the first run that reaches the width gives X = i + 1 - width. Example: row [0, 0,
        /// -1, -1] with width 2 reaches 2 at i = 3, so X = 2. If no run fits, the search goes on to
        /// the next row, including new empty rows.
        /// </summary>
        public ItemGridPosition FindAvailableSlot(ItemGridSize size, int rowHead = 0)
        {
            var horzSpan = size.Width;
            while (true)
            {
                var rowData = GetOrAssignRow(rowHead);
                int horzSlot = 0;

                for (int i = 0; i < ColumnCount; i++)
                {
                    if (rowData[i] != -1)
                    {
                        horzSlot = 0;
                    }
                    else
                    {
                        horzSlot += 1;
                    }

                    if (size.Width <= horzSlot)
                    {
                        return new ItemGridPosition(i + 1 - horzSpan, rowHead);
                    }
                }

                ++rowHead;
            }
        }

        /// <summary>
        /// Appends rows filled with -1 until the requested index exists.
        /// </summary>
        private int[] GetOrAssignRow(int row)
        {
            while (data.Count <= row)
            {
                data.Add(Enumerable.Repeat(-1, ColumnCount).ToArray());
            }

            return data[row];
        }
    }
}
