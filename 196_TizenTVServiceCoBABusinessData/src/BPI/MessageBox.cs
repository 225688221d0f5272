/*
 * Carries the data for message boxes and toast popups that the core hands to the presentation.
 * Both take their fixed content in the constructor and optional extras (images, icon, extra lines,
 * kind) through setters. Each is displayed by calling Show, which passes the object itself to the
 * process's BPI instance. Each MessageBox also gets a process-wide numeric ID at construction.
 */
using System.Collections.Generic;
using System.Threading;

namespace Tizen.TV.Service.CoBA.BPI
{
    /// <summary>
    /// A message box the core asks the presentation to show (BPIBase.ShowMessageBox): title,
    /// contents, buttons with their handlers, the focused button and how the screen is dimmed.
    /// </summary>
    public class MessageBox
    {
        /// <summary>
        /// The kind of box; a new box is None until SetType is called.
        /// </summary>
        public enum MsgType
        {
            None,
            TOAST,
            Nudge,
            CUSTOM_IMAGE,
            CUSTOM_NUDGE,
            NETWORK_CHANGE_DESKTOP_POPUP,
        }

        /// <summary>A button: its text and what runs when the user selects it.</summary>
        public class Button
        {
            public delegate void ButtonSelectHandler();

            private string text;
            /// <summary>
            /// May be null, since the constructor defaults it so; whoever runs the button must
            /// allow for a button without a handler.
            /// </summary>
            private ButtonSelectHandler handler;

            public Button(string text, ButtonSelectHandler handler = null)
            {
                this.text = text;
                this.handler = handler;
            }

            public string Text()
            {
                return text;
            }

            public ButtonSelectHandler Handler()
            {
                return handler;
            }
        }

        /// <summary>
        /// Shared by all boxes in the process; only ever advanced through Interlocked.Increment.
        /// </summary>
        private static int lastID = 0;

        private string title;
        private string contents;
        private List<Button> buttons;
        /// <summary>
        /// An index into the button list, stored as given.
        /// </summary>
        private int focusIndex;
        private DimType dimType;
        private string image;
        private string icon;
        /// <summary>
        /// Null until SetExtraContents is called; image and icon likewise start null.
        /// </summary>
        private List<string> extraContents;
        private MsgType type = MsgType.None;

        public MessageBox(string title, string contents, List<Button> buttons, int focusIndex = 0, DimType dimType = DimType.DEFAULT)
        {
            this.title = title;
            this.contents = contents;
            // A null button list becomes an empty one, and the field is set nowhere else, so
            // ListButtons never returns null.
            this.buttons = buttons ?? new List<Button>();
            this.focusIndex = focusIndex;
            this.dimType = dimType;
            // Interlocked.Increment gives each box a distinct ID even when boxes are built on
            // several threads at once: the first box gets 1, the next 2, and so on. The setter can
            // later overwrite it.
            ID = Interlocked.Increment(ref lastID);
        }

        /// <summary>Tells this box from the others the process made (the home's stub sets the sender's id on the box it rebuilds).</summary>
        public int ID { get; set; }

        public string Title()
        {
            return title;
        }

        public string Contents()
        {
            return contents;
        }

        /// <summary>
        /// Returns the box's own list, not a copy, so changes a caller makes to it change the box.
        /// </summary>
        public List<Button> ListButtons()
        {
            return buttons;
        }

        public int FocusButtonIndex()
        {
            return focusIndex;
        }

        public DimType GetDimType()
        {
            return dimType;
        }

        public string Image()
        {
            return image;
        }

        public void SetImage(string image)
        {
            this.image = image;
        }

        public string Icon()
        {
            return icon;
        }

        public void SetIconImage(string icon)
        {
            this.icon = icon;
        }

        public List<string> ExtraContents()
        {
            return extraContents;
        }

        public void SetExtraContents(List<string> extraContents)
        {
            this.extraContents = extraContents;
        }

        public MsgType Type()
        {
            return type;
        }

        public void SetType(MsgType type)
        {
            this.type = type;
        }

        /// <summary>Hands the box to the presentation.</summary>
        public void Show()
        {
            // Passes this object itself, so setters called afterwards change the same box the
            // presentation was given.
            BPIFactory.GetInstance().ShowMessageBox(this);
        }
    }

    /// <summary>A short message the presentation shows for a while (BPIBase.ShowToastPopup).</summary>
    public class ToastPopup
    {
        public enum Type
        {
            Normal,
            Image,
        }

        public enum Position
        {
            Default,
            Top,
            Bottom,
        }

        /// <summary>How long a toast stays when its maker gives no time (ms).</summary>
        public const uint DefaultTimeout = 3000;

        private string message;
        private Type type;
        private Position position;
        private uint timeout;
        /// <summary>
        /// Both image URLs are null until their setters are called.
        /// </summary>
        private string imageUrl;
        private string bgImageUrl;

        /// <summary>
        /// A plain toast: Normal type, default position and DefaultTimeout, so it is shown for 3000
        /// ms.
        /// </summary>
        public ToastPopup(string message) : this(message, Type.Normal, Position.Default, DefaultTimeout)
        {
        }

        public ToastPopup(string message, Type type, Position position, uint timeout)
        {
            this.message = message;
            this.type = type;
            this.position = position;
            this.timeout = timeout;
        }

        public string Message()
        {
            return message;
        }

        public Type ToastType()
        {
            return type;
        }

        public Position ToastPosition()
        {
            return position;
        }

        public uint Timeout()
        {
            return timeout;
        }

        public string ImageUrl()
        {
            return imageUrl;
        }

        public void SetImageUrl(string url)
        {
            imageUrl = url;
        }

        public string BGImageUrl()
        {
            return bgImageUrl;
        }

        public void SetBGImageUrl(string url)
        {
            bgImageUrl = url;
        }

        public void Show()
        {
            BPIFactory.GetInstance().ShowToastPopup(this);
        }
    }
}
