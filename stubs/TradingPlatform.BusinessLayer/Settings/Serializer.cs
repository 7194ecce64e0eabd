// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// Saves objects to an XML file and loads them back.
    /// </summary>
    public static class Serializer
    {
        private const string RootName = "Items";
        private const string VersionName = "version";
        private const double CurrentVersion = 1;

        public static void SerializeXML(string path, List<IXElementSerialization> items)
        {
            var root = new XElement(RootName, new XAttribute(VersionName, CurrentVersion.ToString(CultureInfo.InvariantCulture)));
            foreach (var item in items ?? new List<IXElementSerialization>())
            {
                if (item != null)
                    root.Add(item.ToXElement());
            }
            new XDocument(root).Save(path);
        }

        /// <summary>
        /// Reads the file written by SerializeXML: version gets the file's version, and fabric
        /// builds each object from its element (elements it cannot build are skipped).
        /// </summary>
        public static List<IXElementSerialization> DeserializeXML(string path, ref double version, Func<XElement, IXElementSerialization> fabric)
        {
            // Whitespace is kept: a name or value made of blanks reads back as it was written.
            var root = XDocument.Load(path, LoadOptions.PreserveWhitespace).Root;
            if (root == null)
                return new List<IXElementSerialization>();
            if (double.TryParse((string)root.Attribute(VersionName), NumberStyles.Float, CultureInfo.InvariantCulture, out var fileVersion))
                version = fileVersion;
            return root.Elements().Select(fabric).Where(item => item != null).ToList();
        }
    }
}
