// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>A kind of script (indicator or strategy) that can be created: its name and key.</summary>
    public abstract class ScriptInfo
    {
        internal ScriptInfo(Type type, string name)
        {
            this.Type = type;
            this.Name = name;
        }

        public string Name { get; }

        public string Key => this.Type.FullName;

        internal Type Type { get; }
    }
}
