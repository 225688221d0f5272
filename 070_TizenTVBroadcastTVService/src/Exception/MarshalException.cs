namespace Tizen.TV.Broadcast.TVService.Exception
{
    /// <summary>
    /// Thrown when an argument cannot be written to, or a reply cannot be read from, a message of
    /// the TV service. MarshalHelperProxy.Run turns it into a failed call.
    /// </summary>
    public class MarshalException : global::System.Exception
    {
        public MarshalException(string message) : base(message)
        {
        }
    }
}
