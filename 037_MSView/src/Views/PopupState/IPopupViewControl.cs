/*
 * Contract for popup controllers. Each has a PopupType and a root layout and can be shown, hidden
 * and destroyed. It raises OnFinish with its type and is told of changes in the Eden
 * virtual-screen count and app.
 */
using MSView.Models.Multiview;

namespace MSView.Views.PopupState
{
    public delegate void PopupFinishEvent(PopupType popupType);

    public enum PopupType
    {
        None,
        Alert,
        ConnectMobile,
        DeleteSaved,
        PresetChannelSelect,
        Save,
        Exit,
    }

    public enum PopupHideEvent
    {
        SaveAndExit,
        ExitOnly,
        Cancel
    }

    internal interface IPopupViewControl
    {
        PopupRootLayout PopupRoot { get; set; }
        PopupType PopupType { get; set; }

        event PopupFinishEvent OnFinish;

        void Show();
        void Hide();
        void Destroy();
        void EdenVSUpdate(int preCount, int curCount, string preAppId, string curAppId);
    }
}
