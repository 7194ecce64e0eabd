/*
 * Command naming an exporter and carrying the ExporterParams it should run with.
 */
using TradingPlatform.PresentationLayer.Exporting;

namespace TradingPlatform.PresentationLayer.Plugins
{
    public class ApplicationCommandExport : ApplicationCommand
    {
        public ExporterParams exporterParams;
        public string ExporterName;

        public override ApplicationCommandType CommandType => ApplicationCommandType.Export;
    }
}
