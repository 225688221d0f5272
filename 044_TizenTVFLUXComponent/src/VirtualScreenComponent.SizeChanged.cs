/*
 * Raises SizeChangedFinished with the unit size after each relayout, hooking the component's
 * Relayout event once, when the first handler is added.
 */
using System;

namespace Tizen.TV.FLUX.Component
{
    public partial class VirtualScreenComponent
    {
        EventHandler<ContainerComponent.SizeChangedFinishedArgs> sizeChangedFinished;
        /// <summary>
        /// Stays true after every handler is removed, so Relayout is never hooked twice.
        /// </summary>
        bool watchingSize;

        /// <summary>Raised after the component is laid out (its size may have changed), with its unit size.</summary>
        public event EventHandler<ContainerComponent.SizeChangedFinishedArgs> SizeChangedFinished
        {
            add
            {
                if (!watchingSize)
                {
                    watchingSize = true;
                    // The delegate field is read when Relayout fires, so handlers added later are
                    // called too.
                    Relayout += (s, e) => sizeChangedFinished?.Invoke(this, new ContainerComponent.SizeChangedFinishedArgs(UnitSize));
                }
                sizeChangedFinished += value;
            }
            remove
            {
                sizeChangedFinished -= value;
            }
        }
    }
}
