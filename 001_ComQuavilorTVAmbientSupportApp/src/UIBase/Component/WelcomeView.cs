/*
 * Plays a curtain-closing welcome effect and reports its end to another application over a message
 * port. Create builds a transparent full-window container with two black half-height panels parked
 * just outside the top and bottom edges, and opens a local port named "AmbientSupportMessage".
 * Show reveals the container and slides both panels in until they meet at the centre. When the
 * animation finishes, a bundle with "Status" set to "AnimFinished" goes to the ambient app's port
 * of the same name. Destroy stops the animation, closes the port and releases the child views
 * before their parent.
 */
using Com.Quavilor.TV.AmbientSupportApp.Component;
using Com.Quavilor.TV.AmbientSupportApp.UIBase.Component;
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.Applications.Messages;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using static Tizen.NUI.Animation;

namespace Com.Quavilor.TV.AmbientSupportApp.UIBase.Component
{
    class WelcomeView : ViewBase
    {
        View mainView = null;
        View upView = null;
        View downView = null;
        Animation animation = null;
        /// <summary>
        /// A cubic Bezier easing with control points (0.3, 0) and (0.3, 1): motion starts slow,
        /// speeds up in the middle and ends slow.
        /// </summary>
        static readonly AlphaFunction sinInOut70 = new AlphaFunction(new Vector2(0.3f, 0.0f), new Vector2(0.3f, 1.0f));
        /// <summary>
        /// Computed once when the object is built, with integer division: a 1080-pixel window gives
        /// 540, and so does a 1081-pixel one.
        /// </summary>
        int halfWindowHeight = (Window.Instance.Size.Height / 2);
        private MessagePort msgPort = null;
        const string portName = "AmbientSupportMessage";
        const string AmbientAppId = "org.tizen.ambientapp";

        public WelcomeView() : base(EViewID.WELCOME_VIEW)
        {
        }

        public override void Create()
        {
            base.Create();
            SerialLog.E("WelcomeView Create");

            Window.Instance.BackgroundColor = Color.Transparent;

            mainView = new View();
            mainView.Size2D = new Size2D(Window.Instance.Size.Width, Window.Instance.Size.Height);
            mainView.Position2D = new Position2D(0, 0);
            mainView.ParentOrigin = ParentOrigin.TopLeft;
            mainView.PivotPoint = PivotPoint.TopLeft;
            mainView.PositionUsesPivotPoint = true;
            mainView.BackgroundColor = Color.Transparent;
            mainView.Hide();
            Window.Instance.GetDefaultLayer().Add(mainView);

            upView = new View();
            upView.Size2D = new Size2D(Window.Instance.Size.Width, halfWindowHeight);
            // With a top-centre anchor and pivot, Y = -540 on a 1080 window places the panel
            // entirely above the top edge.
            upView.Position2D = new Position2D(0, halfWindowHeight * (-1));
            upView.ParentOrigin = ParentOrigin.TopCenter;
            upView.PivotPoint = PivotPoint.TopCenter;
            upView.PositionUsesPivotPoint = true;
            upView.BackgroundColor = Color.Black;
            mainView.Add(upView);

            downView = new View();
            downView.Size2D = new Size2D(Window.Instance.Size.Width, halfWindowHeight);
            // Anchored at bottom centre, Y = +540 pushes the panel entirely below the bottom edge,
            // mirroring upView.
            downView.Position2D = new Position2D(0, halfWindowHeight);
            downView.ParentOrigin = ParentOrigin.BottomCenter;
            downView.PivotPoint = PivotPoint.BottomCenter;
            downView.PositionUsesPivotPoint = true;
            downView.BackgroundColor = Color.Black;
            mainView.Add(downView);

            // InitMessageHandling catches and logs port setup failures, so Create still completes,
            // with msgPort left null.
            InitMessageHandling();
        }

        public override void Show(string mode = "")
        {
            base.Show(mode);
            SerialLog.E("WelcomeView Show");

            mainView.Show();
            // The animation targets upView and downView, so Show only works after Create.
            StartWelcomeAnimation();
        }

        public override void Hide()
        {
            base.Hide();
            SerialLog.E("WelcomeView Hide");

            mainView.Hide();
        }

        public override void Destroy()
        {
            base.Destroy();
            SerialLog.E("WelcomeView Destroy");

            // animation is null once it has finished, so this block runs only when Destroy
            // interrupts a running animation.
            if (animation != null)
            {
                animation.Finished -= OnWelcomeAnimationFinished;
                animation.Stop();
                animation.Clear();
                animation = null;
            }

            FiniMessageHandling();

            // Children are detached from mainView before mainView is removed from the layer and
            // disposed.
            if (upView != null)
            {
                mainView.Remove(upView);
                upView.Dispose();
                upView = null;
            }

            if (downView != null)
            {
                mainView.Remove(downView);
                downView.Dispose();
                downView = null;
            }

            if (mainView != null)
            {
                Window.Instance.GetDefaultLayer().Remove(mainView);
                mainView.Dispose();
                mainView = null;
            }
        }

        private void StartWelcomeAnimation()
        {
            // Runs for 1200 ms. Both PositionY targets are 0, which puts each anchored panel flush
            // with its own edge, so the two halves meet at the window's middle.
            animation = new Animation(1200);
            animation.Clear();
            animation.DefaultAlphaFunction = sinInOut70;
            animation.AnimateTo(upView, "PositionY", 0);
            animation.AnimateTo(downView, "PositionY", 0);
            animation.Finished += OnWelcomeAnimationFinished;
            animation.Play();
        }

        private void OnWelcomeAnimationFinished(object sender, EventArgs e)
        {
            // Drops the finished animation so that Destroy later finds null and skips its own
            // cleanup.
            animation.Clear();
            animation.Finished -= OnWelcomeAnimationFinished;
            animation = null;

            SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_WELCOME_ANIM_FINISHED);
            return;
        }

        private void InitMessageHandling()
        {
            try
            {
                SerialLog.E("Message PortName : " + portName);

                // Creates and listens on a local port with the same name the ambient app's port
                // uses; only InvalidOperationException is caught.
                msgPort = new MessagePort(portName, false);
                msgPort.MessageReceived += OnMessage;
    			msgPort.Listen();
            }
            catch (InvalidOperationException ex)
            {
                SerialLog.E(" error : " + ex.ToString());
            }
        }

        private void FiniMessageHandling()
        {
            SerialLog.E("WelcomeView FiniMessageHandling");


            msgPort.StopListening();
            msgPort.Dispose();
            msgPort = null;
        }

        private void OnMessage(object sender, MessageReceivedEventArgs e)
        {

        }

        private void SendMessageToAmbientApp(EMessageToAmbientApp messageType)
        {
            using (var sendData = new Bundle())
            {
                switch (messageType)
                {
                    case EMessageToAmbientApp.E_MESSAGE_WELCOME_ANIM_FINISHED:
                        sendData.AddItem("Status", "AnimFinished");
                        break;
                    default:
                        break;
                }

                SerialLog.E("################## portName :  [AmbientSupportMessage] Message Type : " + messageType.ToString());

                try
                {
                    // Sends to the port named portName in the application AmbientAppId. Only the
                    // two caught exception types are logged; any other propagates out of the
                    // animation's Finished handler.
                    msgPort.Send(sendData, AmbientAppId, portName);
                }
                catch (InvalidOperationException ex)
                {
                    SerialLog.E("error : " + ex.ToString());
                }
                catch (ArgumentOutOfRangeException ex)
                {
                    SerialLog.E("error : " + ex.ToString());
                }
            }
        }
    }
}
