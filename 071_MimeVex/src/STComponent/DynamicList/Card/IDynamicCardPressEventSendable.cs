using System;

namespace MimeVex.STComponent.DynamicList.Card
{
    /// <summary>
    /// A card that tells its list of a press of the OK key on it, short or long.
    /// </summary>
    public interface IDynamicCardPressEventSendable
    {
        event EventHandler<PressEventArgs> ReturnPress;

        event EventHandler<PressEventArgs> LongReturnPress;

        public class PressEventArgs : EventArgs
        {
        }
    }
}
