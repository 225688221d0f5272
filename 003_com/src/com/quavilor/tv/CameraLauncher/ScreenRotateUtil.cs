/*
 * Reports the TV display's rotation through the platform DisplayRotator. The constructor creates a
 * rotator only when the platform reports support, and the query methods read its status and
 * orientation. IsPortraitMode calls GetCurrentRotateStatus, which hands off to
 * GetCurrentRotateStatusByRoateAPI to map the rotator's orientation onto ScreenRotationType. When
 * no rotator exists, the queries fall back to Landscape and to not rotating.
 */
namespace com.quavilor.tv.CameraLauncher
{
    using Tizen;
    using Tizen.TV.Service.CoBA.Common;
    using System;
    using Tizen.TV.System.DisplayRotator;

    class ScreenRotateUtil : Singleton<ScreenRotateUtil>
    {
        public enum ScreenRotationType
        {
            Portrait,
            Landscape,
            PortraitReversed,
            LandscapeReversed,
        }

        /// <summary>
        /// Stays null when rotation is unsupported or creating the rotator throws, so every reader
        /// below guards with a null check or null-conditional access.
        /// </summary>
        private DisplayRotator displayRotator = null;

        public ScreenRotateUtil()
        {
            // Errors while probing support or creating the rotator are logged and swallowed, which
            // leaves displayRotator null.
            try
            {
              bool displayRotatorSupport = DisplayRotator.IsSupported;
              Log.Info("CameraLauncher", String.Format("ScreenRotateUtil(), displayRotatorSupport =  {0}", displayRotatorSupport));
              if (displayRotatorSupport)
              {
                displayRotator = new DisplayRotator();
              }
            }
            catch(Exception e)
            {
              Log.Info("CameraLauncher", "Fail to ScreenRotateUtil. error " + e.Message);
            }

        }

        /// <summary>
        /// Reads the static support flag directly, so it still answers when creating the rotator
        /// failed.
        /// </summary>
        public bool RotateAPISupport()
        {
            FSLogger.Debug(string.Format("IsSupported:{0}",DisplayRotator.IsSupported));
            return DisplayRotator.IsSupported;
        }

        public bool CheckRotatingState()
        {
            try
            {
                Log.Info("CameraLauncher", String.Format("CheckRotatingState, status: {0}", (displayRotator?.Status)));

                // True when the status is Rotating or has any enum value above zero; a null
                // rotator or a thrown exception yields false.
                if(displayRotator != null && (displayRotator.Status == DisplayRotatorStatus.Rotating || (int)displayRotator.Status > 0))
                {
                    return true;
                }
            }
            catch(Exception e)
            {
                Log.Info("CameraLauncher", "Fail to CheckRotatingState. error " + e.Message);
            }
            return false;
        }

        public bool IsPortraitMode()
        {
            bool isPortrait = false;
            // GetCurrentRotateStatus may run twice here, reading the orientation afresh each time.
            if(GetCurrentRotateStatus()==ScreenRotationType.Portrait || GetCurrentRotateStatus()==ScreenRotationType.PortraitReversed)
            {
                isPortrait = true;
            }
            String strMode = isPortrait ? "Portrait" : "Landscape";
            Log.Info("CameraLauncher_Player", $"Rotation mode : {strMode},isPortrait : {isPortrait}");
            return isPortrait;
        }

        public ScreenRotationType GetCurrentRotateStatus()
        {
            Log.Info("CameraLauncher_Player", $"DisplayRotator IsSupported [{DisplayRotator.IsSupported}]");
            ScreenRotationType newScreenRotationType = GetCurrentRotateStatusByRoateAPI();
            return newScreenRotationType;
        }

        public ScreenRotationType GetCurrentRotateStatusByRoateAPI()
        {
            Log.Info("CameraLauncher_Player", $"API case Orientation : [{(displayRotator?.Orientation)}]");
            // Landscape is the default, so a null rotator, Landscape, LandscapeReversed or any
            // unmatched orientation all map to Landscape, and LandscapeReversed is never returned.
            ScreenRotationType newScreenRotationType = ScreenRotationType.Landscape;
            switch (displayRotator?.Orientation)
            {
                case DisplayRotatorOrientation.Portrait:
                    newScreenRotationType = ScreenRotationType.Portrait;
                    break;
                case DisplayRotatorOrientation.PortraitReversed:
                    newScreenRotationType = ScreenRotationType.PortraitReversed;
                    break;
            }
            Log.Info("CameraLauncher_Player", $"API case newScreenRotationType [{newScreenRotationType}]");
            return newScreenRotationType;
        }
    }
}
