// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Xml.Linq;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// An object that writes itself to an XML element and reads itself back from one.
    /// </summary>
    public interface IXElementSerialization
    {
        XElement ToXElement();

        void FromXElement(XElement element, DeserializationInfo info);
    }
}
