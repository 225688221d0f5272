/*
 * Gives app-relative locations from the running Tizen application: the package id plus /USB_CAMERA
 * as the theme path, and the resource directory.
 */
using System;

namespace com.quavilor.tv.CameraLauncher
{
    static class LocalPath
    {
        public static String ThemeResourcePath
        {
            get { return Tizen.Applications.Application.Current.ApplicationInfo.PackageId + "/USB_CAMERA"; }
        }
        public static String Resource
        {
            get
            {
                return Tizen.Applications.Application.Current.DirectoryInfo.Resource;
            }
        }
    }
}
