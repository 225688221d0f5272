// Example of 186 (CSaudioSync): registers a receiver for audio sync packets, starts reception with
// 48-sample packets, checks that it runs, and stops it; an unknown packet type does not start.
using System;
using Tizen.TV.Connectivity.Audiosync;

static class Program
{
    static int Main()
    {
        StubHost.Native.Install(AppContext.BaseDirectory);

        var audioSync = new CSaudioSync();
        audioSync.SetAudioReceivingcb((message, length, val) => Console.WriteLine("packet: " + length + " bytes, " + val));
        Console.WriteLine("StartAudiodataReceiving(7): " + audioSync.StartAudiodataReceiving(7));
        Console.WriteLine("StartAudiodataReceiving(M_PACKET_TYPE_48): " + audioSync.StartAudiodataReceiving(AudiosyncCommonDefines.M_PACKET_TYPE_48));
        Console.WriteLine("AudiosyncRXisRunning: " + audioSync.AudiosyncRXisRunning());
        Console.WriteLine("StopAudiodataReceiving: " + audioSync.StopAudiodataReceiving());
        Console.WriteLine("AudiosyncRXisRunning: " + audioSync.AudiosyncRXisRunning());
        return 0;
    }
}
