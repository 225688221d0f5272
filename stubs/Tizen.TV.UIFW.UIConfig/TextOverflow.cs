// Stand-in for the TV UI configuration's text overflow options (Tizen.TV.UIFW.UIConfig.TextOverflow):
// the values a FLUX TextBox takes as its OverflowOption (the same numbers as FLUX's
// TextBox.OverflowOptions: 1 ellipsis, 3 wrap then ellipsis).
namespace Tizen.TV.UIFW.UIConfig
{
    public static class TextOverflow
    {
        /// <summary>One line, cut with an ellipsis at its end.</summary>
        public const int EndEllipsis = 1;

        /// <summary>The name the remote guide (160) gives EndEllipsis.</summary>
        public const int Ellipsis = EndEllipsis;

        /// <summary>Wrapped over the lines the box has, the last cut with an ellipsis.</summary>
        public const int SpecialEllipsis = 3;

        /// <summary>No overflow handling: the text is clipped (the art app's name, 067).</summary>
        public const int NONE = 0;
    }
}
