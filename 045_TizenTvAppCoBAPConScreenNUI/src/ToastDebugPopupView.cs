/*
 * Shows an on-screen debug log of toast messages below a fixed exception headline, on its own NUI
 * layer above the window. Each Show call builds the layer and two labels if they are missing. It
 * then adds the message to a rolling list of up to 30 entries, recolours the message label from
 * configuration, attaches and raises the layer, and starts a 15-second timer. When the timer
 * fires, or on Dispose, the labels and layer are removed and nulled, so the next Show rebuilds
 * them; the message history and its running index persist across popups.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.PConScreen.NUI
{
    internal class ToastDebugPopupView : IDisposable
    {
        /// <summary>
        /// Created lazily on first access to Instance; Dispose does not clear it.
        /// </summary>
        private static ToastDebugPopupView instance;
        public static ToastDebugPopupView Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ToastDebugPopupView();
                }
                return instance;
            }
        }

        /// <summary>
        /// Rolling history shown in the message label; index counts how many old entries have been
        /// dropped, so the numbering keeps rising.
        /// </summary>
        List<String> debugMsg = new List<String>();
        int index = 0;

        Tizen.NUI.Timer timer = null;
        Tizen.NUI.Layer layer = null;

        TextLabel headline = null;
        TextLabel message = null;

        private ToastDebugPopupView()
        {
            // 15000 ms interval before the tick closes the popup.
            timer = new Tizen.NUI.Timer(15000);
            timer.Tick += OnToastPopupTimerTick;
        }

        private bool OnToastPopupTimerTick(object o, Tizen.NUI.Timer.TickEventArgs args)
        {
            FSLogger.Debug("OnToastPopupTimerTick");
            DestoryPopup();

            // Returning false stops the timer, so it fires once per Start.
            return false;
        }

        public void Show(ToastPopup toastPopup)
        {
            CreatePopup();

            debugMsg.Add(toastPopup.Message());

            // Keeps at most 30 lines. For example, the 31st message drops the oldest and sets
            // index to 1, so the lines read [1] to [30].
            if (debugMsg.Count > 30)
            {
                index++;
                debugMsg.RemoveAt(0);
            }

            string msg = "";
            int i = 0;
            foreach (string str in debugMsg)
            {
                msg += ("[" + (i + index) + "] " + str + "\n");
                i++;
            }

            message.Text = msg;

            int server_env_info = 0;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.SERVER_ENVIRONMENT_INFOMATION, out server_env_info);
            // A value of 0 selects the red warning style; any other value gets the dark grey style
            // below.
            if (server_env_info == 0)
            {
                message.TextColor = new Color(0.067f, 0.067f, 0.067f, 1);
                message.BackgroundColor = new Color(1.0f, 0.0f, 0.0f, 0.75f);

                String message_owner_account;
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.MESSAGE_OWNER_ACCOUNT, out message_owner_account);

                // When the running package is not the configured owner account, the red style is
                // replaced by colours derived from the package name and owner email, so that
                // combination gets its own background.
                if (FSLogger.PackageName() != message_owner_account)
                {
                    string str = FSLogger.PackageName() + FSLogger.OwnerEmail();

                    // Sums, over the characters, (code*31) XOR distance-from-end, since * binds
                    // tighter than ^. For "AB": 65*31=2015 XOR 1 = 2014, and 66*31=2046 XOR 0 =
                    // 2046, for a total of 4060 = 0xFDC.
                    long color = 0;
                    for (int i2 = 0; i2 < str.Length; ++i2)
                        color += (long)str[i2] * 31 ^ (str.Length - i2 - 1);

            		// The low three bytes become RGB in [0,1): 0xFDC gives r=0, g=15/256≈0.06 and
            		// b=220/256≈0.86. The text uses the complement of each channel for contrast.
            		float r = (((color & 0xFF0000) >> 16) / 256.0f);
            		float g = (((color & 0x00FF00) >> 8) / 256.0f);
            		float b = ((color & 0x0000FF) / 256.0f);

                    message.TextColor = new Color(1.0f-r, 1.0f-g, 1.0f-b, 1);
                    message.BackgroundColor = new Color(r, g, b, 0.75f);
                }
            }
            else
            {
                message.TextColor = new Color(1.0f, 1.0f, 1.0f, 1);
                message.BackgroundColor = new Color(0.063f, 0.063f, 0.063f, 0.9f);
            }

            FSLogger.Debug("1");
            // The layer is attached and raised on every Show, so the popup sits above the other
            // layers.
            Window.Instance.AddLayer(layer);
            FSLogger.Debug("2");
            layer.RaiseToTop();

            FSLogger.Debug("3");
            timer.Start();
            FSLogger.Debug("4");
        }

        public void Dispose()
        {
            FSLogger.Debug("Dispose");
            // The timer is torn down after the views; after Dispose the timer field is null.
            DestoryPopup();
            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= OnToastPopupTimerTick;
                timer.Dispose();
                timer = null;
            }
        }

        private void CreatePopup()

        {
            // Each element is created only when missing, so repeated Show calls reuse the visible
            // popup and only the message text and colours change.
            if (layer == null)
            {
                layer = new Tizen.NUI.Layer();
            }

            if(headline == null)
            {
                headline = new TextLabel();

                headline.PositionUsesPivotPoint = true;
                headline.ParentOrigin = ParentOrigin.TopLeft;
                headline.PivotPoint = PivotPoint.TopLeft;
                headline.Position = new Position(160, 150, 0);
                headline.Size2D = new Size2D(1600, 60);

                headline.FontFamily = "QuavilorOneUI_400";
                headline.MultiLine = true;
                headline.PointSize = 16.0f;
                headline.VerticalAlignment = VerticalAlignment.Top;
                headline.HorizontalAlignment = HorizontalAlignment.Begin;

                layer.Add(headline);

                headline.TextColor = new Color(0.067f, 0.067f, 0.067f, 1);
                headline.BackgroundColor = new Color(1.0f, 0.75f, 0.0f, 0.75f);
                // The headline text is set once at creation and names the package and the owner
                // email to share exception files with.
                headline.Text = "DOTNET_EXCEPTION (PackageName:" + FSLogger.PackageName() + ")\n";
                headline.Text += "Please share '/opt/media/USBDriveA1/Exception*' or '/home/share/owner/def/Exception*' files with " + FSLogger.OwnerEmail();
            }

            if (message == null)
            {
                message = new TextLabel();

                message.PositionUsesPivotPoint = true;
                message.ParentOrigin = ParentOrigin.TopLeft;
                message.PivotPoint = PivotPoint.TopLeft;
                message.Position = new Position(160, 210, 0);
                message.Size2D = new Size2D(1600, 660);

                message.FontFamily = "QuavilorOneUI_400";
                message.MultiLine = true;
                message.PointSize = 16.0f;
                message.VerticalAlignment = VerticalAlignment.Top;
                message.HorizontalAlignment = HorizontalAlignment.Begin;

                layer.Add(message);
            }
        }

        private void DestoryPopup()
        {
            // Children are removed from the layer before disposal, and the layer is removed from
            // the window last. All three fields are nulled so CreatePopup rebuilds them.
            if (headline != null)
            {
                layer?.Remove(headline);
                headline.Dispose();
                headline = null;
            }

            if (message != null)
            {
                layer?.Remove(message);
                message.Dispose();
                message = null;
            }

            if (layer != null)
            {
                Window.Instance.RemoveLayer(layer);
                layer.Dispose();
                layer = null;
            }
        }
    }
}
