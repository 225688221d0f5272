/*
 * Carries an event's type and the card component it concerns.
 */
using System;
using Tizen.TV.FLUX.Component;

namespace MimeVex.STComponent.DynamicList.Card
{
    public class CardEventArgs : EventArgs
    {
        public CardEventTypes EventType;
        public ComponentBase Card;
    }
}
