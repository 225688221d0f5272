/*
 * Static helpers for the ambient flow. They cache the FIRSTSCREEN_TYPE config string, send a
 * launch request to the art app with an exit-mode extra, tear down a NUI timer and clear the
 * caller's reference to it, and build resource paths. The cached string is the one piece of state
 * here. The other methods are independent and need no call order.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.NUI;
using Com.Quavilor.TV.AmbientFTE.Common;
using Tizen.TV.System;
using Tizen.TV.UIFW.UIConfig;

namespace Com.Quavilor.TV.AmbientFTE.Common
{
	partial class AmbientFTEUtil
	{
        /// <summary>
        /// Cache for CSFSAppID; null or empty means it has not been read yet.
        /// </summary>
        private static string csfsAppID;
        public static string CSFSAppID
        {
            get
            {
                try
                {
                    // An empty config value counts as unset, so each access reads the config again
                    // until a non-empty string comes back.
                    if (string.IsNullOrEmpty(csfsAppID))
                    {
                        {
                            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.FIRSTSCREEN_TYPE, out csfsAppID);
                            FSLogger.Error("FirstScreenType : " + csfsAppID);
                        }
                    }
                    return csfsAppID;
                }
                catch (Exception e)
                {
                    // A failed read returns null and caches nothing, so the next access tries
                    // again.
                    FSLogger.Error(e);
                    return null;
                }
            }
        }

        /// <summary>
        /// Launches the ambient app in exit mode.
        /// </summary>
        /// <returns> if fail, return value is false. </returns>
        public static bool LaunchAmbientApp()
        {
            FSLogger.Error("Launch app");

            Tizen.Applications.AppControl app = new Tizen.Applications.AppControl
            {
                Operation = ElementAttributes.Common.DEFAULT,
                ApplicationId = "org.tizen.art-app"
            };
            // The mode extra must be added before SendLaunchRequest, since the request is sent
            // with whatever ExtraData holds at that moment.
            app.ExtraData.Add(ElementAttributes.Common.MODE_KEY, ElementAttributes.Common.EXIT_MODE);          

            try
            {
                FSLogger.Info("launch ambient app");
                Tizen.Applications.AppControl.SendLaunchRequest(app);
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to Launch App err = " + e.Message);
                // Only the send is guarded, and false is returned for any exception it throws.
                return false; 
            }
            return true;
        }

        /// <summary>
        /// Common method to initialized timer.
        /// </summary>
        /// <typeparam name="T">Timer type</typeparam>
        /// <param name="timer">Target timing instance</param>
        public static void ClearTimer<T>(ref T timer)
        where T : Tizen.NUI.Timer
        {
            // Taking the timer by ref lets it be set to null below, so a second call on the same
            // field returns at this check.
            if (timer == null) return;

            timer.Stop();
            timer.Dispose();
            timer = null;
        }

        public static string GetResourcePath(string filePath, string fileName)
        {
            // No separator is inserted, so filePath must end with a slash, as in "res/images/" +
            // "file.json".
            return ResourceUtility.GetResourcePath(ElementAttributes.Base.Common.packageID,
                filePath + fileName);
        }

        public static string GetCommonResourcePath (string fileName)
        {
            return ResourceUtility.GetCommonResourcePath(fileName);
        }
        public static string GetFTEResourcePath (string fileName)
        {
            return ElementAttributes.Path.Resource + fileName;
        }
    }
}
