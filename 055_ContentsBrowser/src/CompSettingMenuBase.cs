using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;

namespace ContentsBrowser
{
    /// <summary>
    /// 음성인식 커맨드ID가 추가된 메뉴
    /// </summary>
    public abstract class CompSettingMenuBase : CommonMenuItem
    {
        /// <summary>기본생성자</summary>
        protected CompSettingMenuBase() {}

        /// <summary>음성인식 커맨드ID 취득</summary>
        public virtual string VoiceMenuCommandSid() { return ""; }
    }
}
