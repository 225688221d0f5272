/*
 * Builds a hidden debug overlay once, in the constructor: a transparent layout that holds a
 * single-line text box, placed on its own layer. Show and Hide toggle the layout and attach or
 * detach that layer on the main window, and UpdateDebugMessage rewrites the text. Terminate hides
 * and then disposes everything. After that, every method does nothing and IsVisible returns false.
 */
using EzcalApp.Helpers;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.FLUX.Component.Constant;

namespace EzcalApp.Layouts
{
    class DebugLayout : FluxApplication
    {
        private Layer debugLayer;
        private Tizen.TV.FLUX.Component.Layout debugLayout;
        private Tizen.TV.FLUX.Component.TextBox textBox;

        public DebugLayout()
            : base(WindowMode.Opaque)
        {
            CreateDebugLayout();
        }

        private void CreateDebugLayout()
        {
            FSLogger.Error("CreateDebugLayout");
            // This guard stops a second call from replacing a layer, layout and text box that
            // already exist.
            if (debugLayout != null)
            {
                FSLogger.Error("debugLayout is not null.");
                return;
            }

            debugLayer = new Layer();

            debugLayout = new Tizen.TV.FLUX.Component.Layout()
            {
                Name = "debugLayout",
                BackgroundColor = Tizen.NUI.Color.Transparent,
                UnitSize = new Tizen.TV.FLUX.UnitSize(240, 135),
            };

            // The text box spans the full layout width and is 10 of the layout's 135 units tall.
            textBox = new Tizen.TV.FLUX.Component.TextBox("CTextBoxSingleLine01")
            {
                Name = "debugText",
                BackgroundColor = new Tizen.NUI.Color(0.3f, 0.3f, 0.3f, 0.8f),
                UnitSize = new Tizen.TV.FLUX.UnitSize(240, 10),
                HorizontalAlign = HorizontalAlignment.Center,
                TextWeight = "QuavilorOneUI-700",
                PointSize = T44,
            };

            // The layout starts hidden, and nothing appears until Show both shows it and adds
            // debugLayer to the window.
            debugLayout?.Hide();
            debugLayout?.Add(textBox);
            debugLayout?.UpdateLayout();
            debugLayer?.Add(debugLayout);
        }

        public void UpdateDebugMessage(string msg)
        {
            if (textBox == null || debugLayout == null)
            {
                return;
            }

            textBox.Text = msg;
            textBox?.Update();
            debugLayout?.UpdateLayout();
        }

        public void Terminate()
        {
            FSLogger.Error("Terminate.");
            // Hide must run before the fields are nulled, because once debugLayout is null it
            // skips everything, including removing the layer from the window.
            Hide();

            textBox?.Dispose();
            DisposeHelper.DisposeLayout(ref debugLayout);
            debugLayer?.Dispose();

            debugLayer = null;
            debugLayout = null;
            textBox = null;
        }

        public bool IsVisible()
        {
            if (debugLayout == null)
            {
                return false;
            }

            return debugLayout.Visibility;
        }

        public void Show()
        {
            if (debugLayout == null)
            {
                return;
            }

            FSLogger.Error("ShowDebugLayout.");
            debugLayout.Show();
            global::Tizen.NUI.Window.Instance.AddLayer(debugLayer);
        }

        public void Hide()
        {
            if (debugLayout == null)
            {
                FSLogger.Error("debugLayout is null. skip hide");
                return;
            }

            FSLogger.Error("HideDebugLayout.");
            debugLayout.Hide();
            // Clearing the text means a later Show does not bring back a stale message.
            UpdateDebugMessage("");
            global::Tizen.NUI.Window.Instance.RemoveLayer(debugLayer);
        }
    }
}
