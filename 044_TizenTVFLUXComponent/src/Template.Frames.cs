using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>The areas of a template by kind (their names: TOP, NECK, BODY, BUTTONS).</summary>
    public enum FrameTypes
    {
        TOP,
        NECK,
        BODY,
        BUTTONS,
    }

    public partial class Template
    {
        public Layout GetAreaLayout(FrameTypes frame) => GetAreaLayout(frame.ToString());

        public void AddItem(FrameTypes frame, View item) => AddItem(frame.ToString(), item);

        /// <summary>Shows the template (its root layout).</summary>
        public void Show() => rootLayout?.Show();

        /// <summary>Hides the template (its root layout).</summary>
        public void Hide() => rootLayout?.Hide();

        /// <summary>Lays the template's areas out again.</summary>
        public void UpdateLayout() => Update();
    }
}
