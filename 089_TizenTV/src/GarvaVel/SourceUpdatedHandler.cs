/*
 * Applies a source-updated property list to the matching cached Source and decides whether
 * listeners must hear of it. The returned delegate reads the uid, finds the Source in
 * Fsm.Instance, records its ToString text, lets Update dispatch on the list's name to one field
 * setter, then compares the text again. Only a change in that text sets InvokeType.Invoke; a
 * lookup or update failure is logged and gives a default PropertyHandlerResult.
 */
using System;

namespace Tizen.TV.GarvaVel
{
    internal class SourceUpdatedHandler : IPropertyListHandler
    {
        public Func<PropertyList, PropertyHandlerResult> Handler()
        {
            return p =>
            {
                var uid = string.Empty;
                p.ReadProperty(SourcePropertyKey.Uid, ref uid);
                try
                {
                    var item = Fsm.Instance.GetItem<ISource>(uid);
                    // The as cast yields null if the item is not a Source, and the ToString call
                    // on the next line then throws into the catch below.
                    var source = item as Source;
                    // The before and after strings are the change test, so an update counts only
                    // if it alters what ToString returns; e.g. a NameChanged carrying the current
                    // name leaves InvokeType unset.
                    var oldJsonString = source.ToString();
                    Logger.Info("before : "+ oldJsonString);
                    Update(source, p);
                    var newJsonString = source.ToString();
                    Logger.Info("after : " + newJsonString);
                    // DataType is set either way; only InvokeType differs between changed and
                    // unchanged sources.
                    var result = new PropertyHandlerResult();
                    result.DataType = DataType.Source;
                    if (newJsonString != oldJsonString)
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
                    return new PropertyHandlerResult();
                }
            };
        }

        private void Update(Source source, PropertyList p)
        {
            // The list's name selects which single field to update; the uid is read again here
            // only for the log line.
            var propertyName = p.GetName();
            var uid = string.Empty;
            p.ReadProperty(SourcePropertyKey.Uid, ref uid);
            Logger.Info("propertyName: " + propertyName + ", uid: " + uid);
            switch (propertyName)
            {
                case SourcePropertyName.ConnStateChanged:
                    {
                        Action action = () => UpdateConnectionState(source, p);
                        action.Invoke();
                        break;
                    }
                case SourcePropertyName.NameChanged:
                    {
                        Action action = () => UpdateName(source, p);
                        action.Invoke();
                        break;
                    }
                case SourcePropertyName.PowerStateChanged:
                    {
                        Action action = () => UpdatePowerState(source, p);
                        action.Invoke();
                        break;
                    }
                case SourcePropertyName.IconUrlChanged:
                    {
                        Action action = () => UpdateIconUrl(source, p);
                        action.Invoke();
                        break;
                    }
                default:
                    {
                        // An unknown name changes nothing, so the caller's before and after texts
                        // match and no invoke is requested.
                        Action action = () => Logger.Error("unknown property list for source updated");
                        action.Invoke();
                        break;
                    }
            }
        }

        private void UpdateConnectionState(Source source, PropertyList p)
        {
            var connState = 0;
            p.ReadProperty(SourcePropertyKey.ConnState, ref connState);
            // The integer from the list is cast straight to SoundOutput and stored on the source.
            Logger.Info($"connState: { (SoundOutput)connState }");
            source.SoundOutput = (SoundOutput)connState;
        }

        private void UpdateName(Source source, PropertyList p)
        {
            var name = string.Empty;
            p.ReadProperty(SourcePropertyKey.Name, ref name);
            Logger.Info("name: " + name);
            source.Name = name;
        }

        private void UpdatePowerState(Source source, PropertyList p)
        {
            var powerState = 0;
            p.ReadProperty(SourcePropertyKey.PowerState, ref powerState);
            Logger.Info($"powerState: { powerState }");
            source.PowerState = powerState;
        }

        private void UpdateIconUrl(Source source, PropertyList p)
        {
            var iconPath = string.Empty;
            p.ReadProperty(SourcePropertyKey.IconPath, ref iconPath);
            Logger.Info("iconUrl: " + iconPath);
            source.IconPath = iconPath;
        }
    }
}
