global using Tizen.Tv.App.CoBA.VRView.NUI.Lib;
using System.IO;
using Tizen.Applications;

namespace Tizen.Tv.App.CoBA.VRView.NUI.Lib
{
    /// <summary>
    /// The focus each kind of pad remembers (one file a kind in the app's data folder: the layout
    /// and the focused button, one a line), so a pad shown again with the same layout starts on
    /// the button it was left on.
    /// </summary>
    internal static class KeyMemory
    {
        private static string FilePath(string file) => Path.Combine(Application.Current.DirectoryInfo.Data, "keymemory_" + file);

        public static bool GetMemory(string file, out string layout, out string button)
        {
            layout = null;
            button = null;
            if (string.IsNullOrEmpty(file) || !File.Exists(FilePath(file)))
            {
                return false;
            }
            string[] lines = File.ReadAllLines(FilePath(file));
            if (lines.Length < 2)
            {
                return false;
            }
            layout = lines[0];
            button = lines[1];
            return true;
        }

        public static void SetMemory(string file, string layout, string button)
        {
            if (string.IsNullOrEmpty(file) || layout == null || button == null)
            {
                return;
            }
            File.WriteAllLines(FilePath(file), new[] { layout, button });
        }

        /// <summary>Forgets the kind's focus; with all, whatever layout it was stored for.</summary>
        public static void Remove(string file, bool all)
        {
            if (!string.IsNullOrEmpty(file) && (all || GetMemory(file, out string layout, out _) && layout == ViewTypes.realPadType))
            {
                File.Delete(FilePath(file));
            }
        }
    }

    /// <summary>
    /// The last number or option layout shown (kept in the preferences), so that a launch while
    /// an option pad is still on screen keeps that option pad.
    /// </summary>
    internal static class KeyPadMemory
    {
        private const string Key = "keypad.last_layout";

        public static void Remember(string layout)
        {
            if (layout != null)
            {
                PreferenceLoc.Set(Key, layout);
            }
        }

        private static bool OptionPadShown()
        {
            return PreferenceLoc.Contains(Key) && KeyPadCheck.CheckTypeIsOption(PreferenceLoc.GetString(Key))
                && PreferenceLoc.Contains("pad.show.state") && Preference.Get<bool>("pad.show.state");
        }

        /// <summary>The option pad last shown is still on screen.</summary>
        public static bool CheckMemoryOption() => OptionPadShown();

        /// <summary>A number pad asked for while the option pad is on screen: the option pad stays.</summary>
        public static bool CheckTransferOption(string layout, ViewTypes.ViewType viewType)
        {
            return viewType == ViewTypes.ViewType.E_VIEW_NUMBER && OptionPadShown();
        }
    }

    /// <summary>
    /// The setting pad's launches (the colour pad's hint shows on the first few; the count is kept
    /// in a file of the app's data folder), the factory-reset count it was last reset at, and how
    /// the pad was entered (0: launched, else switched from another pad).
    /// </summary>
    internal static class LaunchCountMemory
    {
        private static int switchType = 0;

        private static string FilePath(string name) => Path.Combine(Application.Current.DirectoryInfo.Data, name);

        private static int Read(string name)
        {
            string path = FilePath(name);
            return File.Exists(path) && int.TryParse(File.ReadAllText(path), out int value) ? value : 0;
        }

        private static void Write(string name, int value) => File.WriteAllText(FilePath(name), value.ToString());

        public static void SetSwitch(int value) => switchType = value;

        public static int IsSwitch() => switchType;

        public static int ReadCurrentCount() => Read("launch_count");

        public static void WriteCurrentCountToFile(int count) => Write("launch_count", count);

        public static int GetResetCount() => Read("factory_reset_count");

        public static void SetResetCount(int count) => Write("factory_reset_count", count);
    }
}
