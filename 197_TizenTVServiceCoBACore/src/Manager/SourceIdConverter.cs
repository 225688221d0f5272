/*
 * Maps a SourceType to a source class identifier, built from a fixed prefix plus a lowercase
 * family name, after a privilege check. Numbered inputs of one family share an identifier, so
 * HDMI1 through HDMI8 all yield the hdmi class and the input number is dropped.
 */
using System;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public static class SourceIDConverter
    {
        /// <summary>
        /// Throws for Undefined and for any type not listed, so callers must pass a concrete,
        /// mapped source type.
        /// </summary>
        public static string SourceClassID(SourceType sourceType)
        {
            // Called before the switch, so whatever it enforces applies to every input, valid or
            // not.
            FSPrivilegeUtil.PrivilegeChecker();

            // Example: SourceType.COMP2 yields s/source.layer.comp.
            string sourceIdentifier = "s/source.layer.";

            switch (sourceType)
            {
                case SourceType.TV:
                    sourceIdentifier += "tv";
                    break;
                case SourceType.AV1:
                case SourceType.AV2:
                case SourceType.AV3:
                    sourceIdentifier += "av";
                    break;
                case SourceType.COMP1:
                case SourceType.COMP2:
                case SourceType.COMP3:
                    sourceIdentifier += "comp";
                    break;
                // All eight HDMI inputs map to the same class identifier.
                case SourceType.HDMI1:
                case SourceType.HDMI2:
                case SourceType.HDMI3:
                case SourceType.HDMI4:
                case SourceType.HDMI5:
                case SourceType.HDMI6:
                case SourceType.HDMI7:
                case SourceType.HDMI8:
                    sourceIdentifier += "hdmi";
                    break;
                case SourceType.USB:
                    sourceIdentifier += "usb";
                    break;
                case SourceType.PTP:
                    sourceIdentifier += "ptp";
                    break;
                case SourceType.DLNA:
                    sourceIdentifier += "dlna";
                    break;
                case SourceType.RVU:
                    sourceIdentifier += "rvu";
                    break;
                case SourceType.WIDI:
                    sourceIdentifier += "widi";
                    break;
                case SourceType.USBCAM:
                    sourceIdentifier += "usbcam";
                    break;
                case SourceType.DISPLAYPORT:
                    sourceIdentifier += "displayport";
                    break;
                // USB_C keeps its underscore and stays separate from the plain usb class.
                case SourceType.USB_C:
                    sourceIdentifier += "usb_c";
                    break;
                case SourceType.SDI1:
                case SourceType.SDI2:
                case SourceType.SDI3:
                case SourceType.SDI4:
                    sourceIdentifier += "sdi";
                    break;
                case SourceType.DVI1:
                case SourceType.DVI2:
                case SourceType.DVI3:
                    sourceIdentifier += "dvi";
                    break;
                case SourceType.OPS:
                    sourceIdentifier += "ops";
                    break;
                default:
                    // The base Exception type is thrown, so callers can only catch it with a
                    // general handler.
                    throw new Exception("Invalid Source Type");
            }

            return sourceIdentifier;
        }
    }
}
