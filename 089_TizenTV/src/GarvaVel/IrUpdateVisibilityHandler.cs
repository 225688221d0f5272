/*
 * Updates the visibility flag of the cached IR entry keyed by codeset and asks for Invoke only
 * when the flag flips, so false to true gives Invoke and true to true gives NoInvoke.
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
                string codeset = string.Empty;
                p.ReadProperty(IrPropertyKey.Codeset, ref codeset);
                bool visible = false;
                p.ReadProperty(IrPropertyKey.Visible, ref visible);

                try
                {
                    // A lookup that yields no Ir makes ir.Visible throw, and the catch then
                    // returns a bare result without DataType Ir.
                    Ir ir = Fsm.Instance.GetItem<IIr>(codeset) as Ir;
                    bool oldVisible = ir.Visible;
                    ir.Visible = visible;

                    Logger.Info($"IrUpdateVisibilityHandler, codeset:{codeset}, visible updated : {oldVisible} -> {visible}");

                    var result = InvokeType.NoInvoke;
                    if (oldVisible != visible)
                        result = InvokeType.Invoke;

                    return new PropertyHandlerResult(){DataType = DataType.Ir, InvokeType = result};
                }
                catch (Exception e)
                {
                    Logger.Error("Ir codeset:" + codeset + " Not Found, " + e.Message);
                }

                return new PropertyHandlerResult();
            };
        }
    }
}
