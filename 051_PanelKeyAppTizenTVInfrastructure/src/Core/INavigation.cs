namespace PanelKeyApp.Core.Infrastructures
{
    /// <summary>The app's window, its one content page at a time, its toasts and the panel keys.</summary>
    public interface INavigation
    {
        void Create();
        void Destroy();
        void OnWindowShow();
        void OnWindowHide();
        void OpenToast(string text, uint durationInSeconds);
        void CloseToast();
        void SwitchTo(string pageName);
        void HandleKeyOnContentPage(string KeyName);
    }
}
