using System;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// Table Type class.
    /// </summary>
    public class DataBase
    {
        /// <summary>
        /// Id
        /// </summary>
        public string Id { set; get; }
        /// <summary>
        /// Parent
        /// </summary>
        public string Parent { set; get; }
    }
}
