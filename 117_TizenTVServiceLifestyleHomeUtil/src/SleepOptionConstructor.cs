/*
 * Describes sleep options as plain data. A titled list holds items, and each item carries its
 * option and item type, title, state index, description and choices. A static dictionary gives
 * display names for three item types.
 */
using System.Collections.Generic;

namespace Tizen.TV.Service.LifestyleHome.Util
{
    public class SleepOptionCommonDic
    {
        /// <summary>
        /// Only three ItemType values have entries, and the indexer throws KeyNotFoundException for
        /// any other.
        /// </summary>
        public static readonly Dictionary<ItemType, string> TypeDictionary = new Dictionary<ItemType, string>
        {
            {ItemType.SleepAfter, "Sleep After"},
            {ItemType.MotionDetector, "Motion Detector"},
            {ItemType.NightMode, "Night Mode"},
        };
    }

    public class SleepOptionList
    {
        public string Title;
        public List<SleepOptionItem> SleepOptions;

        public SleepOptionList(string title, List<SleepOptionItem> sleepOptions)
        {
            this.Title = title;
            // The list is stored by reference, so later changes to the caller's list show up here.
            this.SleepOptions = sleepOptions;
        }
    }

    public class SleepOptionItem
    {
        public OptionType optionType;
        public ItemType itemtype;
        public string Title;
        public int StateIndex;
        public string Description;
        public List<string> OptionList;

        public SleepOptionItem(OptionType option, ItemType item, string title, int stateIndex, string description, List<string> optionList)
        {
            this.optionType = option;
            this.itemtype = item;
            this.Title = title;
            this.StateIndex = stateIndex;
            this.Description = description;
            this.OptionList = optionList;
        }
    }
}
