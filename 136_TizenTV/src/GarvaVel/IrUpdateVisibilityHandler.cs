/*
 * Builds a handler that applies a visibility update from a property list to the cached Ir item
 * keyed by codeset. It returns Invoke only when the stored visibility actually changes. A lookup
 * that yields no Ir throws on access, and the catch returns a default result.
 */
using System;

namespace Tizen.TV.GarvaVel
{
    internal class IrUpdateVisibilityHandler : IPropertyListHandler
    {
        public Func<PropertyList, PropertyHandlerResult> Handler()
        {
            return p =>
            {
                var codeset = string.Empty;
                p.ReadProperty(IrPropertyKey.Codeset, ref codeset);

                bool visible = false;
                p.ReadProperty(IrPropertyKey.Visible, ref visible);

                try
                {
                    var ir = Fsm.Instance.GetItem<IIr>(codeset) as Ir;

                    // The old value is captured before the assignment so that the log and the
                    // change test can compare old and new.
                    var Visible = ir.Visible;

                    ir.Visible = visible;

                    Logger.Info(string.Format("IrUpdateVisibilityHandler, codeset:{0}, visible updated : {1} -> {2}", codeset, Visible, visible));

                    // This handler starts from an explicit NoInvoke. For example, a change from
                    // false to true gives Invoke, and a change from true to true does not.
                    InvokeType invoke = InvokeType.NoInvoke;
                    if (Visible != visible)
                    {
                        invoke = InvokeType.Invoke;
                    }

                    PropertyHandlerResult result = new PropertyHandlerResult()
                    {
                        DataType = DataType.Ir,
                        InvokeType = invoke,
                    };

                    return result;
                }
                catch (Exception e)
                {
                    Logger.Error("Ir codeset:" + codeset + " Not Found, " + e.Message);
                    return new PropertyHandlerResult();
                }
            };
        }
    }
}
