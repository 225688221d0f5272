// Stand-in for the UI toolkit's text pager (Tizen.NUI.Utility.TextPageUtil): it splits a text into
// the pages a label shows one at a time. Nothing is measured: a page holds as many lines as the
// label's height fits at 1.5 x its point size a line (at least one), and a line as many
// characters as its width fits at 0.6 x the point size a character.
using System;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI.Utility
{
    public class TextPageUtil : IDisposable
    {
        public void Dispose() => pages.Clear();

        readonly List<string> pages = new List<string>();

        /// <summary>Splits the text for the label; returns the number of pages.</summary>
        public int SetText(TextLabel label, string text)
        {
            pages.Clear();
            if (string.IsNullOrEmpty(text))
            {
                return 0;
            }
            float point = label != null && label.PointSize > 0 ? label.PointSize : 10;
            float width = label?.Size?.Width ?? 0;
            float height = label?.Size?.Height ?? 0;
            int charsPerLine = width > 0 ? Math.Max(1, (int)(width / (point * 0.6f))) : int.MaxValue;
            int linesPerPage = height > 0 ? Math.Max(1, (int)(height / (point * 1.5f))) : int.MaxValue;

            var lines = new List<string>();
            foreach (string paragraph in text.Split('\n'))
            {
                string rest = paragraph;
                do
                {
                    int take = Math.Min(rest.Length, charsPerLine);
                    lines.Add(rest.Substring(0, take));
                    rest = rest.Substring(take);
                }
                while (rest.Length > 0);
            }
            for (int i = 0; i < lines.Count; i += Math.Min(linesPerPage, lines.Count))
            {
                pages.Add(string.Join("\n", lines.GetRange(i, Math.Min(linesPerPage, lines.Count - i))));
            }
            return pages.Count;
        }

        /// <summary>The text of page <paramref name="pageNum"/> (from 1); "" when there is no such page.</summary>
        public string GetText(int pageNum)
        {
            return pageNum >= 1 && pageNum <= pages.Count ? pages[pageNum - 1] : string.Empty;
        }
    }
}
