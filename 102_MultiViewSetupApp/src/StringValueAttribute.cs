using System;

namespace MultiViewSetupApp
{
    /// <summary>The display name of an enum value (SourceType: "AV1", "HDMI1" ...).</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class StringValueAttribute : Attribute
    {
        public StringValueAttribute(string value)
        {
            Value = value;
        }

        public string Value { get; }
    }
}
