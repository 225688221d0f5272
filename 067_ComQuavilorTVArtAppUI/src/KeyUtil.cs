/*
 * Controls which remote keys the art app's windows grab through the Tizen TV window key-grab
 * calls, and maps exit keys to exit types. The static CurrentKeyGrabType records the grab state:
 * GrabLifestyleKeys proceeds only when it is None, GrabAllKeys sets All, and both ungrab methods
 * set None, so a lifestyle grab after GrabAllKeys is skipped until one of the ungrab methods runs.
 * Lifestyle grabbing takes its key sets from the KeyList singleton and sends them to the sub
 * window from WindowControl, plus Return on the main NUI window. lockObj serializes the lifestyle
 * and booting methods; the all-keys methods and the graphic zoom method do not take it.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using System.Collections.Generic;
using Tizen.TV.FLUX;

namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// Values stored in CurrentKeyGrabType: None before any grab or after either ungrab method, All
    /// after GrabAllKeys, LifestyleKey after GrabLifestyleKeys.
    /// </summary>
    enum KeyGrabTypes
    {
        None,
        All,
        LifestyleKey
    }

    class KeyUtil
    {
        /// <summary>
        /// Shared by GrabLifestyleKeys, UnGrabLifestyleKeys and GrabBootingKeys so that their state
        /// checks and grab calls don't interleave across threads.
        /// </summary>
        static readonly object lockObj = new object();
        /// <summary>
        /// Within this class it is read only by GrabLifestyleKeys to decide whether to grab, and
        /// written by every grab and ungrab method except GrabBootingKeys and GrabGraphicZoomKey.
        /// </summary>
        public static KeyGrabTypes CurrentKeyGrabType;

        /// <summary>
        /// Holds the key-name and grab-mode pairs used for lifestyle grabbing, built once when
        /// Instance is first initialized.
        /// </summary>
        private class KeyList
        {
            #region Singleton
            /// <summary>
            /// Field initializers run before this body, so DefaultUnUsedGrabKeyList already holds
            /// its listed keys when the version check appends XF86AndroidMenu; on platform version
            /// 7 or above the list gains that one extra entry.
            /// </summary>
            private KeyList()
            {
                if (SystemInfoUtil.IsPlatformVersionEqualOrGreater(7))
                {
                    ArtLog.E("Add [XF86AndroidMenu] to DefaultUnUsedGrabKeyList");
                    DefaultUnUsedGrabKeyList.Add(new KeyValuePair<string, TVKeyGrabModes>("XF86AndroidMenu", TVKeyGrabModes.SharedTopmost));
                }
            }
            /// <summary>
            /// The static initializer creates the single instance and the private constructor
            /// blocks others, so the version-dependent append happens once.
            /// </summary>
            public static KeyList Instance { get; } = new KeyList();
            #endregion  // Singleton

            /// <summary>
            /// Extra keys grabbed on the sub window after DefaultGrabKeyList in GrabLifestyleKeys;
            /// every entry uses SharedTopmost except XF86PowerOff, which uses Shared.
            /// </summary>
            public readonly List<KeyValuePair<string, TVKeyGrabModes>> DefaultUnUsedGrabKeyList = new List<KeyValuePair<string, TVKeyGrabModes>>()
            {
                new KeyValuePair<string, TVKeyGrabModes>("XF86Red", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("XF86Green", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("XF86Yellow", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("XF86Blue", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("XF86PlayBack", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("XF86More", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("XF86RaiseChannel", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("XF86LowerChannel", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("XF86PreviousChannel", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("XF86SysMenu", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("XF86ChannelList", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("XF86Info", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("XF86ChannelGuide", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("0", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("1", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("2", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("3", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("4", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("5", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("6", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("7", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("8", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("9", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("0", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("minus", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("XF86TTXMIX", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("XF86Display", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("XF86Search", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("XF86SimpleMenu", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("XF86PIP", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("XF86MTS", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("XF86SRSSXT", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("XF86UsbHub", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("XF86AudioRewind", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("XF86AudioPause", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("XF86AudioPlay", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("XF86AudioStop", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("XF86AudioNext", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("XF86AudioRecord", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("XF86SoundMode", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("XF86PictureSize", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("XF86PictureMode", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("XF86EManual", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("XF86BTHotkey", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("XF86BTColorMecha", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("XF86AudioMedia", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("XF86Color", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("XF86MultiView", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("XF86PowerOff", TVKeyGrabModes.Shared),
            };

            /// <summary>
            /// Navigation, back, exit, home and ambient keys grabbed on the sub window by
            /// GrabLifestyleKeys; XF86Exit, XF86Home, XF86Ambient and XF86PanelEnter here are also
            /// keys of artExitKeyDic.
            /// </summary>
            public readonly List<KeyValuePair<string, TVKeyGrabModes>> DefaultGrabKeyList = new List<KeyValuePair<string, TVKeyGrabModes>>()
            {
                new KeyValuePair<string, TVKeyGrabModes>("Up", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("Down", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("Left", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("Right", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("XF86Back", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("Return", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("XF86Exit", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("XF86Home", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("XF86PanelEnter", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("XF86Ambient", TVKeyGrabModes.SharedTopmost)
            };

            /// <summary>
            /// Grabbed only when SystemInfoUtil reports a FrameTV lifestyle type; XF86PanelEnter is
            /// also in DefaultGrabKeyList, and XF86DiscretPowerOn is also an exit key and a booting
            /// key.
            /// </summary>
            public readonly List<KeyValuePair<string, TVKeyGrabModes>> FrameOnlyGrabKeyList = new List<KeyValuePair<string, TVKeyGrabModes>>()
            {
                new KeyValuePair<string, TVKeyGrabModes>("XF86KeyAmbientLong", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("XF86PanelEnter", TVKeyGrabModes.SharedTopmost),
                new KeyValuePair<string, TVKeyGrabModes>("XF86DiscretPowerOn", TVKeyGrabModes.SharedTopmost),
            };
        };

        /// <summary>
        /// Sets the state to All before grabbing, then grabs every key on the sub window in Top
        /// mode and ungrabs XF86PowerOff in that same mode right after.
        /// </summary>
        public static void GrabAllKeys()
        {
            ArtLog.E(" Grab All Keys");
            CurrentKeyGrabType = KeyGrabTypes.All;

            ArtLog.E(" Grab All Keys");
            TVWindow.GrabAllKey(WindowControl.Instance.GetSubWindow(), TVKeyGrabModes.Top);

            // Has to follow GrabAllKey, since ungrabbing first would be undone by the all-key
            // grab.
            TVWindow.UnGrabKey(WindowControl.Instance.GetSubWindow(), "XF86PowerOff", TVKeyGrabModes.Top);
        }

        /// <summary>
        /// Releases the Top-mode grab on the sub window and resets the state to None, which lets
        /// the next GrabLifestyleKeys call proceed; SharedTopmost grabs from GrabLifestyleKeys are
        /// left to UnGrabLifestyleKeys.
        /// </summary>
        public static void UnGrabAllKeys()
        {
            ArtLog.E(" UnGrab All Keys");
            CurrentKeyGrabType = KeyGrabTypes.None;
            TVWindow.UnGrabAllKey(WindowControl.Instance.GetSubWindow(), TVKeyGrabModes.Top);
        }

        /// <summary>
        /// Grab ArtApp subWindow keys
        /// </summary>
        public static void GrabLifestyleKeys()
        {
            // The check and the state change happen under one lock, so two concurrent callers
            // cannot both pass the None check.
            lock (lockObj)
            {
                // Any state other than None, including All from GrabAllKeys, returns without
                // grabbing, so a repeated call only logs.
                if (CurrentKeyGrabType != KeyGrabTypes.None)
                {
                    ArtLog.E($"Already Grab Keys : {CurrentKeyGrabType}");
                    return;
                }
                // State is set before the grab calls, so a later call still sees LifestyleKey if
                // one of the grab calls below throws.
                CurrentKeyGrabType = KeyGrabTypes.LifestyleKey;

                //Grap RETURN only in mianwindow. Prepare to switch window
                ArtLog.E("Main Window Registers Ambient Key");
                // Return is grabbed on the main NUI window here and also on the sub window through
                // DefaultGrabKeyList; UnGrabLifestyleKeys releases the main-window grab by
                // ungrabbing all its SharedTopmost keys.
                TVWindow.GrabKey(Tizen.NUI.Window.Instance, "Return", TVKeyGrabModes.SharedTopmost);

                ArtLog.E("Sub Window GrabKeys +");
                // Default keys go first, then the extra list, each sent to the sub window in one
                // batched call.
                GrabKeyList(KeyList.Instance.DefaultGrabKeyList);
                GrabKeyList(KeyList.Instance.DefaultUnUsedGrabKeyList);
                ArtLog.E("Sub Window GrabKeys -");

                //Add FrameTv Keys
                if (SystemInfoUtil.LifeStyleType == LifeStyleTypes.FrameTV)
                {
                    GrabKeyList(KeyList.Instance.FrameOnlyGrabKeyList);
                }

                ArtLog.E("Sub Window Frame GrabKeys -");
            }
        }

        /// <summary>
        /// Resets the state to None unconditionally, even when GrabAllKeys set All, then drops all
        /// SharedTopmost grabs on the main window and both SharedTopmost and Exclusive grabs on the
        /// sub window.
        /// </summary>
        public static void UnGrabLifestyleKeys()
        {
            lock (lockObj)
            {
                CurrentKeyGrabType = KeyGrabTypes.None;

                ArtLog.I("Sub Window UnGrabAllKeys");
                TVWindow.UnGrabAllKey(Tizen.NUI.Window.Instance, TVKeyGrabModes.SharedTopmost);
                TVWindow.UnGrabAllKey(WindowControl.Instance.GetSubWindow(), TVKeyGrabModes.SharedTopmost);
                // Exclusive is the mode GrabGraphicZoomKey uses on the sub window, so this call
                // also covers that key.
                TVWindow.UnGrabAllKey(WindowControl.Instance.GetSubWindow(), TVKeyGrabModes.Exclusive);
            }
        }

        /// <summary>
        /// True grabs and false ungrabs the same fixed set on the sub window; CurrentKeyGrabType is
        /// neither read nor changed.
        /// </summary>
        public static void GrabBootingKeys(bool value)
        {
            ArtLog.I($"GrabBootingKeys. value : {value}");
            lock (lockObj)
            {
                List<KeyValuePair<string, TVKeyGrabModes>> bootingKeyList = new List<KeyValuePair<string, TVKeyGrabModes>>()
                {
                    new KeyValuePair<string, TVKeyGrabModes>("XF86RaiseChannel", TVKeyGrabModes.SharedTopmost),
                    new KeyValuePair<string, TVKeyGrabModes>("XF86LowerChannel", TVKeyGrabModes.SharedTopmost),

                    new KeyValuePair<string, TVKeyGrabModes>("XF86DiscretPowerOn", TVKeyGrabModes.SharedTopmost),
                    new KeyValuePair<string, TVKeyGrabModes>("XF86PanelEnter", TVKeyGrabModes.SharedTopmost),
                };

                // Appends digit keys "0" through "9", bringing the list to 14 entries: four named
                // keys plus ten digits.
                for (int i = 0; i <= 9; i++)
                {
                    bootingKeyList.Add(new KeyValuePair<string, TVKeyGrabModes>(i.ToString(), TVKeyGrabModes.SharedTopmost));
                }

                if (value)
                {
                    GrabKeyList(bootingKeyList);
                }
                else
                {
                    UnGrabKeyList(bootingKeyList);
                }
            }
        }

        /// <summary>
        ///  Grab Graphic Zoom key for FrameTV. Because some channel disables it.
        /// </summary>
        public static void GrabGraphicZoomKey(bool value)
        {
            ArtLog.E($"GrabGraphicZoomKey. value : {value}");
            // Grabs and ungrabs in Exclusive mode on the sub window, outside lockObj and without
            // touching CurrentKeyGrabType.
            if (value)
            {
                TVWindow.GrabKey(WindowControl.Instance.GetSubWindow(), "XF86KeyGraphicZoom", TVKeyGrabModes.Exclusive);
            }
            else
            {
                TVWindow.UnGrabKey(WindowControl.Instance.GetSubWindow(), "XF86KeyGraphicZoom", TVKeyGrabModes.Exclusive);
            }
        }

        /// <summary>
        /// Check if key is Art app key
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static bool IsArtExitKey(string key)
        {
            // Lookup uses the dictionary's default comparer, so matching is exact and
            // case-sensitive, and a null key throws ArgumentNullException.
            return artExitKeyDic.ContainsKey(key);
        }

        /// <summary>
        /// Get exit type
        /// </summary>
        public static bool GetExitTypeByKeyName(string key, out ExitType exitType)
        {
            // Preset because an out parameter must be assigned on every path; callers get
            // LastFocus whenever the method returns false.
            exitType = ExitType.LastFocus;
            if (!IsArtExitKey(key))
            {
                ArtLog.E("key " + key + " is not exit key");
                return false;
            }

            // Example: "XF86Home" passes the check and yields DefaultFocus with true, while "Up"
            // fails it and returns false with LastFocus.
            artExitKeyDic.TryGetValue(key, out exitType);
            return true;
        }

        /// <summary>
        /// Logs each pair, then sends the whole list to the sub window in one call, so each key is
        /// grabbed with the mode paired with it.
        /// </summary>
        private static void GrabKeyList(List<KeyValuePair<string, TVKeyGrabModes>> list)
        {
            foreach (var item in list)
            {
                ArtLog.I($"Grab key  ({item.Key}|{item.Value})");
            }
            TVWindow.GrabKeyList(WindowControl.Instance.GetSubWindow(), list);
        }
        /// <summary>
        /// Mirrors GrabKeyList: each key is ungrabbed with the mode it is paired with, so the list
        /// passed should match the one that was grabbed.
        /// </summary>
        private static void UnGrabKeyList(List<KeyValuePair<string, TVKeyGrabModes>> list)
        {
            foreach (var item in list)
            {
                ArtLog.I($"UnGrab key ({item.Key}|{item.Value})");
            }
            TVWindow.UnGrabKeyList(WindowControl.Instance.GetSubWindow(), list);
        }

        /// <summary>
        /// Maps exit key names to the exit type GetExitTypeByKeyName returns; XF86Ambient and
        /// XF86PanelEnter both map to LastSource.
        /// </summary>
        private static Dictionary<string, ExitType> artExitKeyDic = new Dictionary<string, ExitType>
        {
            { "XF86Exit", ExitType.LastFocus },
            { "XF86Ambient", ExitType.LastSource },
            { "XF86Home", ExitType.DefaultFocus },
            { "XF86PanelEnter", ExitType.LastSource },
            { "XF86DiscretPowerOn", ExitType.ForceLowerWindow },
        };
    }
}
