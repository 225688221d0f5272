using System.Collections.Generic;
using Tizen.Applications;
using Tizen.NUI;

namespace Tizen.TV.Service.Wizard
{
    /// <summary>
    /// 각 Page의 실제 부모 클래스이며, Page를 관리하는 단위이다.
    /// </summary>
    public abstract class WizardActivity
    {
        /// <summary>
        /// Identifies this activity and is set once in the constructor.
        /// </summary>
        public string ActivityId { get; private set; }
        public Dictionary<string, IWizardProdPage> ProdPageList { get; protected set; } = new Dictionary<string, IWizardProdPage>();
        public Dictionary<string, IWizardMobilePage> MobilePageList { get; protected set; } = new Dictionary<string, IWizardMobilePage>();

        protected WizardActivity(string activityId)
        {
            this.ActivityId = activityId;
        }

        // called by app-level

        public virtual void OnCreate(Layer contentlayer)
        {

        }

        /// <summary>
        /// Wizard 종료 시 호출되며, app 전체에 영향을 끼치는 등의 로직은 구현하지 않는다.
        /// </summary>
        public virtual void OnDestory()
        {
            // Only the page maps are cleared here. Subclasses that override this should call the
            // base method to keep that cleanup.
            ProdPageList.Clear();
            MobilePageList.Clear();
        }

        public virtual void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
        }

        public virtual void OnPause()
        {
        }

        public virtual void OnResume()
        {
        }

        /// <summary>
        /// activity에서 처리한 로직에 대한 응답 유무를 bool변수로 리턴한다.
        /// <para>return true: activity에서 처리됨</para>
        /// <para>return false: activity에서 처리하지 않음</para>
        /// </summary>
        /// <param name="from">메시지 전송을 요청한 대상 주체</param>
        /// <param name="message">activity에 전송할 메시지</param>
        /// <param name="reply">activity에서 처리한 결과 메시지</param>
        public virtual bool OnMessageReceived(string from, string message, ref string reply)
        {
            // The default handles no message: it returns false and leaves the reply unchanged.
            return false;
        }
    }
}
