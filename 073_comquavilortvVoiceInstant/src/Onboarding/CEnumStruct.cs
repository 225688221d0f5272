/*
 * Enums for onboarding page navigation: move directions, page IDs and page events.
 */
namespace com.quavilor.tv.VoiceInstant.Onboarding
{
    public enum EPAGE_MOVE_DIRECTION
    {
        /// <summary>
        /// Only the first value is set; the rest follow as 1 through 4, so PAGE_MOVE_NONE is 4.
        /// </summary>
        PAGE_MOVE_NEXT = 0,
        PAGE_MOVE_PREVIOUS,
        PAGE_MOVE_JUMP,
        PAGE_MOVE_START,
        PAGE_MOVE_NONE
    }

    public enum EPageMoveDirection
    {
        MOVE_FROM_NEXT_TO_CURRENT = 0,
        MOVE_FROM_CURRENT_TO_PREV,
        MOVE_FROM_PREV_TO_CURRENT,
        MOVE_FROM_CURRENT_TO_NEXT
    }

    public enum EPageID
    {
        /// <summary>
        /// NONE is -1 so INITIAL_SETUP_PAGE starts at 0 and the rest count up by one, making
        /// SETUP_LATER_PAGE equal 7.
        /// </summary>
        NONE = -1,
        INITIAL_SETUP_PAGE = 0,     // 빅스비 or 바스비(alexa) 설정
        WAKEUP_PAGE,
        COMPLETE_PAGE,
        TERMS_UPDATE_PAGE,          // 약관 재동의
        ALEXA_SIGNIN_PAGE,          // 알렉사 로그인
        ALEXA_SIGNIN_SUCCESS_PAGE,  // 알렉사 로그인 성공
        ALEXA_COMPLETE_PAGE,        // 알렉사 설정 완료
        SETUP_LATER_PAGE            // 나중에 빅스비 화면
    }

    public enum EPageEventID
    {
        NONE = 0,
        PAGE_CREATENEXT = 1,
        PAGE_MOVETONEXT = 2,
        PAGE_MOVETOPREV = 3,
    }
}
