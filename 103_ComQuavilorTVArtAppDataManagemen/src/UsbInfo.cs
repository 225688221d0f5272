namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class UsbInfo
    {
        //#### usb name ####
        public string UsbName { get; set; }

        //#### mount path ####
        public string MountPath { get; set; }

        //#### usb partition label ####
        public string PartitionLabel { get; set; }
    }
}
