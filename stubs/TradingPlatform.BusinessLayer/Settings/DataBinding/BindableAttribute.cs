// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;

namespace TradingPlatform.BusinessLayer.DataBinding
{
    /// <summary>
    /// Gives a property the name that bindings and change notices may also use for it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class BindableAttribute : Attribute
    {
        public BindableAttribute(string name) => this.Name = name;

        public string Name { get; }
    }
}
