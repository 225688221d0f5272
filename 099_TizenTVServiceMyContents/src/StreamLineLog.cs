using static Tizen.TV.Service.MyContents.Interop.Streamline;

namespace Tizen.TV.Service.MyContents
{
    /// <summary>  
    /// StreamLineLog class. To log streamline. 
    /// </summary>
    static public partial class StreamLineLog
    {
        /// <summary>
        /// This method is to indicate start of a task. 
        /// </summary>
        /// <param name="channel">Streamline channel.</param>
        /// <param name="annotateColor">Annotate asserts to a model, or to help to identify specific resources used in an application.</param>
        /// <param name="text">Log message</param>
        static public void Start(uint channel, AnnotateColor annotateColor, string text){
        }

        /// <summary>
        /// This method is to indicate end of a task. 
        /// </summary>
        /// <param name="channel">Streamline channel.</param>
        static public void End(uint channel){
        }

        /// <summary>
        /// This method is to initialize streamline. 
        /// </summary>
        static public void Init()
        {
        }
    }
}
