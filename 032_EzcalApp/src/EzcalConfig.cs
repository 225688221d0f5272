/*
 * Holds two process-wide settings that are set once at start: the build image type, found by
 * probing marker files under /etc, and whether factory camera calibration data is used. Initialize
 * runs CheckImageType and then CheckUsedFactoryCalData. Both setters are private, so the values
 * change only through these methods. The factory-data check reads BasicInfoManager's
 * BasicInfo.fmsInfo, so that data has to be available when Initialize runs.
 */
using System;
using System.IO;
using Tizen.NUI.Components;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;
using EzcalApp.Helpers;
using EzcalApp.Managers;

namespace EzcalApp
{
    namespace Configs
    {
        //! @brief Singleton Config Class include images settings
        class EzcalConfig : Singleton<EzcalConfig>
        {
            /// <summary>
            /// Stays at DEBUG, the enum's zero value, when no marker file exists and no exception
            /// occurs.
            /// </summary>
            public Enums.IMAGE_TYPE ImageType { get; private set; }

            public bool IsUsedFactoryCalData { get; private set; }

            public EzcalConfig()
            {
            }

            /// @brief Initialize image type and factory calibration data usage
            public void Initialize()
            {
                CheckImageType();
                CheckUsedFactoryCalData();
            }

            /// @brief This function determines the image type (debug, perf or release) from marker files
            public void CheckImageType()
            {

                try
                {
                    // Files are checked in the order debug, perf, release, and the first one
                    // present wins; a device with both /etc/debug and /etc/release gets DEBUG.
                    if (File.Exists("/etc/debug"))
                    {
                        ImageType = Enums.IMAGE_TYPE.DEBUG;
                    }
                    else if (File.Exists("/etc/perf"))
                    {
                        ImageType = Enums.IMAGE_TYPE.PERF;
                    }
                    else if (File.Exists("/etc/release"))
                    {
                        ImageType = Enums.IMAGE_TYPE.RELEASE;
                    }
                }
                catch(Exception e)
                {
                    FSLogger.Exception(new Exception(string.Format("err: {0}", e)));
                    // Any exception while probing the files makes the type fall back to RELEASE.
                    ImageType = Enums.IMAGE_TYPE.RELEASE;
                }

                FSLogger.Error(string.Format("ImageType : {0}", ImageType));
            }

            /// @brief Determines whether using factory date or not
            public void CheckUsedFactoryCalData()
            {
                // When the fms info asks for camera calibration data from JSON, factory data is
                // turned off and the marker file is never read.
                if (Singleton<BasicInfoManager>.GetInstance().BasicInfo.fmsInfo.isUseJsonCameraCalData)
                {
                    IsUsedFactoryCalData = false;
                    FSLogger.Error(string.Format("IsUsedFactoryCalData : {0}", IsUsedFactoryCalData));
                    return;
                }

                // The default from here is true: a missing file, or a read error caught below,
                // leaves factory data in use.
                IsUsedFactoryCalData = true;
                try
                {
                    if (File.Exists("/opt/data/com.quavilor.tv.ezcalapp/usefactorydata"))
                    {
                        using(StreamReader readtext = new StreamReader("/opt/data/com.quavilor.tv.ezcalapp/usefactorydata"))
                        {
                            string str = readtext.ReadToEnd();
                            // Only an empty file or one whose trimmed content is "0" turns factory
                            // data off; content such as "0\n" counts as "0", while "1" or any
                            // other text keeps it on.
                            if (str == null || str.Length == 0 || str.Trim().Equals("0"))
                            {
                                IsUsedFactoryCalData = false;
                            }
                        }
                    }

                }
                catch(Exception e)
                {
                    FSLogger.Exception(new Exception(String.Format("err: {0}", e)));
                }
                FSLogger.Error(string.Format("IsUsedFactoryCalData : {0}", IsUsedFactoryCalData));
            }
        }

    }
}
