// Stand-in for the tuning plug-in of the TV's SAF common plug-in package (TuneUtilPlugin.dll): it
// tunes the TV to a TV Plus channel, printed `tvservice: SetTVPlusChannel <tc service id>
// <provider id> <service id>`, and answers "True" (tuned). Its other calls are not here (the
// plug-in factory's CallAPI answers null for them, as for a missing API).
namespace Tizen.TV.Service.TuneUtilPlugin
{
    public class TuneUtilPlugin
    {
        public string SetTVPlusChannel(string tcServiceID, string providerID, string serviceID, string linkType, string programID, string title)
        {
            StubHost.Host.Print("tvservice", "SetTVPlusChannel " + tcServiceID + " " + providerID + " " + serviceID);
            return "True";
        }
    }
}
