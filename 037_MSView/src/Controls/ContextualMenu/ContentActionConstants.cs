/*
 * Holds one static list of eight app ids for other code to read. The readonly modifier fixes only
 * the reference, so the list's contents can still change, and the empty constructor sets nothing.
 */
using System.Collections.Generic;
using MSView.Common;
using MSView.Controls.SourceInfo;

namespace MSView.Controls.ContextualMenu
{
    public class ContentActionConstants
    {
        public ContentActionConstants()
        {

        }

        public static readonly List<string> RemotePCAppList = new List<string>() {
                "com.quavilor.tv.coba.pconscreen",
                "com.quavilor.tv.remoteapp",
                "org.tizen.remotepc",
                "org.tizen.remotepc.vnc",
                "org.tizen.remotepc.rdp",
                "org.tizen.remotepc-login",
                "org.tizen.remotepc-services",
                "org.tizen.remotepc-common"
        };
    }
}
