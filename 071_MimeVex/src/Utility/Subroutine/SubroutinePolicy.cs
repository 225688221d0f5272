/*
 * Default scheduler policy: enabled, run work in 40 ms slices, and resume 100 ms after each slice.
 */
using System;

namespace MimeVex.Utility.Subroutine
{
    internal class SubroutinePolicy : ISubroutinePolicy
    {
        public bool Enabled { get; set; } = true;

        public TimeSpan Slice { get; set; } = TimeSpan.FromMilliseconds(40);

        public TimeSpan Interval { get; set; } = TimeSpan.FromMilliseconds(100);
    }
}
