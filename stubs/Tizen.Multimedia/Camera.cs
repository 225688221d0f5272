// Stand-in for the platform's camera (Tizen.Multimedia.Camera, CameraDeviceManager and their types).
// The cameras attached are the USB video devices of the run's settings (usb.<n>.class=video, with
// usb.<n>.name / productname, vendor, product; usb.<n>.format=H264|HEVC and
// usb.<n>.resolution=<w>x<h> say what its preview gives, default H264 1920x1080). A camera opens
// the first of them (none: the constructor throws); StartPreview goes to Previewing and, while it
// previews, a preview frame (an encoded plane) comes every 100 ms on the main loop. Opening,
// starting and stopping the preview print `camera: open <name>`, `camera: preview start <w>x<h>
// <format>` and `camera: preview stop`. No camera is connected or removed during a run.
using System;
using System.Collections.Generic;
using System.Linq;
using StubHost;

namespace Tizen.Multimedia
{
    public struct Size : IEquatable<Size>
    {
        public Size(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; set; }
        public int Height { get; set; }

        public bool Equals(Size other) => Width == other.Width && Height == other.Height;
        public override bool Equals(object obj) => obj is Size other && Equals(other);
        public override int GetHashCode() => Width * 397 ^ Height;
        public static bool operator ==(Size a, Size b) => a.Equals(b);
        public static bool operator !=(Size a, Size b) => !a.Equals(b);
        public override string ToString() => Width + "x" + Height;
    }

    public enum CameraDevice
    {
        Rear,
        Front,
    }

    public enum CameraDeviceType
    {
        BuiltIn,
        Usb,
        Network,
        Tv,
    }

    public enum CameraState
    {
        None,
        Created,
        Previewing,
        Capturing,
        Captured,
    }

    public enum CameraError
    {
        None,
        DeviceError,
        ResourceConflict,
    }

    public enum CameraPixelFormat
    {
        Invalid = -1,
        Nv12,
        Yuyv,
        Jpeg,
        H264,
        Mjpeg,
        Vp8,
        Vp9,
        HEVC,
    }

    public enum PlaneType
    {
        SinglePlane,
        DoublePlane,
        TriplePlane,
        EncodedPlane,
        DepthPlane,
        RgbPlane,
    }

    public interface IPreviewPlane
    {
    }

    public class EncodedPlane : IPreviewPlane
    {
        internal EncodedPlane(byte[] data)
        {
            Data = data;
        }

        public byte[] Data { get; }

        public uint UsedSize => (uint)(Data?.Length ?? 0);
    }

    public class PreviewFrame
    {
        internal PreviewFrame(CameraPixelFormat format, Size resolution, uint timeStamp, IPreviewPlane plane)
        {
            Format = format;
            Resolution = resolution;
            TimeStamp = timeStamp;
            Plane = plane;
        }

        public CameraPixelFormat Format { get; }
        public Size Resolution { get; }
        public uint TimeStamp { get; }
        public PlaneType PlaneType => Plane is EncodedPlane ? PlaneType.EncodedPlane : PlaneType.SinglePlane;
        public IPreviewPlane Plane { get; }
    }

    public class PreviewEventArgs : EventArgs
    {
        internal PreviewEventArgs(PreviewFrame preview)
        {
            Preview = preview;
        }

        public PreviewFrame Preview { get; }
    }

    public class CameraStateChangedEventArgs : EventArgs
    {
        internal CameraStateChangedEventArgs(CameraState previous, CameraState current)
        {
            Previous = previous;
            Current = current;
        }

        public CameraState Previous { get; }
        public CameraState Current { get; }
        /// <summary>
        /// Always false here; Tizen sets it when a state change is forced by the resource policy.
        /// </summary>
        public bool ByPolicy => false;
    }

    public class CameraErrorOccurredEventArgs : EventArgs
    {
        public CameraError Error { get; set; }
        public CameraState State { get; set; }
    }

    public struct CameraDeviceInformation
    {
        public CameraDeviceInformation(CameraDeviceType type, CameraDevice device, string name, string id, int numberOfExtraStream)
        {
            Type = type;
            Device = device;
            Name = name;
            Id = id;
            NumberOfExtraStream = numberOfExtraStream;
        }

        public CameraDeviceType Type { get; }
        public CameraDevice Device { get; }
        public string Name { get; }
        public string Id { get; }
        public int NumberOfExtraStream { get; }

        public override string ToString() => $"Type={Type}, Device={Device}, Name={Name}, Id={Id}";
    }

    public class CameraDeviceConnectionChangedEventArgs : EventArgs
    {
        public CameraDeviceConnectionChangedEventArgs(CameraDeviceInformation info, bool isConnected)
        {
            CameraDeviceInformation = info;
            IsConnected = isConnected;
        }

        public CameraDeviceInformation CameraDeviceInformation { get; }
        public bool IsConnected { get; }
    }

    /// <summary>The USB video devices of the settings, by number.</summary>
    internal static class AttachedCameras
    {
        internal static List<string> Numbers()
        {
            var list = new List<string>();
            for (int n = 0; n < 16; n++)
            {
                if (string.Equals(Host.Setting("usb." + n + ".class"), "video", StringComparison.OrdinalIgnoreCase))
                {
                    list.Add(n.ToString());
                }
            }
            return list;
        }

        internal static string Get(string n, string field, string fallback = "") => Host.Setting("usb." + n + "." + field, fallback);

        internal static string Name(string n) => Get(n, "productname", Get(n, "name", "USB" + n));
    }

    public class CameraDeviceManager : IDisposable
    {
        /// <summary>
        /// Never raised in this stub.
        /// </summary>
        public event EventHandler<CameraDeviceConnectionChangedEventArgs> DeviceConnectionChanged;

        public bool IsExternalCameraConnected => AttachedCameras.Numbers().Count > 0;

        public IEnumerable<CameraDeviceInformation> GetDeviceInformation()
        {
            return AttachedCameras.Numbers().Select(n => new CameraDeviceInformation(CameraDeviceType.Usb, CameraDevice.Rear,
                AttachedCameras.Name(n), AttachedCameras.Get(n, "vendor", "0") + ":" + AttachedCameras.Get(n, "product", "0"), 0)).ToList();
        }

        public void Dispose()
        {
        }
    }

    public class CameraSettings
    {
        readonly Dictionary<int, Rotation> extraRotations = new Dictionary<int, Rotation>();

        public Size PreviewResolution { get; set; }
        public int ImageQuality { get; set; } = 95;

        public Rotation GetExtraPreviewRotation(int streamId) => extraRotations.TryGetValue(streamId, out var r) ? r : Rotation.None;

        public void SetExtraPreviewRotation(int streamId, Rotation rotation) => extraRotations[streamId] = rotation;
    }

    public class Camera : IDisposable
    {
        readonly string number;
        long frameTimer = -1;
        uint timeStamp;
        bool disposed;

        public Camera(CameraDevice device)
        {
            // The device argument plays no part in the choice: the first attached USB video device
            // opens for Rear and Front alike, whereas Tizen opens the requested camera.
            number = AttachedCameras.Numbers().FirstOrDefault();
            if (number == null)
            {
                throw new NotSupportedException("No camera is attached");
            }
            Device = device;
            var resolution = AttachedCameras.Get(number, "resolution", "1920x1080").Split('x');
            Settings.PreviewResolution = new Size(int.Parse(resolution[0]), int.Parse(resolution[1]));
            Format = Enum.TryParse(AttachedCameras.Get(number, "format", "H264"), true, out CameraPixelFormat f) ? f : CameraPixelFormat.H264;
            State = CameraState.Created;
            Host.Print("camera", "open " + AttachedCameras.Name(number));
        }

        public CameraDevice Device { get; }
        public CameraState State { get; private set; } = CameraState.None;
        public CameraSettings Settings { get; } = new CameraSettings();
        internal CameraPixelFormat Format { get; }

        public event EventHandler<CameraStateChangedEventArgs> StateChanged;
        public event EventHandler<PreviewEventArgs> Preview;
        /// <summary>
        /// Never raised in this stub; Tizen raises it when the device fails during use.
        /// </summary>
        public event EventHandler<CameraErrorOccurredEventArgs> ErrorOccurred;

        void SetState(CameraState state)
        {
            var previous = State;
            State = state;
            if (previous != state)
            {
                StateChanged?.Invoke(this, new CameraStateChangedEventArgs(previous, state));
            }
        }

        public void StartPreview()
        {
            // A disposed camera gives InvalidOperationException here, whereas Tizen throws
            // ObjectDisposedException.
            if (disposed || State != CameraState.Created)
            {
                throw new InvalidOperationException("The camera is not in the Created state: " + State);
            }
            SetState(CameraState.Previewing);
            Host.Print("camera", "preview start " + Settings.PreviewResolution + " " + Format);
            frameTimer = Host.Loop.PostDelayed(100, Frame);
        }

        void Frame()
        {
            frameTimer = -1;
            if (disposed || State != CameraState.Previewing)
            {
                return;
            }
            timeStamp += 100;
            // Each frame carries 16 zero bytes, not encoded video, tagged with the settings'
            // resolution and the configured format.
            Preview?.Invoke(this, new PreviewEventArgs(new PreviewFrame(Format, Settings.PreviewResolution, timeStamp, new EncodedPlane(new byte[16]))));
            frameTimer = Host.Loop.PostDelayed(100, Frame);
        }

        public void StopPreview()
        {
            if (State != CameraState.Previewing)
            {
                throw new InvalidOperationException("The camera is not previewing: " + State);
            }
            if (frameTimer >= 0)
            {
                Host.Loop.Cancel(frameTimer);
                frameTimer = -1;
            }
            SetState(CameraState.Created);
            Host.Print("camera", "preview stop");
        }

        public void Dispose()
        {
            if (disposed)
            {
                return;
            }
            if (frameTimer >= 0)
            {
                Host.Loop.Cancel(frameTimer);
            }
            disposed = true;
            State = CameraState.None;
        }
    }
}
