/*
 * Holds a PC ID, which defaults to -1, and a user name, which defaults to empty.
 */
namespace Tizen.Tv.App.CoBA.Components {
    public class EasyConnectionPCData {
        public int pcID = -1;
        public string username = "";
    }
}
