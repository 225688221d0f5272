using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA2.Core;
using Tizen.Tv.App.FirstScreen.Hotel;

namespace Tizen.Tv.App.FirstScreen
{
    /// <summary>
    /// Hands the hotel home screen's startup configuration to the CoBA framework; returning false
    /// tells the caller not to load this component.
    /// </summary>
    internal class ExternalMain
    {
        public bool GetCoBAInitData(ref CoBAInitData initData)
        {
            // Smart monitors bail out before any field is filled or the component is registered,
            // leaving initData untouched.
            if (FSSystemProperty.IsSmartMonitor)
            {
                FSLogger.Info("This is Smart Monitor, HotelFS component should not be loaded.");
                return false;
            }

            initData.packageName = "com.quavilor.tv.csfs";
            initData.presentationPackageName = "com.quavilor.tv.coba.edenview";
            initData.presentationDllName = "ImplNUI.dll";
            initData.logTag = "HotelFS";
            initData.fileLogPath = "/run/user/5001/hotel_cslog.txt";
            initData.packageOwnerEmail = "package.owner@example.com";
            initData.bpiMain = new Program();
            initData.launcherType = "Media";
            // Registration happens only after every initData field is set; int.MaxValue is passed
            // as the registration's priority or order value.
            Singleton<ComponentManager>.GetInstance().AddComponent(CSFSFirstScren.CLASS_ID, new DelegateFork(CSFSFirstScren.Alloc), int.MaxValue);
            return true;
        }
    }
}
