/*
 * Displays one zone of a screen preview: a centered linear layout with a single image that can
 * show an app icon or carry a default-channel text overlay. Owners resize the layout and image
 * after construction and then call SetImage or SetDefaultChannelUI; SetImage removes any overlay
 * that SetDefaultChannelUI added.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin;

namespace ViewPluginMVIcon.Template
{
    /// <summary>
    /// @defgroup MVScreenLayoutClass
    /// @ingroup ViewPluginMVIconClass
    /// @{
    /// Implement the layout for 1 zone image of screen design layout.
    /// </summary>
    /// <remarks>This class consists of ImageBox and TextBox</remarks>
    internal class MVScreenLayout : Layout
    {
        /// <summary>
        /// The channel text box is created on the first SetDefaultChannelUI call and kept
        /// afterwards, even after SetImage removes it from the image, so later calls reuse it.
        /// </summary>
        ImageBox image;
        TextBox defaultChannelTextBox;

        public MVScreenLayout() : base(LayoutTypes.LayoutLinear)
        {
            FSLogger.Error("Construct MVScreenLayout");

            CreateLayout();
            CreateImageBox();
            AddLayouts();
        }

        internal void DisposeAll(DisposeTypes type)
        {
            Dispose(type);
        }

        protected override void Dispose(DisposeTypes type)
        {
            FSLogger.Error();

            // Both fields are passed by reference to the helper before base disposal; the text box
            // field is still null if SetDefaultChannelUI was never called.
            EraseUtil.DisposeAndErase(ref image);
            EraseUtil.DisposeAndErase(ref defaultChannelTextBox);

            base.Dispose(type);
        }

        private void CreateLayout()
        {
            FSLogger.Info();
            Name = typeof(MVScreenLayout).Name;
            // The 23 x 13 layout size and the 5 x 5 image size below are construction defaults
            // that SetLayoutUnitSize and SetImageUnitSize replace.
            UnitSize = new UnitSize(23, 13);
            LayoutParam.Align = Aligns.Center;
        }
        private void CreateImageBox()
        {
            FSLogger.Info();
            image = new ImageBox()
            {
                Name = "MVScreenImage",
                UnitSize = new UnitSize(5, 5),

                // let use synchronous one for correctness of delivered image max
                // because this image would be used by the other process in async manner
                SynchronousLoading = true
            };
        }
        private void AddLayouts()
        {
            FSLogger.Info();
            Add(image);
            UpdateLayout();
        }

        internal void SetImage(string path)
        {
            FSLogger.Error("SetImage Path:[" + path + "]");
            if (defaultChannelTextBox != null)
            {
                image.Remove(defaultChannelTextBox);
            }
            // ResourceUrl is reassigned only when the path changes, which avoids reloading and
            // relaying out the same image on repeated calls.
            if (image.ResourceUrl != path)
            {
                image.ResourceUrl = path;
                image.UpdateLayout();
            }
        }
        internal void SetDefaultChannelUI(string iconUrl, string major)
        {
            FSLogger.Error("SetDefaultChannelUI iconURL:[" + iconUrl +  "] Channel:[" + major + "]");

            if (defaultChannelTextBox == null)
            {
                defaultChannelTextBox = new TextBox("C_TextBoxSingleLine_01")
                {
                    OverflowOption = 2,
                    HorizontalAlign = HorizontalAlignment.Center,
                    VerticalAlign = VerticalAlignment.Center,
                    WidthResizePolicy = ResizePolicyType.FillToParent,
                    HeightResizePolicy = ResizePolicyType.FillToParent
                };
            }

            // The icon becomes the text box background, with the major channel text centered over
            // it; the box fills the image it is added to.
            defaultChannelTextBox.BackgroundImage = iconUrl;
            defaultChannelTextBox.Text = major;

            image.Add(defaultChannelTextBox);
            image.UpdateLayout();
        }


        internal void SetLayoutUnitSize(int width, int height)
        {
            FSLogger.Info(string.Format("SetLayoutUnitSize W:[{0}] H:[{1}]", width, height));
            UnitSize = new UnitSize(width, height);
            UpdateLayout();
        }

        internal void SetImageUnitSize(int width, int height)
        {
            FSLogger.Info(string.Format("SetImageUnitSize W:[{0}] H:[{1}]", width, height));
            // Both size setters call UpdateLayout on this layout, even when only the image
            // changes, so the new size takes effect immediately.
            image.UnitSize = new UnitSize(width, height);
            UpdateLayout();
        }
    }
    /// @}
}
