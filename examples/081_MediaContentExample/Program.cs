// Example of 081 (the media content interop): connects to the media content service, makes a
// filter with a condition and an order, reads the condition back, and disconnects.
using System;
using System.Runtime.InteropServices;
using MediaContent = Tizen.TV.Content.MediaContent;

static class Program
{
    static int Main()
    {
        StubHost.Native.Install(AppContext.BaseDirectory);

        Console.WriteLine("Connect: " + Interop.Content.Connect());
        Console.WriteLine("Filter.Create: " + Interop.Filter.Create(out IntPtr filter));
        Console.WriteLine("Filter.SetCondition: " + Interop.Filter.SetCondition(filter, "MEDIA_TYPE=1", default(MediaContent.ContentCollation)));
        Console.WriteLine("Filter.SetOrder: " + Interop.Filter.SetOrder(filter, default(MediaContent.ContentOrder), "MEDIA_TITLE", default(MediaContent.ContentCollation)));
        Console.WriteLine("Filter.GetCondition: " + Interop.Filter.GetCondition(filter, out IntPtr condition, out MediaContent.ContentCollation collation)
            + ", condition " + (Marshal.PtrToStringUTF8(condition) ?? "(none)"));
        Console.WriteLine("Filter.Destroy: " + Interop.Filter.Destroy(filter));
        Console.WriteLine("Disconnect: " + Interop.Content.Disconnect());
        return 0;
    }
}
