/*
 * Plain data holders for a context-aware channel result: a model, a status and a list of channels,
 * each with numbers, name, service id and source fields.
 */
using System.Collections.Generic;

namespace MultiViewSetupApp
{
    public class ContextAwareChannel
    {
        public int ChMajor = 0;
        public int ChMinor = 0;
        public string ChName = null;
        public int IsDigital = 0;
        public string ServiceID = null;
        public string Source = null;
        public string SrcType = null;
    }

    public class ContextAwareResult
    {
        public List<ContextAwareChannel> ChList = null;
        public string Model = null;
        public string Status = null;
    }
}
