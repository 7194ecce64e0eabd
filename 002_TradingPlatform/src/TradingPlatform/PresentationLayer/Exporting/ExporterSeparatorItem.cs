/*
 * Pairs the text written between exported values with a display name. Four shared static instances
 * cover comma, semicolon, tab and space. Items sort by their separator string, and both properties
 * can only be set by the constructor.
 */
using System;

namespace TradingPlatform.PresentationLayer.Exporting
{
    public class ExporterSeparatorItem : IComparable
    {

        public static ExporterSeparatorItem Comma = new ExporterSeparatorItem(",", "Comma");
        public static ExporterSeparatorItem Semicolon = new ExporterSeparatorItem(";", "Semicolon");
        public static ExporterSeparatorItem Tab = new ExporterSeparatorItem("\t", "Tab");
        public static ExporterSeparatorItem Whitespace = new ExporterSeparatorItem(" ", "Whitespace");

        private string separator;
        public string Separator
        {
            get
            {
                return separator;
            }
            private set
            {
                separator = value;
            }
        }

        private string formattedName;
        public string FormattedName
        {
            get
            {
                return formattedName;
            }
            private set
            {
                formattedName = value;
            }
        }

        public ExporterSeparatorItem(string separator, string formattedName)
        {
            Separator = separator;
            FormattedName = formattedName;
        }

        public int CompareTo(object obj)
        {
            // A null argument sorts before this item, which is the usual IComparable convention.
            if (obj == null)
                return 1;

            ExporterSeparatorItem targetItem = obj as ExporterSeparatorItem;
            // Any other type throws instead of being compared.
            if (targetItem == null)
                throw new ArgumentException("Object is not a ExporterSeparatorItem");

            // string.CompareTo is culture-sensitive, so the order follows current culture rules,
            // not raw character codes.
            return Separator.CompareTo(targetItem.Separator);
        }
    }
}
