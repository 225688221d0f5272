/*
 * Two static helpers. One is a download size cap in bytes, picked from the screen resolution on
 * first read and cached after that. The other predicts how many lines a string wraps to by laying
 * it out in a temporary multi-line text box that is never added to a view.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin.Lifestyle
{
    class CommonUtil
    {
        static long? maxDownloadSize = null;

        public static long MaxDownloadSize
        {
            get
            {
                // The resolution is checked only on the first read; later reads return the cached
                // value even if the resolution changes.
                if (maxDownloadSize is null)
                {
                    // size unit is byte
                    if (FSSystemProperty.Resolution == FSSystemProperty.ImageResolution.RESOLUTION_8K)
                    {                      
                       // 73400320 is 70 × 1024 × 1024 bytes.
                       maxDownloadSize = 73400320; // 70MB
                    }
                    else
                    {                        
                        // 20971520 is 20 × 1024 × 1024 bytes.
                        maxDownloadSize = 20971520; // 20MB
                    }
                }
                return maxDownloadSize.Value;
            }
        }

        /// <summary>
        /// The result depends on the given size, point size, weight and centered alignment matching
        /// the real text box, so callers must pass the same values. LineCount is read before
        /// Dispose because the box is unusable afterwards.
        /// </summary>
        public static int GetLineCount(UnitSize textSize, int fontSize, string text, string textWeight)
        {
            // Test TextBox Line Count
            TextBox testTextBox = new TextBox("C_TextBoxMultiLine_01");
            testTextBox.UnitSize = textSize;

            testTextBox.MultiLine = true;
            testTextBox.PointSize = fontSize;
            testTextBox.HorizontalAlign = HorizontalAlignment.Center;
            testTextBox.Text = text;
            testTextBox.TextWeight = textWeight;
            int lineCount = testTextBox.LineCount;
            testTextBox.Dispose();
            return lineCount;
        }
    }
}
