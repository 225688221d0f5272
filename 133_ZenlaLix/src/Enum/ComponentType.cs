namespace ZenlaLix.Enum
{
    /// <summary>The presets of the mini device card, by name.</summary>
    public enum ComponentType
    {
        C_STMiniCard_Device1,
        C_STMiniCard_Device2,
    }
}
