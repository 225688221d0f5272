using System;

namespace Tizen.TV.FLUX.Component
{
    public partial class ContainerComponent
    {
        /// <summary>A container's (or virtual screen's) new size, in units, once it has settled.</summary>
        public class SizeChangedFinishedArgs : EventArgs
        {
            public SizeChangedFinishedArgs(UnitSize unitSize)
            {
                UnitSize = unitSize;
            }

            public UnitSize UnitSize { get; }
        }
    }
}
