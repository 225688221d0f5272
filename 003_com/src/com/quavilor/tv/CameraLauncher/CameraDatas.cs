/*
 * Tracks the connected camera devices and tells the UI through EventMediator when the current
 * camera changes. The singleton constructor subscribes to the device manager's connection event
 * and fills connectedCamList. Each add or remove event re-reads the whole list from the device
 * manager instead of editing it. Index 0 is treated as the current camera throughout. Before
 * re-reading, the handlers compare the event's camera with the old list to choose which page
 * events to raise, and the terminate event empties the list.
 */
using System;
using System.Collections.Generic;
using Tizen;
using Tizen.Multimedia;
using Tizen.TV.Service.CoBA.Common;

namespace com.quavilor.tv.CameraLauncher
{
    internal class CameraDatas : Singleton<CameraDatas>
    {
        /// <summary>
        /// Rebuilt as a whole by UpdateConnectedCamList in the device manager's order; element 0 is
        /// the camera that IsPogoCamera, IsFirstCamera and CheckFirstCameraSupportAndConnect
        /// inspect.
        /// </summary>
        public List<CameraDeviceInformation> connectedCamList = new List<CameraDeviceInformation>();
        public CameraDeviceManager CDMgr = null;
        /// <summary>
        /// Set only in the constructor, from the first camera being of Network type or passing
        /// Utils.IsSupportedCam; later connection events do not recompute it, and it stays false if
        /// no camera was present at start.
        /// </summary>
        public bool isFirstCameraSupportNetwork = false;

        CameraDatas()
        {
            EventMediator.On("ON_TERMINATE_APPLICAION", OnTerminateApplication);
            CDMgr = new CameraDeviceManager();
            CDMgr.DeviceConnectionChanged += DeviceConnetionEventHandler;
            UpdateConnectedCamList();
            if (connectedCamList.Count > 0)
            {
                isFirstCameraSupportNetwork = (connectedCamList[0].Type == CameraDeviceType.Network) || Utils.IsSupportedCam(connectedCamList[0]);
            }
            else
            {
                isFirstCameraSupportNetwork = false;
            }
        }

        /// <summary>
        /// True only when the first listed camera's Type is BuiltIn; with an empty list
        /// GetCurrentCamera returns default(CameraDeviceInformation) instead.
        /// </summary>
        public bool IsPogoCamera()
        {
            CameraDeviceInformation currentCamera = GetCurrentCamera();
            if (currentCamera.Type == CameraDeviceType.BuiltIn)
            {
                return true;
            }
            return false;
        }

        CameraDeviceInformation GetCurrentCamera()
        {
            if (connectedCamList.Count > 0)
            {
                CameraDeviceInformation currentCamera = connectedCamList[0];
                return currentCamera;
            }

            Log.Info(Constants.TAG, "There's no available camera device.");

            return default(CameraDeviceInformation);
        }

        void DeviceConnetionEventHandler(object s, CameraDeviceConnectionChangedEventArgs arg)
        {
            Log.Info(Constants.TAG, string.Format("camera is connected : {0}, camera type = {1}", arg.IsConnected, arg.CameraDeviceInformation.Type));
            if (arg.IsConnected)
            {
                Log.Info(Constants.TAG, "[Add] new cam info : " + arg.CameraDeviceInformation.ToString());
                CamAdded(arg.CameraDeviceInformation);
            }
            else
            {
                Log.Info(Constants.TAG, "[remove] cam info : " + arg.CameraDeviceInformation.ToString());
                CamRemoved(arg.CameraDeviceInformation);
            }
        }

        void CamAdded(CameraDeviceInformation cam)
        {
            try
            {
                // The count is checked before the list is re-read, so it reflects the state before
                // this add: going from 0 cameras to 1 supported camera hides the popup.
                if (connectedCamList.Count < 1)
                {
                    if (Utils.IsSupportedCam(cam))
                    {
                        EventMediator.Trigger<object>("MAIN_PAGE_HIDE_POPUP", null);
                    }
                }
            }
            finally
            {
                // Runs even if the popup event throws, so the list is re-read after every add;
                // e.g. a supported camera plugged into an empty list hides the popup, becomes
                // element 0, then triggers a camera view update.
                UpdateConnectedCamList();
                if (Utils.IsSupportedCam(cam))
                {
                    EventMediator.Trigger<object>("MAIN_PAGE_UPDATE_CAMERA_VIEW", null);
                }
            }
        }

        void CamRemoved(CameraDeviceInformation cam)
        {
            try
            {
                // Must run on the old list: after UpdateConnectedCamList the removed camera is
                // gone and index 0 would be a different device.
                if (IsFirstCamera(cam))
                {
                    EventMediator.Trigger<object>("MAIN_PAGE_HIDE_POPUP", null);
                    // The camera is stopped before the list is re-read and a new first camera is
                    // chosen.
                    EventMediator.Trigger<object>("STOP_CAMERA_AND_CLEAR_PREVIEWSIZE", null);
                    UpdateConnectedCamList();
                    // The new index 0 decides between the camera view and the no-camera view.
                    if (CheckFirstCameraSupportAndConnect())
                    {
                        EventMediator.Trigger<object>("MAIN_PAGE_UPDATE_CAMERA_VIEW", null);

                    }
                    else
                    {
                        EventMediator.Trigger<object>("MAIN_PAGE_UPDATE_NO_CAMERA_VIEW", null);
                    }
                }
                else
                {
                    UpdateConnectedCamList();
                }
            }
            catch (Exception e)
            {
                // Any exception in this path is only logged, so neither view event may be raised
                // for that removal.
                Log.Info(Constants.TAG, "error message is : " + e.Message);
            }
        }

        /// <summary>
        /// Clear then refill, so a null result from GetDeviceInformation leaves the list empty
        /// rather than keeping old entries.
        /// </summary>
        void UpdateConnectedCamList()
        {
            Log.Info(Constants.TAG, "UpdateConnectedCamList() entry");
            connectedCamList.Clear();
            IEnumerable<CameraDeviceInformation> info = CDMgr.GetDeviceInformation();
            if (info != null)
            {
                foreach (CameraDeviceInformation inf in info)
                {
                    Log.Info(Constants.TAG, "UpdateConnectedCamList() - device : " + inf.ToString());
                    connectedCamList.Add(inf);
                }
            }
            Log.Info(Constants.TAG, "UpdateConnectedCamList() connectedCamList.Count=" + connectedCamList.Count);
        }

        /// <summary>
        /// True only when an external camera is reported or the first camera is BuiltIn, and the
        /// list is non-empty and its first camera passes Utils.IsSupportedCam; IsPogoCamera runs
        /// before the count check.
        /// </summary>
        public bool CheckFirstCameraSupportAndConnect()
        {
            bool pogoCamConnected = IsPogoCamera();
            Log.Info(Constants.TAG, string.Format("IsExternalCameraConnected {0},IsPogoCamera():{1}, connectedCamList.Count {2}", CDMgr.IsExternalCameraConnected, pogoCamConnected, connectedCamList.Count));
            if (CDMgr.IsExternalCameraConnected || pogoCamConnected)
            {
                if (connectedCamList.Count > 0)
                {
                    if (Utils.IsSupportedCam(connectedCamList[0]))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Matching is field by field, not by reference: Name, Id, Type, Device and
        /// NumberOfExtraStream must all be equal; an empty list gives false.
        /// </summary>
        bool IsFirstCamera(CameraDeviceInformation cam)
        {
            if (connectedCamList.Count > 0)
            {
                CameraDeviceInformation firstCamera = connectedCamList[0];
                Log.Info(Constants.TAG, string.Format("first name: {0},first type:{1}", firstCamera.Name, firstCamera.Type));
                return (firstCamera.Name.Equals(cam.Name)) && (firstCamera.Id.Equals(cam.Id)) && (firstCamera.Type == cam.Type) && (firstCamera.Device == cam.Device) && (firstCamera.NumberOfExtraStream == cam.NumberOfExtraStream);
            }
            return false;
        }

        /// <summary>
        /// Unregisters itself from the terminate event, then empties the list.
        /// </summary>
        void OnTerminateApplication(object obj)
        {
            Log.Info(Constants.TAG, "");
            EventMediator.Remove("ON_TERMINATE_APPLICAION", OnTerminateApplication);

            connectedCamList.Clear();
        }
    }
}
