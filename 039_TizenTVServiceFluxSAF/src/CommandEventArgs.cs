/*
 * Carries an optional key event and an optional payload to a command; KeyEv can be replaced later,
 * but Parameter is read-only.
 */
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.Service.Flux.SAF
{
    public class CommandEventArgs
    {
        object parameter;
        View.KeyEventArgs keyEv;
        public CommandEventArgs(View.KeyEventArgs e = null, object para = null)
        {
            parameter = para;
            keyEv = e;
        }
        /// <summary>
        /// Used for a single non-null argument that isn't typed as View.KeyEventArgs, and KeyEv
        /// stays null.
        /// </summary>
        public CommandEventArgs(object para)
        {
            parameter = para;
            keyEv = null;
        }

        public View.KeyEventArgs KeyEv { get => keyEv; set => keyEv = value; }
        public virtual object Parameter { get => parameter; }
    }


}
