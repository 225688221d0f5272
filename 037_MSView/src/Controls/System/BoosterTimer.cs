/*
 * Boosts the CPU for a fixed 15000 ms (15 s) on a new thread, using its own BoosterST and
 * bypassing the counting in Booster.
 */
using System.Runtime.CompilerServices;
using System.Threading;
using Tizen.TV.Service.CoBA.Common;

namespace MSView.Controls.System
{
    class BoosterTimer
    {
        public static void Start([CallerMemberName] string caller = "")
        {
            FSLogger.InfoC(">> Start by %s1", caller);

            new Thread(new ThreadStart(() =>
            {
                BoosterST boosterst = new BoosterST();
                boosterst.Start();
                Thread.Sleep(15000);
                boosterst.Stop();
            })).Start();
        }
    }
}
