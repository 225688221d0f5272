using System;
using System.Collections.Generic;

/* namespace start */
namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    /* class start */
    class QuickSettingEventArgs : EventArgs
    {
        /// <summary>
        /// Carries the current value of a changed quick setting.
        /// </summary>
        public ValueInfo valueInfo;
        /// <summary>
        /// Carries the list of values that go with the change.
        /// </summary>
        public List<object> valueList;

        internal struct ValueInfo
        {
            public object currentValue;
        }
    } /* class end */

} /* namespace end */
