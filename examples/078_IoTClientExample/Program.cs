// Example of 078 (the IoT hub client): with a hub service that is connected and holds a home
// model that the example writes (one place, a group, three devices, a mode), creates the client
// through ClientFactory and reads the model through it.
using System;
using System.IO;
using System.Linq;
using Tizen.TV.Service.IoT.Client;

static class Program
{
    /// <summary>
    /// Two devices belong to group-1, the bulb has no group, and the mode holds only the lamp.
    /// FindDevice below is called with these ids.
    /// </summary>
    const string Home = @"{
      ""Places"": [{ ""Id"": ""place-1"", ""Name"": ""Home"" }],
      ""Groups"": [{ ""Id"": ""group-1"", ""Name"": ""Living room"", ""PlaceId"": ""place-1"", ""Devices"": [""dev-lamp-01"", ""dev-plug-02""] }],
      ""Devices"": [
        { ""Id"": ""dev-lamp-01"", ""Name"": ""Lamp"", ""Nickname"": ""Reading lamp"", ""DeviceType"": ""oic.d.light"", ""State"": ""Online"", ""PlaceId"": ""place-1"", ""GroupId"": ""group-1"",
          ""Resources"": [{ ""URI"": ""/switch/0"", ""value"": true }] },
        { ""Id"": ""dev-plug-02"", ""Name"": ""Plug"", ""DeviceType"": ""oic.d.smartplug"", ""State"": ""Offline"", ""PlaceId"": ""place-1"", ""GroupId"": ""group-1"" },
        { ""Id"": ""dev-bulb-03"", ""Name"": ""Bulb"", ""DeviceType"": ""oic.d.light"", ""State"": ""Online"", ""PlaceId"": ""place-1"" }],
      ""Modes"": [{ ""Id"": ""mode-1"", ""Name"": ""Movie night"", ""PlaceId"": ""place-1"", ""Devices"": [""dev-lamp-01""] }]
    }";

    static int Main()
    {
        StubHost.Native.Install(AppContext.BaseDirectory);
        // The model goes to a temp file named by process id, is handed to the host as
        // iot.clientinfo, and is deleted at the end.
        string file = Path.Combine(Path.GetTempPath(), "iot-home-" + Environment.ProcessId + ".json");
        File.WriteAllText(file, Home);
        StubHost.Host.Settings["iot.connected"] = "1";
        StubHost.Host.Settings["iot.clientinfo"] = file;

        IClient client = ClientFactory.Create();
        Console.WriteLine("status: " + client.GetClientStatus() + ", connected: " + client.GetConnectionStatus());
        // Places are ordered by name, and each prints its groups with their device counts; with
        // this model that is Living room with 2.
        foreach (IPlace place in client.Places(OrderingOption.Name))
        {
            Console.WriteLine("place: " + place.Name + ", groups: " + string.Join(", ", place.Groups.Select(g => g.Name + " (" + g.Devices.Count() + " devices)")));
        }
        Console.WriteLine("devices by name: " + string.Join(", ", client.Devices(OrderingOption.Name).Select(d => d.Name + " " + d.Status)));
        // Unordered and filtered by the device type oic.d.light: with this model, Lamp and Bulb.
        Console.WriteLine("lights: " + string.Join(", ", client.Devices(OrderingOption.None, "oic.d.light").Select(d => d.Name)));
        Console.WriteLine("connected device types: " + string.Join(", ", client.ConnectedDeviceTypes));
        IDevice lamp = client.FindDevice("dev-lamp-01");
        // The model sets /switch/0 to true for the lamp.
        Console.WriteLine("lamp: " + lamp.Nickname + ", /switch/0 = " + lamp.GetResource("/switch/0"));
        Console.WriteLine("modes: " + string.Join(", ", client.Modes(OrderingOption.None).Select(m => m.Name + " [" + string.Join(" ", m.Devices.Select(d => d.Name)) + "]")));
        // dev-none-09 is absent from the model; the catch prints the ClientException's message.
        try
        {
            client.FindDevice("dev-none-09");
        }
        catch (ClientException e)
        {
            Console.WriteLine("FindDevice(dev-none-09): " + e.Message);
        }
        // The client goes back to the factory before the model file is removed.
        ClientFactory.Destroy(client);
        File.Delete(file);
        return 0;
    }
}
