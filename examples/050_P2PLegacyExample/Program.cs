// Example of 050 (P2PLegacyManager): sets up the TV's Wi-Fi Direct group owner (SSID, passphrase,
// security), activates it, reads its state, and shuts it down; a call after that is refused.
using System;
using Tizen.TV.Network.P2PLegacy;

static class Program
{
    static int Main(string[] args)
    {
        if (StubHost.Preload.Relaunched(args, out int code))
        {
            return code;
        }
        StubHost.Native.Install(AppContext.BaseDirectory);

        P2PLegacyManager.Initialize();
        P2PLegacyManager.SSID = "DIRECT-TV-Living";
        P2PLegacyManager.Passphrase = "living-room-42";
        P2PLegacyManager.SecurityType = P2PLegacySecurityType.TypeWpaPsk;
        P2PLegacyManager.Activate();
        Console.WriteLine("State: " + P2PLegacyManager.State + ", MAC: '" + P2PLegacyManager.MacAddress + "'");
        P2PLegacyManager.Deactivate();
        P2PLegacyManager.DeInitialize();
        try
        {
            Console.WriteLine("State: " + P2PLegacyManager.State);
        }
        catch (Exception e)
        {
            Console.WriteLine("State after DeInitialize: refused, " + e.GetType().Name + " " + e.Message);
        }
        return 0;
    }
}
