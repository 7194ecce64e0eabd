namespace TradingPlatform.PresentationLayer.Exporting
{
    /// <summary>
    /// Writes a table's data to a file in one format (ApplicationCommandExport names it).
    /// </summary>
    public interface IExporter
    {
        string Name { get; }

        void Export(ExporterParams exporterParams);
    }
}
