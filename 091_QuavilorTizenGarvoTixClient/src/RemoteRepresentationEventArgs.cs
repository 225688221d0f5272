using System;

namespace Quavilor.Tizen.GarvoTix.Client
{
    /// <summary>
    /// Representation data event arguments.
    /// </summary>
    public class RemoteRepresentationEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor of RemoteRepresentationEventArgs.
        /// </summary>
        internal RemoteRepresentationEventArgs()
        {
        }

        /// <summary>
        /// Representation of the retrieved resource.
        /// </summary>
        public string ResourceRepresentation { get; internal set; }
        /// <summary>
        /// The URI of the requested resource.
        /// </summary>
        public string ResourceUri { get; internal set; }
        /// <summary>
        /// The data type of resource representation.
        /// </summary>
        public string ResourceDataType { get; internal set; }
        /// <summary>
        /// The OCF error code.
        /// </summary>
        public string OCFErrorCode { get; internal set; }
        /// <summary>
        /// The plugin callback name.
        /// </summary>
        public string PluginCallbackName { get; internal set; }
    }
}
