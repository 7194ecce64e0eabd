// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Xml.Linq;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// What reading from XML needs: the factory that builds an object from its element.
    /// </summary>
    public class DeserializationInfo
    {
        public DeserializationInfo(Func<XElement, IXElementSerialization> fabric) => this.Fabric = fabric;

        public Func<XElement, IXElementSerialization> Fabric { get; }
    }
}
