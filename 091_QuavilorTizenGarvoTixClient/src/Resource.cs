using System;

namespace Quavilor.Tizen.GarvoTix.Client
{
    /// <summary>
    /// The Resource contains the sent resource function arguments.
    /// </summary>
    public class Resource
    {
        /// <summary>
        /// Backing fields for the public properties. Every setter is internal, so code outside the
        /// library can only read them.
        /// </summary>
        private string _resUri;
        private string _rcsRep;
        private string _rcsDataType;
        private string _ocfErrorCode;
        private string _pluginCallbackName;

        /// <summary>
        /// Resource contructor.
        /// </summary>
        internal Resource()
        {
            // Every field starts as an empty string, so an unfilled Resource returns empty text
            // rather than null. Only an internal setter can later store null.
            _resUri = string.Empty;
            _rcsRep = string.Empty;
            _rcsDataType = string.Empty;
            _ocfErrorCode = string.Empty;
            _pluginCallbackName = string.Empty;
        }

        /// <summary>
        /// Resource destructor.
        /// </summary>
        ~Resource()
        {
        }

        /// <summary>
        /// The URI of the requested resource.
        /// </summary>
        public string Uri
        {
            get
            {
                return _resUri;
            }
            // Values are stored exactly as given, with no checks. The library fills a Resource and
            // callers only read it.
            internal set
            {
                _resUri = value;
            }
        }

        /// <summary>
        /// Representation of the requested resource.
        /// </summary>
        public string Representation
        {
            get
            {
                return _rcsRep;
            }
            internal set
            {
                _rcsRep = value;
            }
        }

        /// <summary>
        /// The data type of resource representation.
        /// </summary>
        public string DataType
        {
            get
            {
                return _rcsDataType;
            }
            internal set
            {
                _rcsDataType = value;
            }
        }

        /// <summary>
        /// The OCF error code.
        /// </summary>
        public string OCFErrorCode
        {
            get
            {
                return _ocfErrorCode;
            }
            internal set
            {
                _ocfErrorCode = value;
            }
        }

        /// <summary>
        /// The plugin callback name.
        /// </summary>
        public string PluginCallbackName
        {
            get
            {
                return _pluginCallbackName;
            }
            internal set
            {
                _pluginCallbackName = value;
            }
        }
    }
}
