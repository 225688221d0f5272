namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A FLUX frame animation: the frames of a folder (FolderPath) or of a JSON animation
    /// (JsonFilePath), one of which is shown (CurrentFrameIndex); Play runs them. The image shown
    /// names the animation with the frame ("file.json#60").
    /// </summary>
    public partial class FrameImageBox : ImageBox
    {
        string folderPath;
        string jsonFilePath;
        int currentFrameIndex;

        public FrameImageBox()
        {
        }

        public string FolderPath
        {
            get => folderPath;
            set
            {
                folderPath = value;
                ShowFrame();
            }
        }

        public string JsonFilePath
        {
            get => jsonFilePath;
            set
            {
                jsonFilePath = value;
                ShowFrame();
            }
        }

        public int CurrentFrameIndex
        {
            get => currentFrameIndex;
            set
            {
                currentFrameIndex = value;
                ShowFrame();
            }
        }

        public bool IsPlaying { get; private set; }

        public bool Looping { get; set; }

        public void Play() => IsPlaying = true;

        public enum EndActions
        {
            Cancel,
            Discard,
            StopFinal,

            // Names the voice assistant setup app (073) uses: stop where it is.
            GO_TO_CURRENT_FRAME_INDEX = Cancel,
            StopAnimation = Cancel,
            // The name the voice music player (068) uses.
            Pause = Cancel,
            // The name the calibration app (032) uses: back to the first frame.
            Reset = Discard,
            // Names the IoT apps (071, 087) use.
            DisplayFirstFrameImage = Discard,
            // The name the lifestyle plug-in (113) uses: stop where it is.
            Stop = Cancel,
            // The name the multi-view plug-in (037) uses: back to the first frame.
            StopAtInitialFrame = Discard,
            // The name the Edenview plug-in (116) uses: back to the first frame.
            Clear = Discard,
        }

        public void Stop() => IsPlaying = false;

        /// <summary>Stops where it is (Cancel), at the first frame (Discard) or at the last (StopFinal).</summary>
        public void Stop(EndActions endAction)
        {
            IsPlaying = false;
            if (endAction == EndActions.Discard)
            {
                CurrentFrameIndex = 0;
            }
            else if (endAction == EndActions.StopFinal && FrameCount > 0)
            {
                CurrentFrameIndex = FrameCount - 1;
            }
        }

        /// <summary>The number of frames, where known (0: not known).</summary>
        public int FrameCount { get; set; }

        /// <summary>The number of frames, as the multi-view plug-in (037) names it.</summary>
        public int TotalFrameCount => FrameCount;

        public void Pause() => IsPlaying = false;

        void ShowFrame()
        {
            string source = !string.IsNullOrEmpty(jsonFilePath) ? jsonFilePath : folderPath;
            ResourceUrl = string.IsNullOrEmpty(source) ? "" : currentFrameIndex == 0 ? source : source + "#" + currentFrameIndex;
        }
    }
}
