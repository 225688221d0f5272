// Stand-in for the UI toolkit's input method settings (Tizen.NUI.InputMethod): the titles of the
// on-screen keyboard's action button, which a text field keeps.
namespace Tizen.NUI
{
    public class InputMethod
    {
        public enum ActionButtonTitleType
        {
            Default,
            Done,
            Go,
            Join,
            Login,
            Next,
            Previous,
            Search,
            Send,
            SignIn,
            Unspecified,
            None,
        }

        public ActionButtonTitleType ActionButton { get; set; }
    }
}
