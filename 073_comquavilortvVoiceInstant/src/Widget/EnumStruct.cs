namespace com.quavilor.tv.VoiceInstant.Widget
{
    /// <summary>
    /// NONE is -1 so the real events start at zero.
    /// </summary>
    public enum ELoadTimerEventID
    {
        NONE = -1,
        FETCH_BIXBY_TERMS_SUCCESS,          // 바이스터미즈 패치 성공
        FETCH_BIXBY_TERMS_FAIL,             // 바이스터미즈 패치 실패
        FETCH_BIXBY_TIME_OUT
    }

	/// <summary>
	/// NONE is -1, leaving zero for the fullscreen item.
	/// </summary>
	public enum ETermsItemType
	{
		NONE = -1,
		FULLSCREEN_ITEM = 0,
		POPUP_ITEM,
		// The setup pages' items (TermsItemWidget's name for them).
		SETUP_ITEM = FULLSCREEN_ITEM
	}
}
