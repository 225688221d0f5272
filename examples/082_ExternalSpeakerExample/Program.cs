// Example of 082 (ExternalSpeaker): on a TV whose sound bar feature is on (a setting the example
// makes), sets the sound mode, the woofer level and the equalizer, and reads them back; a woofer
// level that is no WooferLevel value is refused.
using System;
using Tizen.TV.Connectivity.ExternalSpeaker;

static class Program
{
    static int Main(string[] args)
    {
        if (StubHost.Preload.Relaunched(args, out int code))
        {
            return code;
        }
        StubHost.Native.Install(AppContext.BaseDirectory);
        StubHost.Host.Settings["com.quavilor/featureconf/ssc.is_ssc_support"] = "true";

        Console.WriteLine("InitDbusConnection: " + SSCBridgeAPI.InitDbusConnection());
        Console.WriteLine("IsFeatureSupported: " + SSCBridgeAPI.IsFeatureSupported() + ", sound bar " + SSCBridgeAPI.IsSoundBarConnected());
        Console.WriteLine("SetMode(Cinema): " + SSCBridgeAPI.SetMode(SoundmodeType.Cinema) + ", GetMode: " + SSCBridgeAPI.GetMode());
        Console.WriteLine("SetWooferLevel(Plus3): " + SSCBridgeAPI.SetWooferLevel(WooferLevel.Plus3) + ", GetWooferLevel: " + SSCBridgeAPI.GetWooferLevel());
        try
        {
            SSCBridgeAPI.SetWooferLevel((WooferLevel)3);
        }
        catch (ArgumentException e)
        {
            Console.WriteLine("SetWooferLevel(3): refused, " + e.Message);
        }
        SSCBridgeAPI.SetEqualizerLevel(new[] { 6, 7, 8, 9, 8, 7, 6 });
        Console.WriteLine("GetEqualizerLevel: " + string.Join(",", SSCBridgeAPI.GetEqualizerLevel()));
        SSCBridgeAPI.FiniDbusConnection();
        return 0;
    }
}
