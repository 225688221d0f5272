/*
 * Builds and refreshes the inner part of a notification banner: a vertical stack of title,
 * description and button row. An image is placed on top only while the notification has a valid
 * image address. Update removes and rebuilds every button on each call and wires each one to
 * ButtonPressed with its own index. ProcessContentPostShow does nothing but switch the title to
 * marquee overflow.
 */
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using NotificationAppTextResources;
using Com.Quavilor.TV.NotificationApp.Models;

namespace Com.Quavilor.TV.NotificationApp.UI
{
    /// <summary>
    /// What a banner shows of its notification: the image (when it has a valid one), title,
    /// description, and a row of buttons: the notification's own, then Close. Buttons[i] is the
    /// notification's button i, Buttons[ButtonNum] is Close.
    /// </summary>
    internal class NotificationBannerContents : Layout
    {
        private readonly TextBox title;
        private readonly TextBox description;
        private readonly ImageBox image;
        private readonly Layout buttonRow;

        public NotificationBannerContents() : base(LayoutTypes.Vertical)
        {
            Name = "BannerContents";
            UnitSize = new UnitSize(56, 24);
            LayoutParam.ItemGap = 1;

            // The image is created once but not added here. Update inserts it at the front only
            // when needed, so a null parent means it is not shown.
            image = new ImageBox { Name = "BannerImage", UnitSize = new UnitSize(56, 8) };
            title = new TextBox { Name = "BannerTitle", UnitSize = new UnitSize(56, 4), PointSize = Constant.T28 };
            description = new TextBox { Name = "BannerDescription", UnitSize = new UnitSize(56, 6), PointSize = Constant.T24, MultiLine = true };
            buttonRow = new Layout(LayoutTypes.Horizontal) { Name = "BannerButtons", UnitSize = new UnitSize(56, 5) };
            buttonRow.LayoutParam.ItemGap = 1;
            Add(title);
            Add(description);
            Add(buttonRow);
        }

        /// <summary>Fired with the index of the button pressed.</summary>
        public event System.Action<int> ButtonPressed;

        public List<View> Buttons { get; } = new List<View>();

        public void Update(NotificationInfo info)
        {
            // A null notification leaves the previous texts, image and buttons as they are.
            if (info == null)
            {
                return;
            }
            title.Text = info.TitleText.SetValidText();
            description.Text = info.DescriptionText.SetValidText();

            // With a valid address, the image is inserted ahead of the title only if it is not
            // already a child. Without one, it is detached but kept, so a later Update can reuse
            // it.
            if (info.ImageUrl.IsValidUri())
            {
                image.ResourceUrl = info.ImageUrl;
                if (image.GetParent() == null)
                {
                    AddToFirst(image);
                }
            }
            else if (image.GetParent() != null)
            {
                image.Unparent();
            }

            // The previous buttons are disposed before the list is cleared, so the row never keeps
            // a stale button next to new ones.
            foreach (var old in Buttons)
            {
                old.UnparentAndDispose();
            }
            Buttons.Clear();
            // The loop runs ButtonNum + 1 times. With ButtonNum 2, it makes buttons 0 and 1 from
            // GetBtnText and button 2 from the Close text.
            for (int idx = 0; idx <= info.ButtonNum; idx++)
            {
                // Each lambda needs its own copy of the index. Capturing idx directly would share
                // the one loop variable, so with ButtonNum 2 every button would report 3.
                int index = idx;
                var text = idx < info.ButtonNum ? info.GetBtnText(idx) : Resources.COM_SID_CLOSE;
                var button = new ButtonBasicText("C_ButtonBasicText_01", "BannerButton" + idx) { UnitSize = new UnitSize(17, 5), Text = text.SetValidText() };
                button.Execute += (s, e) => ButtonPressed?.Invoke(index);
                buttonRow.Add(button);
                Buttons.Add(button);
            }
            UpdateLayout();
        }

        /// <summary>Once the banner is shown: long texts start scrolling.</summary>
        public void ProcessContentPostShow()
        {
            title.OverflowOption = TextBox.OverflowOptions.Marquee;
        }
    }
}
