/*
 * Query command whose result comes back through Callback as a list of exporters instead of a
 * return value.
 */
using System.Collections.Generic;

namespace TradingPlatform.PresentationLayer.Plugins
{
    public class ApplicationCommandGetExporters : ApplicationCommand
    {
        public override ApplicationCommandType CommandType => ApplicationCommandType.GetExporters;
        public System.Action<List<TradingPlatform.PresentationLayer.Exporting.IExporter>> Callback;
    }
}
