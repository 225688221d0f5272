using Tizen.NUI;
using Tizen.TV.NUI;

namespace AppInfoViewer
{
    /// <summary>
    /// The viewer's start: shows the info area (server, upgrader, SES and framework info of the
    /// installed apps) on the window and gives it the focus.
    /// </summary>
    class Program : TVUIApplication
    {
        private InfoAreaView infoArea;

        protected override void OnCreate()
        {
            base.OnCreate();
            infoArea = new InfoAreaView();
            Window.Instance.GetDefaultLayer().Add(infoArea);
            FocusManager.Instance.SetCurrentFocusView(infoArea);
        }

        static void Main(string[] args)
        {
            new Program().Run(args);
        }
    }
}
