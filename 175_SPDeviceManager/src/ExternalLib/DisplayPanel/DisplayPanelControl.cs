/*
 * Passes TCON display-panel requests straight through to the native Interop.DisplayPanel layer:
 * test colour and dot patterns, demura bypass, and writing, reloading or erasing demura data.
 * Every method is static, adds no checks or state, and returns the native int result unchanged.
 */
using System.Security;

namespace SPDeviceManager.ExternalLib.DisplayPanel
{
    public class DisplayPanelControl
    {
        public static int showTconColorPattern(DispPanelTconColorPattern_k pattern, uint level)
        {
            return Interop.DisplayPanel.showTconColorPattern(pattern, level);
        }

        public static int showTconDotPattern(bool onOff)
        {
            return Interop.DisplayPanel.showTconDotPattern(onOff);
        }

        public static int showTconDotPattern2(bool onOff)
        {
            return Interop.DisplayPanel.showTconDotPattern2(onOff);
        }

        public static int setTconDemuraBypass(bool onOff)
        {
            return Interop.DisplayPanel.setTconDemuraBypass(onOff);
        }

        /// <summary>
        /// The file name goes to the native call as given, with no existence or path check here.
        /// </summary>
        public static int writeTconDemuraData(string file_name)
        {
            return Interop.DisplayPanel.writeTconDemuraData(file_name);
        }

        public static int reloadTconDemuraData()
        {
            return Interop.DisplayPanel.reloadTconDemuraData();
        }
        
        /// <summary>
        /// The size is passed through unvalidated, so range rules belong to the native side.
        /// </summary>
        public static int eraseTconDemuraData(int size)
        {
            return Interop.DisplayPanel.eraseTconDemuraData(size);
        }
    }
}
