/*
 * A row of export cells; the list starts empty, so callers can add cells without a null check.
 */
using System.Collections.Generic;

namespace TradingPlatform.PresentationLayer.Exporting
{
    public class ExporterRow
    {
        public List<ExporterCell> Cells;

        public ExporterRow()
        {
            Cells = new List<ExporterCell>();
        }
    }
}
