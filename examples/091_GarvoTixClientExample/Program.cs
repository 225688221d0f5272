// Example of 091 (the GarvoTix SmartThings client): with a signed-in account and a cloud that the
// example describes in settings (three devices, a group with a subgroup, a scene), connects,
// reads the devices, groups and scenes through SmartThingsClient, runs the scene and disconnects.
using System;
using System.Linq;
using Quavilor.Tizen.GarvoTix.Client;

static class Program
{
    static int Main()
    {
        StubHost.Native.Install(AppContext.BaseDirectory);
        var settings = StubHost.Host.Settings;
        settings["garvotix.user"] = "user-7";
        settings["garvotix.device.0"] = "dev-1|Lamp|Reading lamp|oic.d.light|/switch/0,/dimming/0|1|group-1";
        settings["garvotix.device.1"] = "dev-2|Plug||oic.d.smartplug|/switch/0|0|group-2";
        settings["garvotix.device.2"] = "dev-3|Speaker||oic.d.speaker|/audio/0|1|";
        settings["garvotix.group.0"] = "group-1|Living room|dev-1|";
        settings["garvotix.group.1"] = "group-2|Desk|dev-2|group-1";
        settings["garvotix.scene.0"] = "scene-1|{\"name\":\"Movie time\"}";

        ConnectionStatus status = SmartThingsClient.ConnectAsync().Result;
        Console.WriteLine("ConnectAsync: " + status + ", signed in: " + SmartThingsClient.IsSignedIn + " as " + SmartThingsClient.ConnectedUserId);
        foreach (Device device in SmartThingsClient.GetDevices())
        {
            Console.WriteLine("device: " + device.Id + " " + device.Name + " '" + device.Nick + "' " + device.CloudDeviceState
                + " types " + string.Join(",", device.DeviceTypes) + " resources " + string.Join(",", device.Resources.Select(r => r.Uri)));
        }
        foreach (Group group in SmartThingsClient.GetGroups())
        {
            Console.WriteLine("group: " + group.Name + " devices " + string.Join(",", group.DeviceList)
                + " subgroups " + string.Join(",", group.Subgroups.Select(s => s.Name + "(" + string.Join(",", s.DeviceList) + ")")));
        }
        Scene scene = SmartThingsClient.GetScenes().First();
        scene.SceneResultChanged += (s, e) => Console.WriteLine("scene result: " + e.SceneId + " " + e.ResourceRepresentation);
        scene.DoScene();
        SmartThingsClient.Disconnect();
        Console.WriteLine("Disconnect: done");
        return 0;
    }
}
