namespace MimeVex.STComponent.DynamicList.Card
{
    /// <summary>What happened to a card of a dynamic list (CardEventArgs.EventType).</summary>
    public enum CardEventTypes
    {
        Create,
        Add,
        Remove,
    }
}
