/*
 * Public entry point that pairs construction with setup. Create builds a Client and runs Init, by
 * default with every service type. Destroy runs Deinit, but only after logging an error and
 * returning early if the IClient is not this library's Client.
 */
namespace Tizen.TV.GarvaVel
{
    public class ClientFactory
    {
        public static IClient Create(string clientName, ServiceTypes serviceFlag = ServiceTypes.All)
        {
            Logger.Info("Create() Start");
            var client = new Client(clientName);
            client?.Init(serviceFlag);
            Logger.Info("Create() End");

            return client;
        }
        public static void Destroy(IClient iClient)
        {
            Logger.Info("Destroy() Start");
            var client = iClient as Client;
            if (client == null)
            {
                Logger.Error("client null!");
                return;
            }
            client?.Deinit();
            Logger.Info("Destroy() End");
        }
    }
}
