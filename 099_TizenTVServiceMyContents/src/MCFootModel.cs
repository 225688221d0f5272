/*
 * Holds an item type, a title, three info text lines and an incomplete-reason value. All start at
 * their defaults and are set after construction.
 */
using System.Runtime;

namespace Tizen.TV.Service.MyContents
{
    public class MCFootModel
    {
        public MCFootModel()
        {
        }
        public MCCommonDefine.ContentItemType ItemType { get; set; }
        public string Title { get; set; }
        public string inforText1 { get; set; }
        public string inforText2 { get; set; }
        public string inforText3 { get; set; }
        public MCCommonDefine.IncompleteReasonEnum IncompleteReason { get; set; }
    }
}
