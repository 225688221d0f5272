/*
 * Gathers the localized descriptions and option labels used by the sleep option screens. Each
 * property fetches its text through ResourceHelper again on every read. Each list property returns
 * a new list, so a caller that changes one list does not affect the next read. List order is the
 * index order that the matching OptionValue methods and tile builders use.
 */
using System.Collections.Generic;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    public class SleepOptionCommon
    {
        public static string SleepAfterDesSupportMotionDetector { get { return ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.SleepAfterDesSupportMotionDetector); } }
        public static string SleepAfterDesNotSupportMotionDetector { get { return ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.SleepAfterDesNotSupportMotionDetector); } }
        public static string MotionDetectorDes { get { return ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.MotionDetectorDes); } }
        public static string NightModeDes { get { return ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.NightModeDes); } }

        /// <summary>
        /// Seven labels in the order off; 5, 15 and 30 minutes; then one, two and four hours. This
        /// matches ResourceSettingSleepAfter.OptionValue indexes 0 to 6.
        /// </summary>
        public static List<string> SleepAfterOptionListSupportMotionDetector
        {
            get
            {
                return new List<string>
                {
                        ResourceHelper.GetText(ResourceHelper.TextType.Off),
                        ResourceHelper.GetText(ResourceHelper.TextType.After5Mins),
                        ResourceHelper.GetText(ResourceHelper.TextType.After15Mins),
                        ResourceHelper.GetText(ResourceHelper.TextType.After30Mins),
                        ResourceHelper.GetText(ResourceHelper.TextType.OneHour),
                        ResourceHelper.GetText(ResourceHelper.TextType.TwoHours),
                        ResourceHelper.GetText(ResourceHelper.TextType.FourHours)
                };
            }
        }

        /// <summary>
        /// Five labels, off and then one to four hours, in the same order as
        /// ResourceSettingOffTimerFrame codes 0 to 4.
        /// </summary>
        public static List<string> SleepAfterOptionListNotSupportMotionDetector
        {
            get
            {
                return new List<string>
                {
                        ResourceHelper.GetText(ResourceHelper.TextType.Off),
                        ResourceHelper.GetText(ResourceHelper.TextType.After1Hour),
                        ResourceHelper.GetText(ResourceHelper.TextType.After2Hours),
                        ResourceHelper.GetText(ResourceHelper.TextType.After3Hours),
                        ResourceHelper.GetText(ResourceHelper.TextType.After4Hours),
                    };
            }
        }

        /// <summary>
        /// Low, Medium and High at indexes 0 to 2, as ResourceMotionDetector.OptionValue expects.
        /// </summary>
        public static List<string> MotionDetectorOptionList
        {
            get
            {
                return new List<string>
                {
                        ResourceHelper.GetText(ResourceHelper.TextType.Low),
                        ResourceHelper.GetText(ResourceHelper.TextType.Medium),
                        ResourceHelper.GetText(ResourceHelper.TextType.High)
                };
            }
        }
    }
}
