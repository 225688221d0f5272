namespace MimeVex.STComponent.ViewModels.Items
{
    /// <summary>What a summary card shows.</summary>
    public enum SummaryCardType
    {
        Weather,
    }
}
