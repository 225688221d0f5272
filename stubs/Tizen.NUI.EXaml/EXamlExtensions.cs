// Stand-in for the UI toolkit's binary-XAML (EXaml) loading (Tizen.NUI.EXaml): no EXaml reader is
// served, so a view names none (path null) or gets nothing from the file; the names then stay unset.
using System;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI.EXaml
{
    public static class EXamlExtensions
    {
        public static object LoadFromEXamlByRelativePath<T>(this T view, string eXamlPath)
        {
            if (eXamlPath != null)
            {
                Console.Error.WriteLine("examl: " + eXamlPath + " not read (no EXaml reader)");
            }
            return null;
        }

        /// <summary>Disposes the children the XAML gave the view.</summary>
        public static void DisposeXamlElements(this View view)
        {
            while (view.ChildCount > 0)
            {
                View child = view.GetChildAt(0);
                view.Remove(child);
                child.Dispose();
            }
        }
    }
}
