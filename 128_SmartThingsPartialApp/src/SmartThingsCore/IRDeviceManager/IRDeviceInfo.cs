/*
 * Holds plain data for IR device detection. IRDeviceInfo pairs a group ID and type with counters
 * and a list of detected-device records.
 */
using System;
using System.Collections.Generic;

namespace SmartThingsPartialApp.SmartThingsCore.IRDeviceManager
{
    internal class legacy_detected_device_info
    {
        public string Mac;
        public string Name;
        public string Type;
        public int ControlState;
        public bool AppRunningStatus;
        public int Index;
        public bool Online;

        /// <summary>
        /// Being private, this constructor forces outside code to supply every field through the
        /// public constructor.
        /// </summary>
        private legacy_detected_device_info()
        {
        }
        ~legacy_detected_device_info(){
        }
        public legacy_detected_device_info(string mac, string name, string type, int controlState, bool appRunningStatus, int index, bool Offline)
        {
            Mac = mac;
            Name = name;
            Type = type;
            ControlState = controlState;
            AppRunningStatus = appRunningStatus;
            Index = index;
            // The parameter carries the offline state, so it is inverted: passing true yields
            // Online false.
            Online = !Offline;
        }
    }
    internal class IRDeviceInfo
    {
        public string GroupID { get; set; }
        public string Type { get; set; }
        public int Count { get; set; }
        public int CurrentIndex { get; set; }
        public int CurrentDetection { get; set; }
 
        public List<legacy_detected_device_info> DetectedDevicesList;

        /// <summary>
        /// Strings start empty and the list is allocated, so callers can read Type or add
        /// detections without null checks.
        /// </summary>
        public IRDeviceInfo()
        {
            GroupID = "";
            Type = "";
            Count = 0;
            CurrentIndex = 0;
            CurrentDetection = 0;
            DetectedDevicesList = new List<legacy_detected_device_info>();
        }
    }
}
