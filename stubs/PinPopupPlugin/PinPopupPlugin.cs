// Stand-in for the PIN popup plug-in of the TV's SAF launch bridge (PinPopupPlugin.dll), written
// from its caller (112's PinPopup): Show puts a popup (title, message, the PIN typed so far as
// stars, the button) into the caller's view and takes the focus; digit keys enter the PIN, and
// the fourth digit is checked against the given pinCode; Enter clicks the button; Back hides it.
// What happens is told to the caller's handler as JSON: {"eventType": "event_pin_popup_shown",
// "title", "message", "buttonText"}, ..._pins_correct, ..._pins_incorrect_try_again,
// ..._button_clicked (FocusButtonIndex 0), ..._hidden.
using Newtonsoft.Json.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.Service.SAFSdk;

namespace Tizen.TV.Service.PinPopup
{
    /// <summary>
    /// Keeps one popup at a time: Show unparents any earlier popup without a hidden event and
    /// clears the typed digits, which are also cleared after every fourth digit, whether it matched
    /// or not. SetData changes only the message label, Destroy is Hide, and GetData returns the
    /// last Show's JSON. Render, Resume, Pause, Active and Deactive do nothing. Key releases and
    /// keys other than digits, Return and Back are left unhandled.
    /// </summary>
    public class PinPopupPlugin : UIPlugIn
    {
        FluxView parent;
        UIPlugInEventHandler handler;
        View popup;
        TextLabel message;
        TextLabel pin;
        JObject info;
        string entered = "";

        public override void Init(FluxView parentView, string callerID, UIPlugInEventHandler templateCB = null)
        {
            parent = parentView;
            handler = templateCB;
        }

        public override void Show(object viewinfo = null)
        {
            popup?.Unparent();
            info = JObject.Parse(viewinfo?.ToString() ?? "{}");
            entered = "";
            popup = new View { Name = "PinPopup", Focusable = true };
            popup.Add(new TextLabel((string)info["title"] ?? "") { Name = "title" });
            popup.Add(message = new TextLabel((string)info["message"] ?? "") { Name = "message" });
            popup.Add(pin = new TextLabel("") { Name = "pin" });
            popup.Add(new TextLabel((string)info["buttonText"] ?? "") { Name = "button" });
            popup.KeyEvent += OnKey;
            parent?.Add(popup);
            FocusManager.Instance.SetCurrentFocusView(popup);
            Tell("event_pin_popup_shown", new JObject { ["title"] = info["title"], ["message"] = info["message"], ["buttonText"] = info["buttonText"] });
        }

        bool OnKey(object source, View.KeyEventArgs e)
        {
            string key = e.Key.KeyPressedName;
            if (e.Key.State != Key.StateType.Down)
            {
                return false;
            }
            if (key.Length == 1 && char.IsDigit(key[0]))
            {
                entered += key;
                pin.Text = new string('*', entered.Length);
                if (entered.Length == 4)
                {
                    bool correct = entered == (string)info["pinCode"];
                    entered = "";
                    pin.Text = "";
                    Tell(correct ? "event_pin_popup_pins_correct" : "event_pin_popup_pins_incorrect_try_again");
                }
                return true;
            }
            if (key == "Return")
            {
                Tell("event_pin_popup_button_clicked", new JObject { ["FocusButtonIndex"] = 0 });
                return true;
            }
            if (key == "XF86Back")
            {
                Hide();
                return true;
            }
            return false;
        }

        void Tell(string eventType, JObject data = null)
        {
            data ??= new JObject();
            data["eventType"] = eventType;
            handler?.Invoke(this, data.ToString(Newtonsoft.Json.Formatting.None));
        }

        public override void Hide(object viewinfo = null)
        {
            if (popup == null)
            {
                return;
            }
            popup.Unparent();
            popup = null;
            Tell("event_pin_popup_hidden");
        }

        public override void SetData(object templateData)
        {
            string text = (string)JObject.Parse(templateData?.ToString() ?? "{}")["message"];
            if (message != null && text != null)
            {
                message.Text = text;
            }
        }

        public override void Destroy(object viewinfo = null) => Hide();

        public override void Render(object viewinfo = null)
        {
        }

        public override void Resume(object viewinfo = null)
        {
        }

        public override void Pause(object viewinfo = null)
        {
        }

        public override void Active(object viewinfo = null)
        {
        }

        public override void Deactive(object viewinfo = null)
        {
        }

        public override void SetFocus(object viewinfo = null)
        {
            FocusManager.Instance.SetCurrentFocusView(popup);
        }

        public override object GetData() => info?.ToString();
    }
}
