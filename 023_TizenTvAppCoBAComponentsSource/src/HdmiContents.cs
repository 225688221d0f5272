namespace Tizen.Tv.App.CoBA.Components.Source
{
    /// <summary>
    /// What a source's condition bits say its HDMI device plays (SourceInfo.Conditions): the bit
    /// of an Ultra HD Blu-ray player.
    /// </summary>
    public enum HdmiContents
    {
        None = 0,
        UHDBD = 0x1000,
    }
}
