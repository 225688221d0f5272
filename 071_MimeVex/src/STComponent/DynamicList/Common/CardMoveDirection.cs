namespace MimeVex.STComponent.DynamicList.Common
{
    /// <summary>The way a card moves in its list while the list is edited.</summary>
    public enum CardMoveDirection
    {
        Up,
        Down,
        Left,
        Right,
    }
}
