using Color = Tizen.NUI.Color;
using Size = Tizen.NUI.Size;

using MSView.Models.MVLayout;
using MSView.Views.MVLayout;

namespace MSView.Views.AddView
{
    /// <summary>
    /// Each state is listed with how the add-view button and its circle shadow are drawn.
    /// </summary>
    enum AddViewStatus
    {
        Invalid = 0,
        Focused = 1,            // Add View : Focused, Circle : Shadow position( -20px )
        ShowUp = 2,             // Add View : UnFocused, Mouse is hovering on, Circle : Shadow position( -20px )
        UnFocused = 3,          // Add View : UnFocused, Circle : No Shadow position
        UnFocused_ToolTip = 4,  // Add View : UnFocused, Circle : No Shadow position + ToolTip message
        Hidden = 5,             // Add View : Hidden,
        // Further values MSView's files use, each its own.
        Focused_ForScreen3_LandscapePosition_RightTop,
    }

    /// <summary>
    /// Whether the screen view adds a screen or deletes one.
    /// </summary>
    enum AddDeleteScreenViewType
    {
        Add = 0,
        Delete = 1
    }
}
