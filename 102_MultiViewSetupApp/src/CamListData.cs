/*
 * Keeps a singleton list holding at most one USB camera entry: AddUsbCamera clears the list, then
 * adds one blank item only when the camera module is supported.
 */
using System.Collections.Generic;
using Tizen.TV.System;
using Tizen.TV.Service.CoBA.Common;

namespace MultiViewSetupApp
{
    class CamListData : Singleton<CamListData>
    {

        private List<USBCAMItemData> camDataList = null;

        private CamListData()
        {
            Initiallize();
        }

        private void Initiallize()
        {
            camDataList = new List<USBCAMItemData>();
        }

        /// <summary>
        /// Returns the live list, which is empty until AddUsbCamera runs.
        /// </summary>
        public List<USBCAMItemData> GetDataList()
        {
            return camDataList;
        }

        public void AddUsbCamera()
        {
            RemoveUsbCamera();

            if (CommonConfig.IsCameraModuleSupported)
            {
                USBCAMItemData itemData = new USBCAMItemData();
                camDataList.Add(itemData);
            }
        }

        private void RemoveUsbCamera()
        {
            camDataList.Clear();
        }

    }
}
