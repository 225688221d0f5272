/*
 * Holds the per-URL record that the Lifestyle download manager tracks and two presets derived from
 * CardPresetBase with empty constructors. It also has an extension that writes the Touch and Tap
 * input-enabler entries, and a color preset that gives a color code to each component state and is
 * registered by name with ColorPresetManager.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.LifestyleHome.Util;

namespace Tizen.TV.Service.ViewPlugin.Lifestyle
{
    internal class LifestyleRoundedViewPreset : CardPresetBase
    {
        public LifestyleRoundedViewPreset()
        {
        }
    }

    internal class LifestyleCommonPreset : CardPresetBase
    {
        public LifestyleCommonPreset()
        {
        }
    }

    /// <summary>
    /// One record per registered URL, read and written by the download manager under its imageMap
    /// lock. ImageSize is the real file size and is 0 until downloaded. LimitedSize is the byte
    /// count reserved while downloading. Images with lower Priority are evicted first.
    /// </summary>
    public class ImageObject
    {
        public String URI { get; set; }
        public String LocalPath { get; set; }
        public long ImageSize { get; set; }
        public LifestyleDownloadStatus DownloadStatus { get; set; }
        public bool IsOnScreen { get; set; }
        public int Priority { get; set; }
        public int LimitedSize { get; set; }
        public List<IImageStateListener> Listeners { get; set; } = new List<IImageStateListener>();
    }

    internal static class ComponentExt
    {
        /// <summary>
        /// Sets both the Touch and Tap entries of the component's input enabler to false.
        /// </summary>
        public static void EnableTouch(this Component comp)
        {
            comp.InputEnabler["Touch"] = false;
            comp.InputEnabler["Tap"] = false;
        }
    }
    internal class PresetController
	{
        /// <summary>
        /// Every focused state shares one code. Unfocused disabled states use a different code from
        /// normal and selected ones.
        /// </summary>
        public class LifestylePlane105 : ColorPreset
        {
            public LifestylePlane105()
            {
                //set color preset for each component state
                ColorPresetSet[StateUtility.Normal] = "CC_BG105";
                ColorPresetSet[StateUtility.Selected] = "CC_BG105";
                ColorPresetSet[StateUtility.Disabled] = "CC_BG120";

                ColorPresetSet[StateUtility.NormalFocused] = "CC_BG1100";
                ColorPresetSet[StateUtility.SelectedFocused] = "CC_BG1100";
                ColorPresetSet[StateUtility.DisabledFocused] = "CC_BG1100";

                ColorPresetSet[StateUtility.NormalChecked] = "CC_BG105";
                ColorPresetSet[StateUtility.SelectedChecked] = "CC_BG105";
                ColorPresetSet[StateUtility.DisabledChecked] = "CC_BG120";

                ColorPresetSet[StateUtility.NormalFocusedChecked] = "CC_BG1100";
                ColorPresetSet[StateUtility.SelectedFocusedChecked] = "CC_BG1100";
                ColorPresetSet[StateUtility.DisabledFocusedChecked] = "CC_BG1100";
            }
        }

		/// <summary>
		/// Makes LifestylePlane105 available under the name CP_Lifestyle_Plane105.
		/// </summary>
		public static void RegisterPresets()
		{
            ColorPresetManager.RegisterColorPreset("CP_Lifestyle_Plane105", new LifestylePlane105());
        }
	}
}
