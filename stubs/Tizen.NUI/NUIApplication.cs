// Stand-in for the UI toolkit's application: the app lifecycle of Tizen.Applications with the
// default window; OnPreCreate comes before OnCreate, OnResume follows the first app control (then the window
// gains the focus), OnPause comes before OnTerminate (after the window loses the focus). While
// it runs, the launcher's `key` goes to the window and `dump` prints the window's view tree;
// `pause` / `resume` pause and resume the app later (another app takes the screen / gives it back).
using System;
using StubHost;
using Tizen.Applications;

namespace Tizen.NUI
{
    public class NUIApplication : CoreApplication
    {
        public enum WindowMode
        {
            Opaque,
            Transparent,
            Default = Opaque,
        }

        public NUIApplication() : this("", WindowMode.Opaque)
        {
        }

        public NUIApplication(WindowMode windowMode) : this("", windowMode)
        {
        }

        public NUIApplication(string styleSheet) : this(styleSheet, WindowMode.Opaque)
        {
        }

        public NUIApplication(string styleSheet, WindowMode windowMode)
        {
            // A transparent window shows what is behind it wherever no view covers it.
            Window.Instance.SetTransparency(windowMode == WindowMode.Transparent);
            if (windowMode == WindowMode.Transparent)
            {
                Window.Instance.BackgroundColor = Color.Transparent;
            }
        }

        public event EventHandler Resumed;
        public event EventHandler Paused;

        public Window Window => Window.Instance;

        /// <summary>The resources the app's translatable texts come from (kept).</summary>
        public static global::System.Resources.ResourceManager MultilingualResourceManager { get; set; }

        public static Window GetDefaultWindow() => Window.Instance;

        /// <summary>Runs the callback (a parameterless delegate) once on the main loop when it is idle; false for a null or parameterful one.</summary>
        public bool AddIdle(Delegate func)
        {
            if (func == null || func.Method.GetParameters().Length != 0)
            {
                return false;
            }
            Host.Loop.Post(() => func.DynamicInvoke());
            return true;
        }

        /// <summary>Runs before OnCreate, once the window exists.</summary>
        protected virtual void OnPreCreate()
        {
        }

        internal override void BeforeCreate() => OnPreCreate();

        protected virtual void OnResume()
        {
            Resumed?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnPause()
        {
            Paused?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnFirstAppControlHandled()
        {
            // A background launch (setting launch.background=true: the platform preloads the app)
            // creates the app without resuming it or giving its window the focus.
            if (Host.Setting("launch.background", "") == "true")
            {
                return;
            }
            OnResume();
            // Shown on top, the window gets the focus.
            Window.Instance.ChangeFocus(true);
        }

        protected override void OnRunEnding()
        {
            Window.Instance.ChangeFocus(false);
            OnPause();
        }

        public override void Run(string[] args)
        {
            Host.KeyHandler = name => Window.Instance.DeliverKey(name);
            Host.DumpHandler = writer => Window.Instance.Dump(writer);
            // `resume` / `pause`: the window manager gives the screen back to the app or hands it to another app.
            Host.ResumeHandler = resume =>
            {
                if (resume)
                {
                    OnResume();
                    Window.Instance.ChangeFocus(true);
                }
                else
                {
                    Window.Instance.ChangeFocus(false);
                    OnPause();
                }
            };
            base.Run(args);
        }
    }
}
