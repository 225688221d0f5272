using System;

namespace MimeVex.Utility.Subroutine
{
    /// <summary>
    /// How a subroutine runs its work on the main loop: whether it is cut up, how long each slice
    /// may run and the pause between slices.
    /// </summary>
    public interface ISubroutinePolicy
    {
        bool Enabled { get; set; }

        TimeSpan Slice { get; set; }

        TimeSpan Interval { get; set; }
    }
}
