namespace PanelKeyApp.Core.Shared
{
    /// <summary>The keys of the TV's panel.</summary>
    public enum PanelKeyId
    {
        Enter,
        Exit,
        Up,
        Down,
        Minus,
        Plus,
    }
}
