/*
 * Turns an incoming Tizen app control into one shared AppControlEventArgs whose string dictionary
 * holds every extra-data key, and acts at once on a few keys. A "contentbrowser" or "switch_page"
 * request is handled here by sending a view event, and the method then returns null. Any other
 * request updates CurrentState, works out the caller app and returns the shared object.
 * FocusPosition later reads the same static arg to choose where focus lands, and ClearArgs drops
 * its dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.Applications;

namespace Tizen.Tv.App.CoBA.PConScreen.NUI
{
    internal static class AppControlConverter
    {
        /// <summary>
        /// One instance is reused by every call and read directly by FocusPosition, so its fields
        /// carry over between app controls. CallerAppId and receivedApp keep their old values
        /// whenever a call returns early or has no bundle.
        /// </summary>
        internal static AppControlEventArgs arg = new AppControlEventArgs();

        internal static AppControlEventArgs OnAppControlReceived(Applications.AppControlReceivedEventArgs e, out bool reply)
        {
            // The previous request's keys are emptied and replaced, so no key from an earlier app
            // control survives into this one.
            if (arg.control != null)
            {
                arg.control.Clear();
                arg.control = null;
            }

            arg.control = new Dictionary<string, string>();

            Applications.AppControl reservedAppControl = e.ReceivedAppControl;
            Applications.AppControl.ExtraDataCollection bundle = reservedAppControl?.ExtraData;
            if (bundle != null && bundle.Count() > 0)
            {
                IEnumerable<string> keys = bundle.GetKeys();
                if (keys != null)
                {
                    foreach (string key in keys)
                    {
                        if (key != null)
                        {
                            string value;
                            bundle.TryGet(key, out value);
                            FSLogger.Error(" => " + key + ", " + value);

                            arg.control.Add(key, value);
                            // Any "entry_point" key, whatever its value, clears PausedWithShow.
                            if (key == "entry_point")
                            {
                                CurrentState.PausedWithShow = false;
                            }
                        }
                    }
                }
            }

            reply = false;

            // "1" asks for side focus-in. "0" only refreshes focus when a button or tile already
            // has it. Any other non-empty value sends nothing. Each of these cases still returns
            // null with reply false.
            var onFocusStr = arg.control.GetOrDefault("contentbrowser", null);
            if (!string.IsNullOrEmpty(onFocusStr))
            {
                if (onFocusStr == "1")
                {
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.REQUEST_SIDE_FOCUS_IN, true);
                }
                else if (onFocusStr == "0" && (CurrentState.IsFocused(FocusType.BUTTON) || CurrentState.IsFocused(FocusType.TILE)))
                {
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.UPDATE_FOCUS);
                }
                FSLogger.Error("Done - contentbrowser");
                return null;
            }
            var switchpage = arg.control.GetOrDefault("switch_page", null);
            if (!string.IsNullOrEmpty(switchpage))
            {
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SWITCH_PAGE, switchpage);
                FSLogger.Error("Done - Switchpage");
                return null;
            }

            var sync = arg.control.GetOrDefault("sync", null);
            // Only the exact string "true" asks the caller for a reply. "True" or "1" leave reply
            // false.
            if (sync == "true")
            {
                reply = true;
            }

            var entrypoint = arg.control.GetOrDefault("entry_point", null);
            // Reset on every full request, so only an entry point of "booting" or "cold_booting"
            // marks this launch as a cold boot.
            CurrentState.IsColdBoot = false;
            switch (entrypoint)
            {
                case "booting":
                case "cold_booting":
                    CurrentState.IsColdBoot = true;
                    break;
                default:
                    break;
            }

            if (bundle != null)
            {
                // The previous-app key may arrive as a string array, in which case its first
                // element is used, or as a single string. If the key cannot be read either way,
                // the sender's own application id is used instead.
                if(bundle.IsCollection("__TVCONTEXT_PREV_APP__"))
                {
                    IEnumerable<string> buflist;
                    if (bundle.TryGet("__TVCONTEXT_PREV_APP__", out buflist))
                    {
                        arg.CallerAppId = buflist.FirstOrDefault();
                    }
                    else
                    {
                        arg.CallerAppId = e.ReceivedAppControl.CallerApplicationId;
                    }
                }
                else
                {
                    try
                    {
                        arg.CallerAppId = bundle.Get<string>("__TVCONTEXT_PREV_APP__");
                    }
                    catch(KeyNotFoundException)
                    {
                        arg.CallerAppId = e.ReceivedAppControl.CallerApplicationId;
                    }
                }
            }

            arg.receivedApp = e.ReceivedAppControl;

            return arg;
        }

        /// <summary>
        /// With control null, the next FocusPosition.SetFocusOnShow takes its no-data branch.
        /// </summary>
        internal static void ClearArgs()
        {
            if (arg.control != null)
            {
                arg.control.Clear();
                arg.control = null;
            }
        }
    }
}
