using Tizen.TV.GarvoTix;


namespace Tizen.TV.GarvoTix 
{ 
    /// <summary>
    /// dbf Exception Class
    /// </summary>
    /// <seealso cref="System.Exception" />
    public class DbfException : System.Exception
    {
        /// <summary>
        /// This constructor logs nothing, unlike the public ones, and is reachable only from inside
        /// the assembly.
        /// </summary>
        internal DbfException(){}
        /// <summary>
        /// Initializes a new instance of the <see cref="DbfException"/> class.
        /// </summary>
        /// <param name="message"></param>
        public DbfException(string message) : base(message)
        {
            // Every exception built with a message is logged under the fixed tag at construction
            // time, even if it is caught later.
            Log.Error(Definition.LogTag, "Exception: " + message);
        }
        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="DbfException"/> class with an inner exception.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="inner"></param>
        public DbfException(string message, System.Exception inner) : base(message, inner)
        {
            // inner is dereferenced here, so passing a null inner exception throws a
            // NullReferenceException from the constructor.
            Log.Error(Definition.LogTag, "Exception: " + message + "inner: " + inner.ToString());
        }
    };
}
