/*
 * Declares a callback that is given an info object, a view and a focus handler.
 */
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;

namespace CSAccount.Common_Util
{
    public delegate void BinderAction(object info, View view, ActionHandler.FocusHandler func);
}
