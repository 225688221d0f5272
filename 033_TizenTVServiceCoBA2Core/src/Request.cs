/*
 * Abstract base holding the type, id and parent that CancelManager compares.
 */
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA2.BPI;

namespace Tizen.TV.Service.CoBA2.Core
{
    internal abstract class Request
    {
        public RequestType type;
        public string id;
        public Component parent;
    }
}
