/*
 * Handles the activate-UI event by starting the full-art entrance in one of two ways, chosen by
 * the message's "type" item. A type containing "uneditable" relaunches the content saved for the
 * uneditable mode with all keys grabbed, and passes the type on as the "mode" launch argument. Any
 * other type, or none at all, starts with the latest content instead.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using System;
using System.Collections.Generic;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class ActivateUIEventHandler : DataEventHandlerBase
    {
        public ActivateUIEventHandler(MainControl mainControl) : base(mainControl)
        {
        }

        public override void Invoke(DataEventArgs args)
        {
            string type = args.GetMessage()?.GetItem("type")?.ToString();
            // Contains is a substring test, so a type such as "uneditable_tlog" also takes this
            // branch; a null or empty type goes to the latest-content path.
            if (!string.IsNullOrEmpty(type) && type.Contains("uneditable"))
            {
                DataAPI.GetFullScreenInfoAtUnEditableMode(out SaveFullScreen saveFullScreen, out _);
                // Without saved content nothing can be launched; the exception ends the handler,
                // and the dispatcher's catch logs it, so no entrance is started.
                if (saveFullScreen == null)
                {
                    throw new Exception("Failed to launch by Uneditable Mode");
                }

                // Keys are grabbed before the launch; the BLE-off handler releases them again when
                // the last content type is "uneditable_tlog".
                KeyUtil.GrabAllKeys();

                Dictionary<string, string> contentArg = new Dictionary<string, string>();
                contentArg.Add("mode", type);

                RequestFullScreen content = new RequestFullScreen(null, saveFullScreen.Content,
                                                                         FullScreenRequester.PersistentUniEditable,
                                                                         RequestFullScreenType.LaunchContent,
                                                                         string.Empty, contentArg);

                MainControlInstance.StartWithLaunchContent(new EntranceInfo(EntranceType.FullArt, null, null, null), content);
            }
            else
            {
                MainControlInstance.StartWithLaunchLatestContent(new EntranceInfo(EntranceType.FullArt, null, null, null),
                                                                 FullScreenRequester.LastContent, null);
            }
        }
    }
}
