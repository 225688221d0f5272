namespace SmartView
{
    /// <summary>The outcome of an asynchronous SmartView call: its result, or the error that stopped it.</summary>
    public delegate void OnResultHandler<T>(T result, Error error);

    /// <summary>An error of a channel.</summary>
    public delegate void OnErrorHandler(Error error);
}
