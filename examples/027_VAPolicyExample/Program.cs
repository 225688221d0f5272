// Example of 027 (CSVAPolicy): asks the device for its voice assistant OOBE policy, then logs a
// two-assistant list that it builds itself as the native GLib list the policy calls hand back.
using System;
using System.Runtime.InteropServices;
using csapi_va_policy;

static class Program
{
    static int Main()
    {
        StubHost.Native.Install(AppContext.BaseDirectory);

        int ret = CSVAPolicy.GetVAOOBEPolicy(out IntPtr deviceList);
        Console.WriteLine("GetVAOOBEPolicy: " + ret + (ret == CSVAPolicyCommonDefines.CSVA_POLICY_FAIL ? " (fail: the device gave no list)" : ""));

        // Two nodes { data, next, prev }, each data a CSAssistantDetailsForOOBE.
        string[][] assistants = { new[] { "helper", "com.quavilor.tv.voicehelper", "en" }, new[] { "guide", "org.example.voiceguide", "de" } };
        IntPtr[] nodes = new IntPtr[assistants.Length];
        int nodeSize = Marshal.SizeOf<CSVAPolicyCommonDefines.GList>();
        for (int i = 0; i < nodes.Length; i++)
        {
            nodes[i] = Marshal.AllocHGlobal(nodeSize);
        }
        for (int i = 0; i < nodes.Length; i++)
        {
            var details = new CSVAPolicyCommonDefines.CSAssistantDetailsForOOBE { VAOrder = i + 1, VAId = assistants[i][0], VAAppId = assistants[i][1], VALanguage = assistants[i][2] };
            IntPtr data = Marshal.AllocHGlobal(Marshal.SizeOf(details));
            Marshal.StructureToPtr(details, data, false);
            var node = new CSVAPolicyCommonDefines.GList { data = data, next = i + 1 < nodes.Length ? nodes[i + 1] : IntPtr.Zero, prev = i > 0 ? nodes[i - 1] : IntPtr.Zero };
            Marshal.StructureToPtr(node, nodes[i], false);
        }

        CSVAPolicy.DisplayVAOOBEDeatils(nodes.Length, nodes[0]);
        Console.WriteLine("DisplayVAOOBEDeatils: logged " + nodes.Length + " assistants (standard error, tag CSAPI_VA_POLICY)");
        return 0;
    }
}
