/*
 * Holds one USB storage's ID, info and scanned contents, which are kept both as a dictionary and
 * as a list that callers fill in; the content count is reported only once ScanComplete is set.
 */
using System.Collections.Generic;


namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class UsbItem
    {
        public string StorageId { get; }

        public UsbInfo UsbInfo { get; }

        public bool EventFlag { get; }

        public bool ScanComplete { get; set; }

        public Dictionary<string, UsbContent> ContentDictionary { get; set; }

        public List<UsbContent> ContentList { get; set; }

        /// <summary>
        /// Collections that are not supplied stay null, so the clear methods check for null and
        /// callers must assign them before adding content.
        /// </summary>
        public UsbItem(string storageId, UsbInfo info, bool eventFlag,
                Dictionary<string, UsbContent> usbContentDic = null, List<UsbContent> usbContentList = null)
        {
            StorageId = storageId;
            this.UsbInfo = info;
            EventFlag = eventFlag;
            ScanComplete = false;

            if(usbContentDic != null) {
                ContentDictionary = usbContentDic;
            }

            if (usbContentList != null) {
                ContentList = usbContentList;
            }
        }

        public void ClearUsbContentDictionary()
        {
            if (ContentDictionary != null)
            {
                ContentDictionary.Clear();
            }
        }

        public void ClearUsbContentList()
        {
            if (ContentList != null)
            {
                ContentList.Clear();
            }
        }

        /// <summary>
        /// Returns -1 as a "not scanned yet" marker while ScanComplete is false. After that it
        /// counts the dictionary, not ContentList, and expects ContentDictionary to have been
        /// assigned.
        /// </summary>
        public int GetUsbContentCount()
        {
            if (ScanComplete == false)
            {
                return -1;
            }
            else
            {
                return ContentDictionary.Count;
            }
        }
    }
}
