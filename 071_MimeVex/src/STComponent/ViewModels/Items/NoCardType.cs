namespace MimeVex.STComponent.ViewModels.Items
{
    /// <summary>The tab whose empty state a no-item card shows.</summary>
    public enum NoCardType
    {
        Favorite,
        Device,
        Automation,
        Life,
    }
}
