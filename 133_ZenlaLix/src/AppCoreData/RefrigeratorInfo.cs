/*
 * Holds a refrigerator's door-open stamp, inner-view support flag and image list for one device;
 * Device exposes the flag as InnerViewSupport.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZenlaLix.Common;

namespace ZenlaLix.AppCoreData
{
    public class RefrigeratorInfo : ICloneable
    {
        public string DeviceId { get; set; }

        public string CurrentDoorOpenDate { get; set; }

        public bool InnerViewSupport { get; set; }

        public List<string> InnerViewImages { get; set; } = new List<string>();

        public object Clone()
        {
            // The image list goes through the Clone extension, while the strings and the flag are
            // assigned directly.
            RefrigeratorInfo refrigeratorInfo = new RefrigeratorInfo
            {
                DeviceId = this.DeviceId,
                InnerViewImages = this.InnerViewImages?.Clone(),
                CurrentDoorOpenDate = this.CurrentDoorOpenDate,
                InnerViewSupport = this.InnerViewSupport
            };
            return refrigeratorInfo;
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder("{DeviceId:" + this.DeviceId + ", InnerViewImages:[");
            if (!this.InnerViewImages.IsNullOrEmpty())
            {
                // Lists entries separated by ", " and trims the last separator, so images a and b
                // print as "InnerViewImages:[a, b]"; the other fields follow the closing bracket.
                this.InnerViewImages.ForEach(url => builder.Append(url).Append(", "));
                builder.Remove(builder.Length - 2, 2);
            }
            return builder.Append($"], CurrentDoorOpenDate:{this.CurrentDoorOpenDate}, InnerViewSupport:{this.InnerViewSupport}}}").ToString();
        }
    }
}
