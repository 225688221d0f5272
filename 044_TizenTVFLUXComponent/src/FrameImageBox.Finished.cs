using System;

namespace Tizen.TV.FLUX.Component
{
    public partial class FrameImageBox
    {
        public class FinishedEventArgs : EventArgs
        {
        }

        /// <summary>Raised when a play of the frames reaches its last frame.</summary>
        public event EventHandler<FinishedEventArgs> Finished;
    }
}
