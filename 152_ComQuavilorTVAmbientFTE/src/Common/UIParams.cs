namespace Com.Quavilor.TV.AmbientFTE.Common
{
    /// <summary>
    /// FTE에서 사용되는 UI Parameter 값 리스트
    /// </summary>
    public static class UIParams
    {
        /// <summary>
        /// 1_1 레이아웃 높이
        /// </summary>
        public const int LAYOUT_1_1_HEIGHT = 13;
        /// <summary>
        /// 1_2 레이아웃 가로 패딩
        /// </summary>
        public const int LAYOUT_1_2_PADDING_LEFT_RIGHT = 7;
        /// <summary>
        /// 1_2 레이아웃 상단 패딩
        /// </summary>
        public const int LAYOUT_1_2_PADDING_TOP = 15;
        /// <summary>
        /// 1_2 레이아웃 아이템 간격
        /// </summary>
        public const int LAYOUT_1_2_ITEM_GAP = 0;
        /// <summary>
        /// 1_2_1 레이아웃 가로
        /// </summary>
        public const int LAYOUT_1_2_1_WIDTH = 75;
        /// <summary>
        /// 1_2_1 레이아웃 가로
        /// </summary>
        public const int LAYOUT_1_2_1_WIDTH_MAX = 115;
        /// <summary>
        /// 1_2_1 레이아웃 세로
        /// </summary>
        public const int LAYOUT_1_2_1_HEIGHT_MIN = 64;
        /// <summary>
        /// 1_2_1 레이아웃 세로
        /// </summary>
        public const int LAYOUT_1_2_1_HEIGHT = 107;
        /// <summary>
        /// 1_2_1 레이아웃 상단 패딩값
        /// </summary>
        public const int LAYOUT_1_2_1_PADDING_TOP = 6;
        /// <summary>
        /// 1_2_1 레이아웃 좌측 패딩값
        /// </summary>
        public const int LAYOUT_1_2_1_PADDING_LEFT = 3;
        /// <summary>
        /// 1_2_1 레이아웃 우측 패딩값
        /// </summary>
        public const int LAYOUT_1_2_1_PADDING_RIGHT = 2;
        /// <summary>
        /// 1_2_1 레이아웃 아이템 간격
        /// </summary>
        public const int LAYOUT_1_2_1_ITEM_GAP = 4;
        /// <summary>
        /// 1_2_2 레이아웃 가로
        /// </summary>
        public const int LAYOUT_1_2_2_WIDTH = 130;
        /// <summary>
        /// 1_2_2 레이아웃 가로
        /// </summary>
        public const int LAYOUT_1_2_2_WIDTH_MIN = 121;
        /// <summary>
        /// 1_2_2 레이아웃 세로
        /// </summary>
        public const int LAYOUT_1_2_2_HEIGHT = 107;
        /// <summary>
        /// 1_2_2 레이아웃 세로
        /// </summary>
        public const int LAYOUT_1_2_2_HEIGHT_MAX = 148;
        /// <summary>
        /// 1_2_2 레이아웃 아이템 간격
        /// </summary>
        public const int LAYOUT_1_2_2_ITEM_GAP = 0;
        /// <summary>
        /// 1_2_2 레이아웃 상단 패딩
        /// </summary>
        public const int LAYOUT_1_2_2_PADDING_TOP = 8;
        /// <summary>
        /// 1_2_2 레이아웃 가로 패딩
        /// </summary>
        public const int LAYOUT_1_2_2_PADDING_LEFT_RIGHT = 3;
        /// <summary>
        /// 1_2_1_1 레이아웃 가로
        /// </summary>
        public const int LAYOUT_1_2_1_1_WIDTH = 70;
        /// <summary>
        /// 1_2_1_1 레이아웃 가로
        /// </summary>
        public const int LAYOUT_1_2_1_1_WIDTH_MAX = 109;
        /// <summary>
        /// 1_2_1_1 레이아웃 세로
        /// </summary>
        public const int LAYOUT_1_2_1_1_HEIGHT = 36;
        /// <summary>
        /// 1_2_1_2 레이아웃 가로
        /// </summary>
        public const int LAYOUT_1_2_1_2_WIDTH = 70;
        /// <summary>
        /// 1_2_1_2 레이아웃 가로
        /// </summary>
        public const int LAYOUT_1_2_1_2_WIDTH_MAX = 109;
        /// <summary>
        /// 1_2_1_2 레이아웃 세로
        /// </summary>
        public const int LAYOUT_1_2_1_2_HEIGHT = 48;
        /// <summary>
        /// Img 1_2_1_1_1 레이아웃 가로
        /// </summary>
        public const int LAYOUT_IMGS_WIDTH = 124;
        /// <summary>
        /// Img 1_2_1_1_1 레이아웃 가로
        /// </summary>
        public const int LAYOUT_IMGS_WIDTH_MIN = 115;
        /// <summary>
        /// Img 1_2_1_1_1 레이아웃 세로
        /// </summary>
        public const int LAYOUT_IMGS_HEIGHT = 70;
        /// <summary>
        /// Prog 1_2_1_1_2 레이아웃 가로
        /// </summary>
        public const int LAYOUT_PROGRESS_WIDTH = 124;
        /// <summary>
        /// Prog 1_2_1_1_2 레이아웃 가로
        /// </summary>
        public const int LAYOUT_PROGRESS_WIDTH_MIN = 115;
        /// <summary>
        /// Prog 1_2_1_1_2 레이아웃 세로
        /// </summary>
        public const int LAYOUT_PROGRESS_HEIGHT = 1;
        /// <summary>
        /// 가로 화면의 윈도우 가로
        /// </summary>
        public const int LANDSCAPE_WINDOW_WIDTH = 240;
        /// <summary>
        /// 세로 화면의 윈도우 가로
        /// </summary>
        public const int PORTRAIT_WINDOW_WIDTH = 135;

        /// <summary>
        /// 타이틀 레이아웃 세로
        /// </summary>
        public const int TITLE_HEIGHT = 36;
        /// <summary>
        /// 설명 레이아웃 세로
        /// </summary>
        public const int DESCRIPTION_HEIGHT = 48;
        /// <summary>
        /// Ending 화면의 Layout 갭
        /// </summary>
        public const int ENDING_LAYOUT_ITEM_GAP = 0;
        /// <summary>
        /// Ending 화면의 Layout 상단 패딩
        /// </summary>
        public const int ENDING_LAYOUT_PADDING_TOP = 28;
        /// <summary>
        /// Ending 화면의 Layout 가로 패딩
        /// </summary>
        public const int ENDING_LAYOUT_PADDING_LEFT_RIGHT = 7;

        /// <summary>
        /// 1_3_1 Layout Width
        /// </summary>
        public const int LAYOUT_1_3_1_WIDTH = 205;
        /// <summary>
        /// 1_3_1 Layout Height
        /// </summary>
        public const int LAYOUT_1_3_1_HEIGHT = 32;
        /// <summary>
        /// 1_3_1 Layout Width Min
        /// </summary>
        public const int LAYOUT_1_3_1_WIDTH_MIN = 115;
        /// <summary>
        /// 1_3_1 Layout Height Max
        /// </summary>
        public const int LAYOUT_1_3_1_HEIGHT_MAX = 48;
        /// <summary>
        /// 1_3_1 Layout Widget Gap
        /// </summary>
        public const int LAYOUT_1_3_1_ITEM_GAP = 0;
        /// <summary>
        /// 1_3_1 Layout Padding Top
        /// </summary>
        public const int LAYOUT_1_3_1_PADDING_TOP = 6;
        /// <summary>
        /// 1_3_1 Layout Padding Left Right
        /// </summary>
        public const int LAYOUT_1_3_1_PADDING_LEFT_RIGHT = 3;
        /// <summary>
        /// 1_3_2 Layout Width
        /// </summary>
        public const int LAYOUT_1_3_2_WIDTH = 205;
        /// <summary>
        /// 1_3_2 Layout Height
        /// </summary>
        public const int LAYOUT_1_3_2_HEIGHT = 58;
        /// <summary>
        /// 1_3_2 Layout Width Min
        /// </summary>
        public const int LAYOUT_1_3_2_WIDTH_MIN = 115;
        /// <summary>
        /// 1_3_2 Layout Height Max
        /// </summary>
        public const int LAYOUT_1_3_2_HEIGHT_MAX = 147;
        /// <summary>
        /// 1_3_2 Layout Widget Gap
        /// </summary>
        public const int LAYOUT_1_3_2_ITEM_GAP = 5;
        /// <summary>
        /// 1_3_2 Layout Padding Left Right
        /// </summary>
        public const int LAYOUT_1_3_2_PADDING_LEFT_RIGHT = 3;
        /// <summary>
        /// Mix 화면의 레이아웃 가로
        /// </summary>
        public const int MIX_LAYOUT_WIDTH = 46;
        /// <summary>
        /// Mix 화면의 레이아웃 세로
        /// </summary>
        public const int MIX_LAYOUT_HEIGHT = 58;
        /// <summary>
        /// Mix 화면의 레이아웃 아이템 간격
        /// </summary>
        public const int MIX_LAYOUT_ITEM_GAP = 2;
        /// <summary>
        /// 1_3_3 Layout Height
        /// </summary>
        public const int LAYOUT_1_3_3_HEIGHT = 17;

        /// <summary>
        /// Ending 화면의 그림 Width
        /// </summary>
        public const int ENDING_PICTURE_WIDTH = 32;
        /// <summary>
        /// Ending 화면의 그림 Height
        /// </summary>
        public const int ENDING_PICTURE_HEIGHT = 28;
        /// <summary>
        /// Ending 화면의 그림 Padding
        /// </summary>
        public const int ENDING_PICTURE_PADDING_LEFT_RIGHT = 7;
        /// <summary>
        /// Step Indicator 레이아웃 높이
        /// </summary>
        public const int STEP_INDICATOR_HEIGHT = 13;
        /// <summary>
        /// 템플릿 페이지의 레이아웃 아이템 간격
        /// </summary>
        public const int WIDGET_PAGE_LAYOUT_ITEM_GAP = 0;
        /// <summary>
        /// Ambient Logo Width
        /// </summary>
        public const int AMBIENT_LOGO_WIDTH = 34;
        /// <summary>
        /// Ambient Logo Height
        /// </summary>
        public const int AMBIENT_LOGO_HEIGHT = 5;
    }
}
