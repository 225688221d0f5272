/*
 * Recognises remote-key sequences: ProcessKey joins key names arriving no more than 1000 time
 * units apart into a shared static buffer, and once it is as long as the shortest registered
 * sequence, searches it for each one; a hit runs HandleQuickKey, which opens the
 * DLG_TYPE_QUICK_CLEAR_CACHE message box through PopupController, and empties the buffer. Init
 * must run first to fill the list and length bounds; until then nMinLen stays 100 and nothing is
 * checked.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.FLUX;
using LitJson;

namespace Tizen.TV.Service.MyContents
{
    public static class MCQuickKeyController
    {
        private static List<string> quickKeyList = new List<string>();

        private static uint lastKeyTime = 0;
        private static string keyBuff = "";
        private static int nMinLen = 100;
        private static int nMaxLen = 0;

        public static void Init()
        {
            MCLogger.Log("Init");
            AddQuickKeyList();
        }

        public static void Close()
        {
            MCLogger.Log();
            lastKeyTime = 0;
            keyBuff = "";
        }

        public static bool ProcessKey(string keyName, uint keyTime)
        {
            // A first key, or one more than 1000 after the last, restarts the buffer unchecked; as
            // the times are uint, a keyTime below lastKeyTime wraps to a huge gap and also
            // restarts.
            if(lastKeyTime == 0 || keyTime - lastKeyTime > 1000)
            {
                lastKeyTime = keyTime;
                keyBuff = keyName;
            }
            else
            {
                lastKeyTime = keyTime;
                keyBuff += keyName;

                // Example: keys 1,2,3,2,1 within 1000 of each other build "12321"; length 5
                // reaches nMinLen 5 and IndexOf finds quick key 0.
                if(keyBuff.Length >= nMinLen)
                {
                    MCLogger.E("keyBuff = " + keyBuff);

                    for(int i = 0; i < quickKeyList.Count; i++)
                    {
                        if(keyBuff.IndexOf(quickKeyList[i]) != -1)
                        {
                            HandleQuickKey(i);
                            lastKeyTime = 0;
                            keyBuff = "";

                            return true;
                        }
                    }

                    // With no match, a buffer longer than the longest sequence is dropped, not
                    // trimmed, e.g. "123456" (6 > 5).
                    if(keyBuff.Length > nMaxLen)
                    {
                        lastKeyTime = 0;
                        keyBuff = "";
                    }
                }
            }

            MCLogger.E("lastKeyTime = " + lastKeyTime + ", keyBuff = " + keyBuff);

            return false;
        }

        private static void AddQuickKeyList()
        {
            quickKeyList.Add("12321");   //清理所有缩略图缓存的快捷键

            for(int i = 0; i < quickKeyList.Count; i++)
            {
                if(quickKeyList[i].Length < nMinLen)
                {
                    nMinLen = quickKeyList[i].Length;
                }

                if(quickKeyList[i].Length > nMaxLen)
                {
                    nMaxLen = quickKeyList[i].Length;
                }
            }
        }

        private static void HandleQuickKey(int index)
        {
            MCLogger.E("index = " + index);

            switch(index)
            {
                case 0:     //清理所有缩略图缓存的快捷键

                    JsonData param = new JsonData();
                    param["msgBoxType"] = (int)MCCommonDefine.MsgBoxType.DLG_TYPE_QUICK_CLEAR_CACHE;
                    PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, param);
                    break;
            }
        }
    }
}
