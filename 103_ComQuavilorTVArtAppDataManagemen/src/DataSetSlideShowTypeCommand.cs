/*
 * Stores a SlideShowType when the command is built. On Execute it logs the type and passes it to
 * the DataFullScreen singleton's SetSlideShowType. ToString gives only the calling thread's
 * managed ID.
 */
using Tizen.TV.System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Newtonsoft.Json;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class DataSetSlideShowTypeCommand : CommandBase
    {
        /// <summary>
        /// Readonly, so the type stays fixed from construction to whenever the command is executed.
        /// </summary>
        private readonly SlideShowType slideShowType;

        public DataSetSlideShowTypeCommand(SlideShowType type)
        {
            this.slideShowType = type;
        }

        public override void Execute()
        {
            ArtLog.I?.Invoke($"interval: {slideShowType}");
            DataFullScreen.Instance.SetSlideShowType(slideShowType);
        }

        public override string ToString()
        {
            return $"thread ID : " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString();
        }
    }
}
