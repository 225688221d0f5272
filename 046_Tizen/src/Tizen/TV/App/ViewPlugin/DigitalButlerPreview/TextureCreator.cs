/*
 * Extension methods that set a text box's Text or an image box's ResourceUrl only when the new
 * value differs from the current one, which avoids a redundant property assignment.
 */
using System;

using Tizen.NUI;
using Tizen.NUI.Binding;
using Tizen.NUI.BaseComponents;


using Tizen.TV.FLUX.Component;


namespace Tizen.Tv.App.ViewPlugin.DigitalButlerPreview
{
    internal static class TextLabelExtension
    {
        /// <summary>
        /// Uses plain string inequality, so null and empty count as different values and still
        /// trigger an assignment.
        /// </summary>
        public static void UpdateText(this TextBox self, String text)
        {
            if (self.Text != text)
            {
                self.Text = text;
            }
        }
    }//end of class TextLabelExtension

    internal static class ImageBoxExtension
    {
        public static void SetImageResource(this ImageBox self, string path)
        {
            if (self.ResourceUrl != path)
            {
                self.ResourceUrl = path;
            }
        }
    }//end of class ImageBoxExtension
}
