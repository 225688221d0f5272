/*
 * Keeps two lookup tables for the on-screen buttons: one maps a button name to another name (the
 * button style), the other maps a name to its ButtonInfo record. Focus code resolves a button in
 * two steps, first through the name table and then into the info table, so both must be filled
 * with matching keys before focus moves. Clear empties both tables together.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.Components;
using Tizen.NUI.UIComponents;

namespace Tizen.Tv.App.CoBA.VRView.NUI
{
    /// <summary>
    /// Per-button settings record; Focus reads Image, FocImage, type and btnObj, and the defaults
    /// apply to any property left unset.
    /// </summary>
    internal class ButtonInfo
    {
        public string Name { get; set; } = "";
        public string BtnName { get; set; } = ""; // Button style

        /// <summary>
        /// Icon URL shown while the button is unfocused; FocImage is the one shown while it is
        /// focused.
        /// </summary>
        public string Image { get; set; } = "";
        public string FocImage { get; set; } = "";

        public int KeyCode { get; set; } = 0;
        public bool IsMbrCode { get; set; } = false;

        public string Title { get; set; } = "";
        public string Tts { get; set; } = "";
        public string type { get; set; } = "divider"; // brnstl 버튼 type

        public string iconPreset { get; set; } = ""; // brnstl icon preset
        public string planePreset { get; set; } = ""; // brnstl plane preset
        public string planeType { get; set; } = "Round"; // brnstl plane type
        public string attr { get; set; } = "send_exit";

        public float focusScale { get; set; } = 1.26f;

        public int Width { get; set; } = 9;
        public int height { get; set; } = 9;

        public int TextWidth { get; set; } = 40;
        public int TextHeight { get; set; } = 5;
        public int TextSize { get; set; } = 20;

        /// <summary>
        /// The button view for this entry; Focus casts it to CustomButton and skips the button when
        /// it is null.
        /// </summary>
        public object btnObj = null;
    }

    internal class ButtonDictionary
    {
        // Button Name - Button Style
        private Dictionary<string, string> NameDictionary = new Dictionary<string, string>();

        // Button Info
        private Dictionary<string, ButtonInfo> BtnInfoDictionary = new Dictionary<string, ButtonInfo>();

        /// <summary>
        /// A duplicate name is logged and ignored, so the first mapping stays. The check runs only
        /// when both arguments are non-null; otherwise the pair goes straight to Dictionary.Add,
        /// which throws for a null key.
        /// </summary>
        public void Add(string name, string BtnName)
        {
            if (name != null && BtnName != null)
            {
                if (NameDictionary.ContainsKey(name))
                {
                    CommLogger.Error("Contains Key " + name + "!");
                    return;
                }
            }
            NameDictionary.Add(name, BtnName);
        }

        public void Clear()
        {
            BtnInfoDictionary.Clear();
            NameDictionary.Clear();
        }

        public void Add(string name, ButtonInfo BtnInfo)
        {
            if (name != null && BtnInfo != null)
            {
                if (BtnInfoDictionary.ContainsKey(name))
                {
                    CommLogger.Error("Contains Key " + name + "!");
                    return;
                }
            }
            BtnInfoDictionary.Add(name, BtnInfo);
        }

        public string GetName(string name)
        {
            if (NameDictionary != null && NameDictionary.Count > 0)
            {
                if (NameDictionary.ContainsKey(name))
                {
                    return NameDictionary[name];
                }
            }
            return null;
        }

        /// <summary>
        /// With isOrigname true, name is a key of the info table itself. With false, name is first
        /// mapped through the name table and the result indexes the info table directly, so that
        /// mapped name must have been added with Add(string, ButtonInfo). Returns null when the
        /// info table is empty or the name is unknown.
        /// </summary>
        public ButtonInfo GetBtnInfo(string name, bool isOrigname = true)
        {
            if (BtnInfoDictionary != null && BtnInfoDictionary.Count > 0)
            {
                if (!isOrigname)
                {
                    string origName = "";
                    origName = GetName(name);
                    if (origName == null)
                    {
                        return null;
                    }
                    return BtnInfoDictionary[origName];
                }
                else
                {
                    if(!BtnInfoDictionary.ContainsKey(name))
                    {
                        return null;
                    }
                    return BtnInfoDictionary[name];
                }
            }
            return null;
        }

    }

}
