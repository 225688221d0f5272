// Example of 066 (DPMS): puts the display into power saving with a wake-up source, as a caller
// holding the platform privilege; run with the argument "deny" to see the call refused.
using System;
using Tizen.TV.System.DPMS;

static class Program
{
    static int Main(string[] args)
    {
        if (StubHost.Preload.Relaunched(args, out int code))
        {
            return code;
        }
        StubHost.Native.Install(AppContext.BaseDirectory);
        if (args.Length > 0 && args[0] == "deny")
        {
            StubHost.Host.Settings["cynara.denied"] = "http://tizen.org/privilege/internal/default/platform";
        }

        try
        {
            Console.WriteLine("GoToDPMS(1): " + DpmsAPI.GoToDPMS(1) + " (log tag " + DpmsUtil.LogTag + ")");
        }
        catch (TypeInitializationException e)
        {
            Console.WriteLine("GoToDPMS(1): refused, " + e.InnerException.GetType().Name + " " + e.InnerException.Message);
        }
        return 0;
    }
}
