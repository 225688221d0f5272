/*
 * Carries the data a command receives when it runs: an optional key event and an optional
 * parameter object, which are passed to DelegateCommand's delegates.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.Service.Flux.SAF
{
    public class CommandEventArgs
    {
        Object parameter;
        Tizen.NUI.BaseComponents.View.KeyEventArgs keyEv;

        public CommandEventArgs(Tizen.NUI.BaseComponents.View.KeyEventArgs e = null, object para = null)
        {
            parameter = para;
            keyEv = e;
        }

        /// <summary>
        /// Overload resolution sends a KeyEventArgs argument to the first constructor, so this one
        /// takes every other single argument and leaves the key event null.
        /// </summary>
        public CommandEventArgs(object para)
        {
            parameter = para;
            keyEv = null;
        }

        public Tizen.NUI.BaseComponents.View.KeyEventArgs KeyEv
        {
            get
            {
                return keyEv;
            }
            set
            {
                keyEv = value;
            }
        }

        public virtual object Parameter
        {
            get
            {
                return parameter;
            }
        }

    }


}
