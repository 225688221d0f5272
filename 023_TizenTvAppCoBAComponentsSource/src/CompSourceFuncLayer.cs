/*
 * Models a function layer: a container whose instance ID names one of the Type members, whose
 * single element carries its title, and whose children come from CompSourceFuncLayerList.
 * FunctionLayerType turns the instance ID into that enum, which both DefaultTitle and the child
 * list use. ConvertSourceLocationToFunctionLayerType maps source locations onto the same enum.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    public class CompSourceFuncLayer : Component
    {
        public static readonly string CLASS_ID = "s/source.func_layer";

        /// <summary>
        /// Members must match instance IDs by name, apart from case, because FunctionLayerType
        /// parses the ID. Unknown marks an ID that doesn't parse.
        /// </summary>
        public enum Type
        {
            Unknown = -1,
            UHDBD = 0,
            BD,
            HTS,
            STB,
        }

        public CompSourceFuncLayer(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            // Make PAT Entity
            Elements = new Element[] { new CompSourceFuncLayerElement(this) };
            CurrentElement = Elements[0];

            // Make Children Entity List
            m_control = new ComponentControl(this, new CompSourceFuncLayerList(this));
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSourceFuncLayer(parent, instanceId);
        }

        public string Title()
        {
            var elem = CurrentElement as CompSourceFuncLayerElement;
            return elem?.title;
        }

        public string DefaultTitle()
        {
            // Only UHDBD has a built-in title. BD, HTS, STB and Unknown all get an empty string.
            var type = FunctionLayerType(InstanceID);
            switch (type)
            {
                case Type.UHDBD:
                    return "Ultra HD Blu-ray Menu";
                default:
                    return "";
            }
        }

        public static Type FunctionLayerType(string instanceID)
        {
            try
            {
                // Parsing ignores case, so "uhdbd" gives UHDBD, and numeric text such as "2"
                // parses too, here to HTS. A null or unmatched ID throws, is logged and becomes
                // Unknown.
                return (Type)Enum.Parse(typeof(Type), instanceID, true);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
                return Type.Unknown;
            }
        }

        public static Type ConvertSourceLocationToFunctionLayerType(Globals.SourceLocation location)
        {
            switch (location)
            {
                case Globals.SourceLocation.AppLayerForUHDBD:
                    return Type.UHDBD;
                case Globals.SourceLocation.AppLayerForBD:
                    return Type.BD;
                case Globals.SourceLocation.AppLayerForHTS:
                    return Type.HTS;
                case Globals.SourceLocation.AppLayerForSTB:
                    return Type.STB;
                default:
                    return Type.Unknown;
            }
        }
    }
}
