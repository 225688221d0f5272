/*
 * Plain data shapes for ExtSource entries. Each entry carries title, icon, current-source and
 * power fields, plus a list of actions that each have their own id, title, type and information
 * text.
 */
using System;
using System.Collections.Generic;

namespace MobileBFF.Domain.ExtSource.Model
{
    public class ExtSources
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string IconType { get; set; }
        public string IconPath { get; set; }
        public string CurrentSource { get; set; }
        public string PowerState { get; set; }
        public string PowerOffIconPath { get; set; }
        public List<ExtSourceAction> Actions { get; set; }
    }

    public class ExtSourceAction
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Type { get; set; }
        public string Information { get; set; }
    }
}
