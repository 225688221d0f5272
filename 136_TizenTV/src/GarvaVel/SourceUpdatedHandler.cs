using System;

namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// SourceUpdatedHandler
    /// </summary>
    internal class SourceUpdatedHandler : IPropertyListHandler
    {
        /// <summary>
        /// Handler
        /// </summary>
        /// <returns>Func</returns>
        public Func<PropertyList, PropertyHandlerResult> Handler()
        {
            // Returns a fresh delegate each call; it reads the uid, updates the matching cached
            // source in place and reports whether anything visible changed.
            return p =>
            {
                string uid = string.Empty;
                p.ReadProperty(SourcePropertyKey.Uid, ref uid);
                try
                {
                    // If no source has this uid, the cast yields null and the next line throws;
                    // the catch below turns that into an empty result so one bad notification does
                    // not break the caller.
                    Source source = Fsm.Instance.GetItem<ISource>(uid) as Source;

                    // The snapshot is taken before the update so the two ToString values can be
                    // compared; any field that ToString leaves out cannot trigger an event.
                    string beforeString = source.ToString();
                    Logger.Info("before : " + beforeString);
                    Update(source, p);
                    string afterString = source.ToString();
                    Logger.Info("after : " + afterString);

                    PropertyHandlerResult result = new PropertyHandlerResult();
                    result.DataType = DataType.Source;

                    // Only a real change asks for the event handler to be invoked, so repeated
                    // identical notifications stay silent.
                    if (afterString != beforeString)
                    {
                        Logger.Info("[Not Same] source: " + source.Uid + ", " + source.Name + " : need to invoke eventHandler");
                        result.InvokeType = InvokeType.Invoke;
                    }
                    else
                    {
                        Logger.Info("[Same] source: " + source.Uid + ", " + source.Name + " : Not Changed");
                    }

                    return result;
                }
                catch (Exception e)
                {
                    Logger.Error("Source UID:" + uid + " Not Found, " + e.Message);
                    // A default result is returned, so an unknown uid raises no event.
                    return new PropertyHandlerResult();
                }
            };
        }

        /// <summary>
        /// Update Source Object with PropertyList.
        /// </summary>
        /// <param name="source">Source object</param>
        /// <param name="p">PropertyList describing Source object.</param>
        /// <remarks>
        /// Parent function shall hold the Sources list mutex
        /// </remarks>
        private void Update(Source source, PropertyList p)
        {
            string propertyName = p.GetName();
            string uid = string.Empty;
            p.ReadProperty(SourcePropertyKey.Uid, ref uid);
            Logger.Info("propertyName: " + propertyName + ", uid: " + uid);

            // The property list name picks exactly one field to update; any other name only logs
            // an error and leaves the source unchanged.
            Action putSourcesAction =
                propertyName switch
                {
                    SourcePropertyName.ConnStateChanged => new Action(() => { UpdateConnectionState(source, p); }),
                    SourcePropertyName.NameChanged => new Action(() => { UpdateName(source, p); }),
                    SourcePropertyName.PowerStateChanged => new Action(() => { UpdatePowerState(source, p); }),
                    SourcePropertyName.IconUrlChanged => new Action(() => { UpdateIconUrl(source, p); }),
                    _ => new Action(() => { Logger.Error("unknown property list for source updated"); }),
                };

            putSourcesAction();
        }

        /// <summary>
        /// Update Source object connection state property.
        /// </summary>
        /// <param name="source">Source object</param>
        /// <param name="p">PropertyList describing Source object.</param>
        /// <remarks>
        /// Parent function shall hold the Sources list mutex
        /// </remarks>
        private void UpdateConnectionState(Source source, PropertyList p)
        {
            int connState = 0;
            p.ReadProperty(SourcePropertyKey.ConnState, ref connState);
            // The raw integer is cast to SoundOutput without a range check, so an undefined value
            // is logged and stored as a bare number.
            Logger.Info(string.Format("connState: {0}", (SoundOutput)connState));

            source.SoundOutput = (SoundOutput)connState;
        }

        /// <summary>
        /// Update Source object name property.
        /// </summary>
        /// <param name="source">Source object</param>
        /// <param name="p">PropertyList describing Source object.</param>
        /// <remarks>
        /// Parent function shall hold the Sources list mutex
        /// </remarks>
        private void UpdateName(Source source, PropertyList p)
        {
            string name = string.Empty;
            p.ReadProperty(SourcePropertyKey.Name, ref name);
            Logger.Info("name: " + name);

            source.Name = name;
        }

        /// <summary>
        /// Update Source object power state property.
        /// </summary>
        /// <param name="source">Source object</param>
        /// <param name="p">PropertyList describing Source object.</param>
        /// <remarks>
        /// Parent function shall hold the Sources list mutex
        /// </remarks>
        private void UpdatePowerState(Source source, PropertyList p)
        {
            int powerState = 0;
            p.ReadProperty(SourcePropertyKey.PowerState, ref powerState);
            Logger.Info(string.Format("powerState: {0}", powerState));

            source.PowerState = powerState;
        }

        /// <summary>
        /// Update Source object icon path property.
        /// </summary>
        /// <param name="source">Source object</param>
        /// <param name="p">PropertyList describing Source object.</param>
        /// <remarks>
        /// Parent function shall hold the Sources list mutex
        /// </remarks>
        private void UpdateIconUrl(Source source, PropertyList p)
        {
            string iconPath = string.Empty;
            p.ReadProperty(SourcePropertyKey.IconPath, ref iconPath);
            Logger.Info("iconUrl: " + iconPath);

            source.IconPath = iconPath;
        }
    }
}
