using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.Tv.App.CoBA.Components.PConScreen;
using Tizen.TV.FLUX;

namespace Tizen.Tv.App.CoBA.PConScreen.NUI
{
    /// <summary>
    /// Register Keys
    /// </summary>
    internal class KeyRegistrant
    {
        /// <summary>
        /// Window to register key events from server
        /// </summary>
        private Window window;

        /// <summary>
        /// Navigation keys every instance grabs exclusively. RegisterKey adds XF86Home and
        /// XF86Display here in work mode, so this list is not fixed after construction.
        /// </summary>
        private List<KeyValuePair<string, TVKeyGrabModes>> commonKeys = new List<KeyValuePair<string, TVKeyGrabModes>>()
        {
            //RegisterKey
            new KeyValuePair<string, TVKeyGrabModes>("Up", TVKeyGrabModes.TVGRAB_KEY_EXCLUSIVE_GRAB),
            new KeyValuePair<string, TVKeyGrabModes>("Left", TVKeyGrabModes.TVGRAB_KEY_EXCLUSIVE_GRAB),
            new KeyValuePair<string, TVKeyGrabModes>("Right", TVKeyGrabModes.TVGRAB_KEY_EXCLUSIVE_GRAB),
            new KeyValuePair<string, TVKeyGrabModes>("Down", TVKeyGrabModes.TVGRAB_KEY_EXCLUSIVE_GRAB),
            new KeyValuePair<string, TVKeyGrabModes>("Return", TVKeyGrabModes.TVGRAB_KEY_EXCLUSIVE_GRAB),
            new KeyValuePair<string, TVKeyGrabModes>("XF86Back", TVKeyGrabModes.TVGRAB_KEY_EXCLUSIVE_GRAB),
            new KeyValuePair<string, TVKeyGrabModes>("XF86ListHome", TVKeyGrabModes.TVGRAB_KEY_EXCLUSIVE_GRAB),
            new KeyValuePair<string, TVKeyGrabModes>("XF86ListEnd", TVKeyGrabModes.TVGRAB_KEY_EXCLUSIVE_GRAB),
        };

        /// <summary>
        /// Supporting key list
        /// </summary>
        private List<KeyValuePair<string, TVKeyGrabModes>> supportKeys = new List<KeyValuePair<string, TVKeyGrabModes>>();

        /// <summary>
        /// key list receved via server USP
        /// </summary>
        private RegisterKeyList regKeyList = null;

        /// <summary>
        /// Shared by BixbyDialog
        /// </summary>
        private List<string> sharedKeyList = null;

        /// <summary>
        /// Initailize window and key registrant
        /// </summary>
        public KeyRegistrant(Window window)
        {
            // The window must be set before RegisterKey runs, because both grab calls take it.
            this.window = window;

            //Generator key list to be registered
            GeneratorKeyList();

            //KeyEvent Registration
            RegisterKey();
        }

        /// <summary>
        /// Generator key list via server USP, register_keylist
        /// </summary>
        internal void GeneratorKeyList()
        {
            //Parse server USP
            var jsonRegisterKeyList = (string)Singleton<Vdb>.GetInstance().DataCustomKey("register_keylist");
            // A null value means no server list. Then supportKeys stays empty and IsRegisteredKey
            // always returns false.
            FSLogger.Debug(jsonRegisterKeyList);
            if (jsonRegisterKeyList != null)
            {
                // Malformed JSON throws here. That stops the constructor before any key is
                // grabbed.
                JObject jsonObject = JObject.Parse(jsonRegisterKeyList);
                regKeyList = jsonObject.ToObject<RegisterKeyList>();

                // sharedKeyList is only created and never filled in this file, so the shared-key
                // exclusion below matches nothing yet.
                sharedKeyList = new List<string>();

                //Add support keys
                foreach (var key in regKeyList?.key_list ?? new List<string>())
                {
                    // Server keys are grabbed exclusively, the same mode as the common keys. A
                    // duplicate entry is added twice.
                    supportKeys.Add(new KeyValuePair<string, TVKeyGrabModes>(key, TVKeyGrabModes.TVGRAB_KEY_EXCLUSIVE_GRAB));
                }
            }
        }

        /// <summary>
        /// Register key list via server USP, register_keylist
        /// </summary>
        internal bool IsRegisteredKey(string key)
        {
            //Check server USP
            if (regKeyList != null)
            {
                foreach (var tmp in regKeyList.key_list ?? new List<string>())
                {
                    // A key counts only when it is in the server list and not in the shared list.
                    // A null shared list counts as not shared.
                    if (key == tmp && sharedKeyList?.Contains(tmp) != true)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Register key event list
        /// </summary>
        internal void RegisterKey()
        {
            FSLogger.Debug("Register Key");
            //Mandatory key for working mode, it should be registered its entry app as single process
            if (ResourcePConScreen.workMode)
            {
                // Running RegisterKey a second time in work mode adds these two keys again, so
                // they would be grabbed twice.
                commonKeys.Add(new KeyValuePair<string, TVKeyGrabModes>("XF86Home", TVKeyGrabModes.TVGRAB_KEY_EXCLUSIVE_GRAB));
                commonKeys.Add(new KeyValuePair<string, TVKeyGrabModes>("XF86Display", TVKeyGrabModes.TVGRAB_KEY_EXCLUSIVE_GRAB));
            }
            //Common Key
            TVWindow.GrabKeyList(window, commonKeys.ToList());
            //Supported Key
            TVWindow.GrabKeyList(window, supportKeys.ToList());
        }

        /// <summary>
        /// Unregister key event list
        /// </summary>
        internal void UnregisterKey()
        {
            // This releases the same two lists that were grabbed. In work mode that includes the
            // Home and Display keys added at registration.
            FSLogger.Debug("UnregisterKey Key");
            //Common Key
            TVWindow.UnGrabKeyList(window, commonKeys.ToList());
            //Supported Key
            TVWindow.UnGrabKeyList(window, supportKeys.ToList());
        }

        /// <summary>
        /// Class definition of key strings receved via server USP
        /// </summary>
        private class RegisterKeyList
        {
            /// <summary>
            /// key string list
            /// </summary>
            public List<string> key_list
            {
                get;
                set;
            }
        }
    }
}
