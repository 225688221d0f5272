internal static partial class Interop
{
    internal static partial class Libraries
    {
        /// <summary>The device's SmartThings client library: the connection, the account and the device calls.</summary>
        internal const string SmartThingsClient = "libgarvotix-client.so";

        /// <summary>The same library's cache of device details, groups and scenes.</summary>
        internal const string GarvoTixClient = "libgarvotix-client.so";
    }
}
