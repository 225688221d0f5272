namespace Tizen.TV.Service.IoT.Client
{
    /// <summary>
    /// Entry point for apps: Create gives an IClient that is already initialized (connected to
    /// the hub service and subscribed to its events); Destroy tears it down.
    /// </summary>
    public static class ClientFactory
    {
        public static IClient Create()
        {
            IoTClient client = new IoTClient();
            client.Init();
            return client;
        }

        public static void Destroy(IClient client)
        {
            if (client != null)
            {
                client.RemoveAllClientEventHandler();
                client.Deinit();
            }
        }
    }
}
