/*
 * Describes one video command. The type and video ID are fixed at construction. Geometry, source
 * and repetition are set through setters before the job is queued to VideoJobManager, and are read
 * back by VideoController.UpdateJob.
 */
namespace Tizen.TV.LCC.LCCPlayer.Common
{
    public class VideoJob
    {
        private readonly int id;
        private int posX;
        private int posY;
        private int width;
        private int height;
        private string source;
        private bool videoRepeat;
        /// <summary>
        /// None is only the initializer; the constructor always overwrites it.
        /// </summary>
        private readonly JobType jobType = JobType.None;
        private int angle = 0;

        public VideoJob(JobType type, int videoID)
        {
            jobType = type;
            id = videoID;
        }

        public JobType GetJobType()
        {
            return jobType;
        }

        /// <summary>
        /// Prints every field, including fields the job type does not use, which keep their
        /// defaults (null, false or 0).
        /// </summary>
        public override string ToString()
        {
            return string.Format("Job[{0}] id[{1}] source[{2}] repeat[{3}] pos[{4}, {5}] size[{6}, {7}], angle[{8}]", jobType, id, source, videoRepeat, posX, posY, width, height, angle);
        }


        public int ID
        {
            get => id;
        }

        public int PositionX
        {
            get => posX;
        }

        public int PositionY
        {
            get => posY;
        }

        public int Width
        {
            get => width;
        }

        public int Height
        {
            get => height;
        }

        public int Angle
        {
            get => angle;
        }

        public string Source
        {
            get => source;
        }

        public bool Repeatition
        {
            get => videoRepeat;
        }

        /// <summary>
        /// Only SetGeometry jobs read these values. For example, SetGeometry(10, 20, 640, 360, 90)
        /// yields PositionX 10, PositionY 20, Width 640, Height 360 and Angle 90.
        /// </summary>
        public void SetGeometry(int x, int y, int w, int h, int angle)
        {
            posX = x;
            posY = y;
            width = w;
            height = h;
            this.angle = angle;
        }

        public void SetSource(string src)
        {
            source = src;
        }

        public void SetRepetition(bool repeat)
        {
            videoRepeat = repeat;
        }
    }
}
