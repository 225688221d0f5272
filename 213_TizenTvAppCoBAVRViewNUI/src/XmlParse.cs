using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.Tv.App.CoBA.VRView.NUI
{
    /// <summary>
    /// A button pad's layout, read from its file (res/layout/NAME.xml in the remote's package):
    /// the pad's reading (tts), its first focused button (highlight) and its buttons in order,
    /// with dividers between groups. A button has a name, a type, a text, a title and a reading
    /// (text ids), the input code of the key it sends and its images.
    /// </summary>
    internal class XmlParse
    {
        internal class CXmlElment
        {
            public string Name;
            public string Type;
            public string Text;
            public string Title;
            public string Tts;
            public int KeyCode;
            public string Image;
            public string FocImage;
        }

        private static XmlParse instance;

        public static XmlParse Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new XmlParse();
                }
                return instance;
            }
            set => instance = value;
        }

        public string Tts { get; private set; }

        public string HighLight { get; private set; }

        public Dictionary<string, CXmlElment> ElmentDictionary { get; } = new Dictionary<string, CXmlElment>();

        /// <summary>The buttons' names in the layout's order, a divider where the layout has one.</summary>
        public List<string> ButtonOrder { get; } = new List<string>();

        private static string Text(string id) => id == null ? null : VirtualRemoteTextResources.Resources.ResourceManager.GetString(id, VirtualRemoteTextResources.Resources.Culture) ?? id;

        private static string Image(string file) => file == null ? null : Globals.SHARED_LIB_PATH + file;

        /// <summary>Reads the layout's file; false when it is missing or not a layout.</summary>
        public bool Load(string layout)
        {
            OnEnd();
            string path = Globals.SHARED_LIB_PATH + "layout/" + layout + ".xml";
            if (!File.Exists(path))
            {
                CommLogger.Error("No layout file " + path);
                return false;
            }
            try
            {
                XElement root = XDocument.Load(path).Root;
                Tts = Text((string)root.Attribute("tts"));
                HighLight = (string)root.Attribute("highlight");
                foreach (XElement item in root.Elements())
                {
                    if (item.Name == "divider")
                    {
                        ButtonOrder.Add(ResourceDef.Divider);
                        continue;
                    }
                    var elment = new CXmlElment
                    {
                        Name = (string)item.Attribute("name"),
                        Type = (string)item.Attribute("type") ?? ResourceDef.BtnTypeImgTitle,
                        Text = (string)item.Attribute("text"),
                        Title = Text((string)item.Attribute("title")),
                        Tts = Text((string)item.Attribute("tts")),
                        KeyCode = (int?)item.Attribute("keycode") ?? 0,
                        Image = Image((string)item.Attribute("image")),
                        FocImage = Image((string)item.Attribute("focus_image")),
                    };
                    ElmentDictionary[elment.Name] = elment;
                    ButtonOrder.Add(elment.Name);
                }
                return true;
            }
            catch (Exception e)
            {
                CommLogger.Error("Layout file error " + path + ": " + e.Message);
                OnEnd();
                return false;
            }
        }

        public void OnEnd()
        {
            Tts = null;
            HighLight = null;
            ElmentDictionary.Clear();
            ButtonOrder.Clear();
        }
    }

    /// <summary>
    /// The buttons of the pad on screen, which the focus moves over: their names in order (with
    /// dividers), each one's info and button, the first focused and the two ends.
    /// </summary>
    internal class LayoutInfomation
    {
        private static LayoutInfomation instance;

        public static LayoutInfomation Instance => instance ??= new LayoutInfomation();

        public ButtonDictionary ButtonDictionary { get; } = new ButtonDictionary();

        public List<string> ButtonList { get; } = new List<string>();

        public string DefaultFocus { get; set; }

        public string FirstBtn { get; set; }

        public string LastBtn { get; set; }

        public void Clear()
        {
            ButtonDictionary.Clear();
            ButtonList.Clear();
            DefaultFocus = null;
            FirstBtn = null;
            LastBtn = null;
        }
    }

    /// <summary>
    /// A pad's button: its icon (which the focus may change), its text, and its focused look
    /// (grown by the button's focus scale). The focus is the pad's (FocusMgr), not the window's.
    /// </summary>
    internal class CustomButton : ImageView
    {
        private readonly float focusScale;

        public CustomButton(ButtonInfo info)
        {
            Name = info.Name;
            focusScale = info.focusScale;
            IconURL = info.Image;
            ResourceUrl = IconURL;
            Add(new TextLabel { Name = info.Name + ".text", Text = info.Title });
        }

        public string IconURL { get; set; }

        public void OnSetFocus(CustomButton button, bool isFocusOn)
        {
            button.Scale = isFocusOn ? new Vector3(focusScale, focusScale, 1) : new Vector3(1, 1, 1);
        }

        /// <summary>Shows the icon set last.</summary>
        public void UpdateLayout()
        {
            ResourceUrl = IconURL;
        }
    }

    /// <summary>The focus of the downloadable layouts' buttons; killing it with reset forgets the button too.</summary>
    internal class BtnFocMgr : Focus
    {
        public static BtnFocMgr Instance { get; } = new BtnFocMgr();

        public void killFocus(bool reset)
        {
            killFocus();
            if (reset)
            {
                CurrentFocus = "";
            }
        }
    }
}
