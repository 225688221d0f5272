namespace Tizen.TV.Connectivity.TIM
{
    /// <summary>
    /// Values must match the native state codes; Ready is 0 and the rest count up from it.
    /// </summary>
    public enum State
    {
        Ready = 0x00,
        Scanning,
        Requesting,
        NotReady,

        // The names the multi-view setup app (102) uses: nothing going on, a connection asked for.
        Idle = Ready,
        Connecting = Requesting,
        // The name the multi-view plug-in (037) gives the start: nothing going on.
        None = Ready,
    }

    public enum RequestInitiatingResult
    {
        Success = 0,
        ErrorRequestingFailed = 1,
        PlatformErrorNotRegistered = 2,
        ErrorUnknown = 3,
        ErrorInvalidCommand = 4,
        ErrorNotSupportedCommand = 5,
        ErrorAlreadyConnected = 6,
        ErrorVerificationFailed = 7,
        ErrorNotTapped = 8,
        ErrorNotStartedDex = 9,
        ErrorNotStartedMirroring = 10,
    }

    /// <summary>
    /// The ordinal, not the number in the name, is sent to native code.
    /// </summary>
    public enum AdvInterval
    {
        Interval_50 = 0,
        Interval_100,
        Interval_150,
        Interval_200,
        Interval_300,

        // The name the multi-view setup app (102) uses: the first (0) interval.
        Default = Interval_50,
        // The name the workspace's TIM controller (018) uses: the lowest advertising rate.
        Low = Interval_300,
        // The names the multi-view plug-in (037) uses. (the interval while scanning)
        Scan = Interval_50,
    }
}
