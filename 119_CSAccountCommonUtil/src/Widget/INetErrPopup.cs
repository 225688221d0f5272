namespace CSAccount.Common_Util.Widget 
{
    /// <summary>net error popup interface</summary>
    public interface INetErrPopup
    {
        // net error popup
        void ShowNetErrPopup(PopupAction  exitCB = null);
    } 
}
