using Com.Quavilor.TV.AmbientFTE.Common;
using Com.Quavilor.TV.AmbientFTE.Control;
using Tizen.NUI;
using Tizen.NUI.Binding;
using Log = Tizen.Log;

namespace Com.Quavilor.TV.AmbientFTE.UIView.Pages
{
    /// <summary>
    /// 이미지 종류
    /// </summary>
    public enum ImageType
    {
        /// <summary>
        /// 배경화면 이미지
        /// </summary>
        Background,
        /// <summary>
        /// 리모콘 이미지
        /// </summary>
        RemoteControl
    }
}
