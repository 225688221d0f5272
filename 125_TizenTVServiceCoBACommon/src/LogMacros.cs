namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// The values FSLogger's C-style calls take for a number they do not print (as the callers
    /// that write the literal 9999999L do).
    /// </summary>
    public static class LogMacros
    {
        public const long DEC_VAL = 9999999L;
    }
}
