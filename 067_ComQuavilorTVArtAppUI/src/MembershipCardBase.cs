using System;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.NUI;
using Tizen.TV.FLUX;

namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// Membership Card View
    /// </summary>
    public abstract class MembershipCardBase : Tizen.TV.FLUX.Component.Card
    {
        /// <summary>
        /// The backing delegate lets OnKey raise the event from inside this class.
        /// </summary>
        private EventHandler selectedHandler;

        /// <summary>
        /// Subscription 정보를 화면에 binding 한다.
        /// </summary>
        /// <param name="subscriptionInfo">Subscription Info</param>
        public abstract void BindData(SubscriptionInfo subscriptionInfo);

        /// <summary>
        /// 현재 화면 표시 정보 SA Voice Guide 용으로 String 을 반환한다.
        /// </summary>
        /// <returns>화면 표시 정보</returns>
        public abstract string GetVoiceGuideText();

        /// <summary>
        /// 카드 선택 이벤트
        /// </summary>
        public event EventHandler SelectedHandler
        {
            add
            {
                selectedHandler += value;
            }

            remove
            {
                selectedHandler -= value;
            }
        }

        /// <summary>
        /// MembershipCardBase class의 constructor
        /// </summary>
        /// <param name="preset">TemplateControl의 프리셋에 해당되는 이름</param>
        public MembershipCardBase(string preset) : base(preset)
        {
            // Every card is 69x59 units, the same size as the root column in
            // MembershipCardPresetBase.
            UnitSize = new UnitSize(69, 59);
            // Lets keys reach OnKey, where Enter raises the selection event.
            SendKeyInsteadExecute = true;
        }

        /// <summary>
        /// Only the Down state of Return raises the event and is consumed, so each press fires
        /// once; all other keys go to the base.
        /// </summary>
        public override bool OnKey(Key key)
        {
            if (key.State == Key.StateType.Down && key.KeyPressedName == "Return")
            {
                selectedHandler?.Invoke(this, EventArgs.Empty);
                return true;
            }

            return base.OnKey(key);
        }
    }
}
