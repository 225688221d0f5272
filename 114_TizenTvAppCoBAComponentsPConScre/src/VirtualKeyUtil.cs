/*
 * Sends virtual key events through one shared VirtualKey object that is created when first needed.
 */
using Tizen.TV.Application.Window;

namespace Tizen.Tv.App.CoBA.Components.PConScreen
{
    public static class VirtualKeyUtil
    {
        private static VirtualKey virtualKey;

        public static void CreateVirtualKey()
        {
            if (virtualKey == null)
            {
                virtualKey = new VirtualKey("PConScreenVirtualKey");
            }
        }

        public static void SendVirtualKey(uint code, ActionType type)
        {
            // Makes sure the instance exists, so sending works without an earlier CreateVirtualKey
            // call.
            CreateVirtualKey();
            virtualKey.Send(code, type);
        }
    }
}
