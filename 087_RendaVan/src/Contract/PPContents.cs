/*
 * Carries one PP entry's types, name, locksmith key and default contents URL; setters are internal
 * to this assembly, and ToString prints these five values.
 */
using System;
using ZenlaLix.Enum;

namespace RendaVan.Contract
{
    internal class PPContents
    {
        private string ppUrlPostfix;

        public PPType PPType { get; internal set; }
        public SmartThingsPNType SmartThingsPNType { get; internal set; }
        public string Name { get; internal set; }
        public string LocksmithKey { get; internal set; }
        public string DefaultPPContentsUrl { get; internal set; }


        public PPContents(string defaultPPContentsUrl)
        {
            this.DefaultPPContentsUrl = defaultPPContentsUrl;
            // Keeps the text after the last '/': "x/y/a.json" gives "a.json", and a URL ending in
            // '/' gives an empty string.
            string[] urlArray = defaultPPContentsUrl.Split('/');
            ppUrlPostfix = urlArray[urlArray.Length - 1];
        }

        public override string ToString()
        {
            return $"{{Name: {Name}, LocksmithKey: {LocksmithKey}, PPType: {PPType}, SmartThingsPNType: {SmartThingsPNType}, DefaultPPUrl: {DefaultPPContentsUrl}}}";
        }
    }   // End of Class PPContents
}
