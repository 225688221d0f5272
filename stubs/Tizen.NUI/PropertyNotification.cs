// Stand-in for the toolkit's property notifications (Tizen.NUI.PropertyNotification,
// PropertyCondition, View.AddPropertyNotification): a view's watch on one of its properties. The
// watch is kept (property name, condition); the toolkit would raise Notified as the property
// changes by the condition's step while rendering, which does not run here, so it is not raised.
using System;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI
{
    public class PropertyCondition
    {
        public float StepAmount { get; private set; }

        public static PropertyCondition Step(float stepAmount) => new PropertyCondition { StepAmount = stepAmount };
    }

    public class PropertyNotification
    {
        public PropertyNotification(View target, string property, PropertyCondition condition)
        {
            Target = target;
            Property = property;
            Condition = condition;
        }

        public View Target { get; }

        public string Property { get; }

        public PropertyCondition Condition { get; }

        public class NotifyEventArgs : EventArgs
        {
            public PropertyNotification PropertyNotification { get; set; }
        }

        public event EventHandler<NotifyEventArgs> Notified;
    }
}
