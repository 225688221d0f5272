namespace Tizen.TV.Service.CoBA.BPI.Type
{
    /// <summary>The tuner of the TV (the platform's tuner function numbers).</summary>
    public enum TunerType
    {
        None = 0,
        Atsc = 1,
    }
}
