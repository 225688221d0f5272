using System;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>The value a slider moved to.</summary>
    public class ValueChangedArgs : EventArgs
    {
        public int Value { get; set; }
    }
}
