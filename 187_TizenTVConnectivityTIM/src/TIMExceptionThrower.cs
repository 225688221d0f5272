/*
 * Turns a nonzero Definition.Error into a thrown exception. It uses a list of throwing delegates
 * that each instance builds once, in enum order.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Tizen.TV.Connectivity.TIM
{
    class TIMExceptionThrower
    {
        private List<Action> m_exceptions = null;
        internal TIMExceptionThrower()
        {
            m_exceptions = new List<Action>();
            // The entries must follow Definition.Error from Unknown onward; inserting or
            // reordering one shifts the mapping of every code after it.
            m_exceptions.Add(delegate () { throw new InvalidOperationException("Unknown Error"); });
            m_exceptions.Add(delegate () { throw new InvalidOperationException("Internal Error"); });
            m_exceptions.Add(delegate () { throw new InvalidOperationException("Invalid State"); });
            m_exceptions.Add(delegate () { throw new ArgumentException("Invalid Handle"); });
            m_exceptions.Add(delegate () { throw new ArgumentNullException("Invalid Parameter"); });
            m_exceptions.Add(delegate () { throw new InvalidOperationException("Operation Fail"); });
            m_exceptions.Add(delegate () { throw new InvalidOperationException("Alreayd Done"); });
            m_exceptions.Add(delegate () { throw new NotSupportedException("Not Supported"); });
        }

        internal void Throw(Definition.Error err)
        {
            // The index is the code minus one, because None has no entry. For example,
            // InvalidParam (5) runs entry 4 and throws ArgumentNullException. Callers only call
            // this for codes other than None.
            m_exceptions[(int)err - 1]();
        }
    }
}
